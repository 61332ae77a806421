/*
 * A branch that sways in the wind and sags under load, adding both offsets to its start position
 * every frame.
 */
using UnityEngine;

[DoNotSerializePublic]
public class tree_1_04F_Branch : MonoBehaviour {
	[SerializeThis] float actLoad;
	[SerializeThis] float destLoad;
	[SerializeThis] float startLoad;
	[SerializeThis] Vector3 startPosition;
	Vector3 offsetWind;
	[SerializeThis] Vector3 offsetFlappy;
	float time;
	[SerializeThis] float progress;

	public float windScale = 1.0f;


	void Start() {
		actLoad = 0.0f;
		startPosition = transform.position;
	}

	/// <summary>
	/// With dt0 the load applies at once; otherwise Update eases from the current load to the new
	/// one on an elastic curve.
	/// </summary>
	public void SetLoad(float load, bool dt0 = false) {
		if (dt0) {
			actLoad = destLoad = load;
			SetOffsetFlappy();
		} else {
			startLoad = actLoad;
			destLoad = load;
			progress = 0.0f;
		}
	}

	public float GetLoad() {
		return actLoad;
	}

	void SetOffsetFlappy() {
		offsetFlappy.y = actLoad;
		// A load of -1 (a bird's) moves the branch 1 down and 0.1 to the left.
		offsetFlappy.x = 0.1f * actLoad;
	}

	void Update() {
		if (actLoad != destLoad) {
			if (Globals.IncrementProgress(ref progress, 4.2f)) {
				actLoad = destLoad;
			}
			actLoad = iTween.easeOutElastic(startLoad, destLoad, progress);
			SetOffsetFlappy();
		}
		// time grows by 2.5 per second, so the sway repeats about every 2.5 s. x swings by 0.02
		// and y by 0.1 times windScale around -0.2, phased by the start x.
		time += Time.deltaTime / 0.4f;
		offsetWind.x = -0.2f + windScale * 0.02f * Mathf.Sin(startPosition.x + time);
		offsetWind.y = -0.2f + windScale * 0.1f * Mathf.Sin(startPosition.x + time);
		transform.position = startPosition + offsetWind + offsetFlappy;
	}


}
