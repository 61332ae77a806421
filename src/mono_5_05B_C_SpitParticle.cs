/*
 * A reusable one-shot spit effect. Awake hides the mesh and collider. StartSpitParticle shows them
 * and plays a randomly picked, randomly scaled animation at the given position. When the animation
 * ends, both are hidden again.
 */
using System;
using System.Collections;
using UnityEngine;

public class mono_5_05B_C_SpitParticle : MonoBehaviour
{
	private MeshRenderer mesh;

	private CircleCollider2D collider;

	private AnimationsFramework animations;

	private void Awake()
	{
		GameObject gameObject = base.transform.FindChild("spine_5_05B_C_spit").gameObject;
		this.mesh = gameObject.GetComponent<MeshRenderer>();
		this.collider = base.GetComponent<CircleCollider2D>();
		this.animations = gameObject.GetComponent<AnimationsFramework>();
		this.mesh.enabled = false;
		this.collider.enabled = false;
	}

	public void StartSpitParticle(Vector3 pos)
	{
		base.StartCoroutine(this.SpitParticleSequenceCoroutine(pos));
	}

	public bool IsInUse()
	{
		// The mesh's visibility is the only busy marker the pool checks, so a particle becomes
		// free again as soon as the coroutine hides it.
		return this.mesh.enabled;
	}

	private IEnumerator SpitParticleSequenceCoroutine(Vector3 pos)
	{
		this.mesh.enabled = true;
		this.collider.enabled = true;
		// Each use gets a scale between 0.9 and 1.1 and a playback speed between 0.4 and 0.6.
		float scale = UnityEngine.Random.Range(0.9f, 1.1f);
		float speed = UnityEngine.Random.Range(0.4f, 0.6f);
		base.transform.position = pos;
		this.animations.transform.position = pos;
		this.animations.transform.localScale = new Vector3(scale, scale, scale);
		this.animations.SetTimeScale(speed);
		this.animations.SetStartPose();
		// Integer Random.Range excludes its upper bound, so this picks one of spit1 to spit4.
		this.animations.StartAnimation("spit" + UnityEngine.Random.Range(1, 5), true, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.mesh.enabled = false;
		this.collider.enabled = false;
	}
}
