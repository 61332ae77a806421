/*
 * A pooled blood-cell bubble travels once along a named iTween path. Evil bubbles use "PathEvil"
 * plus the subname and run it from end to start. Others use "Path" plus id plus subname and run
 * forward. It loops a random E or G variant, is scaled randomly and hides at the end, which frees
 * it.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_A_MemoryBubble : MonoBehaviour {

	MeshRenderer mesh;

	AnimationsFramework animations;

	new Coroutine coroutine;

	void Awake() {
		GameObject go = transform.FindChild("spine_5_05B_A_blood_cell").gameObject;
		mesh = go.GetComponent<MeshRenderer>();
		animations = go.GetComponent<AnimationsFramework>();
		mesh.enabled = false;
	}

	public void StartMemoryBubble(int id, bool evil, float scale, string bubblesSubname = "") {
		coroutine = StartCoroutine(BubbleSequenceCoroutine(id, evil, scale, bubblesSubname));
	}

	public void StopBubble() {
		StopCoroutine(coroutine);
		mesh.enabled = false;
	}

	public bool IsInUse() {
		return mesh.enabled;
	}

	IEnumerator BubbleSequenceCoroutine(int id, bool evil, float scale, string bubblesSubname) {
		mesh.enabled = true;
		animations.SetStartPose();
		string name = (evil == true) ? "E" : "G";
		// Integer Random.Range excludes the upper bound, giving 1 to 5.
		name += Random.Range(1, 6);
		animations.StartAnimation(name, true, 0);
		animations.StartAnimation("idle_mix", true, 1);
		Vector3[] path;
		if (evil == true) {
			path = iTweenPath.GetPath("PathEvil" + bubblesSubname);
		} else {
			path = iTweenPath.GetPath("Path" + id + bubblesSubname);
		}
		// With scale 2, the size lands between 1 and 2.
		float s = Random.Range(0.5f, 1.0f) * scale;
		transform.localScale = new Vector3(s, s, s);
		// The path length is the value passed to Globals.IncrementProgress each frame.
		float time = iTween.PathLength(path);
		float progress = 0.0f;
		do {
			Globals.IncrementProgress(ref progress, time);
			if (evil == true) {
				iTween.PutOnPath(transform, path, 1 - progress);
			} else {
				iTween.PutOnPath(transform, path, progress);
			}
			yield return null;
		} while (progress < 1.0f);
		mesh.enabled = false;
	}
}
