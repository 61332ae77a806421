/*
 * A single pooled explosion sprite whose renderer flag marks it as in use. StartParticle places it
 * at a position with a random size of 0.4–1 and playback speed of 0.4–0.6, plays the animation
 * once and hides it. StopParticle cuts that short.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class mono_3_04B_ExplosionsParticle : MonoBehaviour
{
	AnimationsFramework animations;	
	Coroutine coroutine;
	GameObject helper;
	
	void Awake ()
	{
		GameObject m = transform.FindChild ("spine_3_04B_explosion_small").gameObject;
		animations = m.GetComponent<AnimationsFramework>();
		// Starting hidden means a new particle counts as free in IsInUse.
		m.GetComponent<MeshRenderer>().enabled = false;
	}
	
	public void StartParticle (Vector3 pos)
	{
		coroutine = StartCoroutine (ParticlesSequenceCoroutine (pos));
	}
	
	public void StopParticle ()
	{
		// Expects StartParticle to have run first so that `coroutine` holds the running sequence.
		StopCoroutine (coroutine);
		animations.meshRenderer.enabled = false;
	}
	
	public bool IsInUse ()
	{
		return animations.meshRenderer.enabled;
	}
	
	IEnumerator ParticlesSequenceCoroutine (Vector3 pos)
	{
		animations.meshRenderer.enabled = true;
		transform.position = pos;
		
		float s = Random.Range (0.4f, 1f);
		transform.localScale = new Vector3 (s,s,s);
		animations.SetTimeScale (Random.Range (0.4f, 0.6f));
		
		animations.StartAnimation ("animation", false);
		
		yield return new WaitForSeconds (animations.DurationToAnimationEnd ());
		
		animations.meshRenderer.enabled = false;
	}
}
