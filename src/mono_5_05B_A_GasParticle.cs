/*
 * One pooled gas cloud. Started at a helper, it loops "idle", drifts along x at a random 0.05–0.2
 * per second while its x scale grows, and fades in and out with progress. Once progress reaches 1
 * it waits out the current track-0 animation, stops it and hides. A visible mesh marks it in use.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_A_GasParticle : MonoBehaviour {

	MeshRenderer mesh;
	
	AnimationsFramework animations;

	new Coroutine coroutine;
	
	GameObject helper;

	bool endParticleMode = false;
	
	void Awake() {
		GameObject go = transform.FindChild("spine_5_05B_A_cloud").gameObject;
		mesh = go.GetComponent<MeshRenderer>();
		animations = go.GetComponent<AnimationsFramework>();
		mesh.enabled = false;
	}
	
	public void StartParticle(GameObject h) {
		coroutine = StartCoroutine(GasParticleSequenceCoroutine(h));
	}
	
	public void StopMiniBubble() {
		StopCoroutine(coroutine);
		mesh.enabled = false;
	}
	
	public bool IsInUse() {
		return mesh.enabled;
	}

	public void EndParticle() {
		endParticleMode = true;
	}
	
	IEnumerator GasParticleSequenceCoroutine(GameObject h) {
		mesh.enabled = true;
		animations.SetStartPose();
		animations.StartAnimation("idle", true, 0);
		float progress = 0.0f;
		// The cloud copies the helper's scale and position, so each helper sets the base size and
		// start point.
		Vector3 scale = h.transform.localScale;
		Vector3 start = h.transform.position;
		Vector3 offset = Vector3.zero;
		transform.position = start;
		// This random value goes to Globals.IncrementProgress. After EndParticle, a third of it is
		// passed instead.
		float time = Random.Range(4.0f, 8.0f);
		float speed = Random.Range(0.05f, 0.2f);
		do {
			if (endParticleMode == true) {
				Globals.IncrementProgress(ref progress, time / 3.0f);
			} else {
				Globals.IncrementProgress(ref progress, time);
			}
			offset.x += speed * Time.deltaTime;
			transform.position = start + offset;
			scale.x += 0.02f * Time.deltaTime;
			transform.localScale = scale;
			// Alpha is sin(π·progress): 0 at the start, 1 at progress 0.5, back to 0 at 1.
			animations.skeletonAnimation.skeleton.a = Mathf.Sin(Mathf.PI * progress);
			yield return null;
		} while (progress < 1.0f);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		animations.StopAnimations();
		mesh.enabled = false;
	}
}
