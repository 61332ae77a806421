/*
 * Tracks how dirty the player is. StartDirtBulbBoy sets the level to 7 and plays "shit_07". Each
 * time accumulated horizontal travel passes 4 units, the level drops by one and the next pose
 * plays, down to "shit_00". Dreaming ends the loop early. IntestineLarge calls the start method
 * every frame the player stands in the stain.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_A_BulbBoyDirty : MonoBehaviour {

	public bool dirtInProgress = false;
	mono_5_05B_A_IntestineLarge intestineLarge;

	float distance = 0.0f;
	int dirtyLevel = -1;

	public void StartDirtBulbBoy() {
		StartCoroutine(DirtySequenceCoroutine());
	}

	void PlayAnimation() {
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("shit_0" + dirtyLevel, false, 0);
	}

	IEnumerator DirtySequenceCoroutine() {
		Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint04_shit");
		// A call while the loop runs only refills the level and distance and replays the pose. The
		// running loop keeps counting from there.
		if (dirtInProgress == true) {
			dirtyLevel = 7;
			distance = 0.0f;
			PlayAnimation();
			yield break;
		}
		dirtInProgress = true;
		float oldX = Globals.bulbBoy.transform.position.x;
		dirtyLevel = 7;
		distance = 0.0f;
		Globals.bulbBoy.StopMove();
		Globals.bulbBoy.transform.localRotation = Quaternion.identity;
		PlayAnimation();
		do {
			// Per-frame moves at or below 0.1 × deltaTime are ignored, for example about 0.0017 at
			// 60 fps.
			if (Mathf.Abs(oldX - Globals.bulbBoy.transform.position.x) > 0.1f * Time.deltaTime) {
				float d = Mathf.Abs(oldX - Globals.bulbBoy.transform.position.x);
				// Travel right of the large intestine counts triple, so about 1.34 units there
				// lower the level by one.
				if (Globals.bulbBoy.transform.position.x > intestineLarge.transform.position.x) {
					d *= 3;
				}
				distance += d;
			}
			if (distance > 4.0f) {
				distance = 0.0f;
				--dirtyLevel;
				PlayAnimation();
			}
			oldX = Globals.bulbBoy.transform.position.x;
			if (Globals.bulbBoy.dreamHints.IsDreaming()) {
				break;
			}
			yield return null;
		} while (dirtyLevel > 0);
		dirtInProgress = false;
	}

	void Awake () {
		intestineLarge = GameObject.Find("IntestineLarge").GetComponent<mono_5_05B_A_IntestineLarge>();
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
