/*
 * Makes the hair react to the player. Entering a 2-unit XY radius starts "touch_loop" once per
 * entry. On other frames, if the skeleton reports no animation name, "idle" starts again.
 */
using UnityEngine;

public class mono_5_05B_A_Hair : MonoBehaviour {

	AnimationsFramework animations;

	bool inHair = false;
	bool inHairOld = false;

	void Awake() {
		animations = GetComponent<AnimationsFramework>();
	}

	void Start() {
		animations.StartAnimation("idle", false, 0);
	}

	void Update () {
		inHair = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < 2.0f;
		if (inHair == true && inHairOld == false) {
			animations.StartAnimation("touch_loop", false, 0);
		} else if (animations.skeletonAnimation.AnimationName == null || animations.skeletonAnimation.AnimationName == string.Empty) {
			animations.StartAnimation("idle", false, 0);
		}
		inHairOld = inHair;
	}
}
