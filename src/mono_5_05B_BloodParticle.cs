/*
 * Draws one pooled blood splash. The mesh renderer's enabled flag is both its visibility and its
 * in-use marker. StartParticle places it with a random scale of 0.4–1.0 and a random animation
 * speed of 0.4–0.6, and hides it when the animation ends. StopParticle ends it early.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_BloodParticle : MonoBehaviour 
{
	private AnimationsFramework					animations;
	private Coroutine							coroutine;
	private GameObject							helper;

	private void		Awake()
	{
		GameObject go = this.transform.FindChild ("spine_5_05B_blood").gameObject;
		this.animations = go.GetComponent<AnimationsFramework> ();
		// Hidden from the start, so a new instance counts as free.
		go.GetComponent<MeshRenderer> ().enabled = false;
	}

	public void			StartParticle(Vector3 pos)
	{
		this.coroutine = StartCoroutine (ParticlesSequenceCoroutine (pos));
	}

	public void			StopParticle()
	{
		this.StopCoroutine (coroutine);
		this.animations.meshRenderer.enabled = false;
	}

	public bool			IsInUse()
	{
		return this.animations.meshRenderer.enabled;
	}

	private IEnumerator ParticlesSequenceCoroutine(Vector3 pos)
	{
		this.animations.meshRenderer.enabled = true;
		this.transform.position = pos;
		float scale = Random.Range (0.4f, 1.0f);
		this.transform.localScale = new Vector3 (scale, scale, scale);
		this.animations.SetTimeScale (Random.Range (0.4f, 0.6f));
		this.animations.StartAnimation ("animation", false);
		yield return new WaitForSeconds (this.animations.DurationToAnimationEnd ());
		this.animations.meshRenderer.enabled = false;
	}
}
