/*
 * Pooled blood drop. StartParticle shows the spine child, places it, scales it randomly between
 * 0.9 and 1.0, plays "idle" once and slides it straight down until progress reaches 1, then hides
 * it. The enabled renderer is the only in-use marker the pool reads through IsInUse.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_A_BloodDropParticle : MonoBehaviour {

	AnimationsFramework animations = null;

	new Coroutine coroutine;

	GameObject helper;

	void Awake() {
		GameObject go = transform.FindChild("spine_5_05B_A_blood_drop").gameObject;
		animations = go.GetComponent<AnimationsFramework>();
		go.GetComponent<MeshRenderer>().enabled = false;
	}

	public void StartParticle(Vector3 pos) {
		coroutine = StartCoroutine(ParticlesSequenceCoroutine(pos));
	}
	
	public void StopParticle() {
		StopCoroutine(coroutine);
		animations.meshRenderer.enabled = false;
	}

	public bool IsInUse() {
		return animations.meshRenderer.enabled;
	}

	IEnumerator ParticlesSequenceCoroutine(Vector3 pos) {
		animations.meshRenderer.enabled = true;
		transform.position = pos;
		float s = Random.Range(0.9f, 1.0f);
		transform.localScale = new Vector3(s, s, s);
		animations.StartAnimation("idle", false, 0);
		Vector3 offset = Vector3.zero;
		float progress = 0.0f;
		do {
			Globals.IncrementProgress(ref progress, 1.0f);
			// The offset grows linearly to -4.05 in y, so at progress 0.5 the drop sits 2.025
			// below its start.
			offset.y = progress * -4.05f;
			transform.position = pos + offset;
			yield return null;
		} while (progress < 1.0f);
		animations.meshRenderer.enabled = false;
	}
}
