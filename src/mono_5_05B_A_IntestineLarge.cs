/*
 * Animates the large intestine and dirties the player. A coroutine loops "hole_idle" and, every 10
 * seconds unless dreaming, plays a one-shot "hole_goo". The stain_start and stain_end animation
 * events toggle a flag. While the flag is set, a player within 1.5 units of CollisionHelper gets
 * StartDirtBulbBoy called each frame.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_A_IntestineLarge : MonoBehaviour {

	GameObject collisionHelper;

	AnimationsFramework animations;

	bool stainInProgress = false;

	void Awake () {
		animations = GetComponent<AnimationsFramework>();
		collisionHelper = transform.FindChild("Helpers").FindChild("CollisionHelper").gameObject;
	}

	void Start () {
		animations.AddEventCallback("stain_start", StainStartEvent);
		animations.AddEventCallback("stain_end", StainEndEvent);
		StartCoroutine(IdleSequenceCoroutine());
	}

	void StainStartEvent() {
		stainInProgress = true;
	}

	void StainEndEvent() {
		stainInProgress = false;
	}

	IEnumerator IdleSequenceCoroutine() {
		// "idle_mix" loops on track 1, independent of the hole animations on track 2.
		animations.StartAnimation("idle_mix", true, 1);
		while (true) {
			animations.StartAnimation("hole_idle", true, 2);
			yield return new WaitForSeconds(10.0f);
			if (Globals.bulbBoy.dreamHints.IsDreaming() == false) {
				animations.StartAnimation("hole_goo", false, 2);
				// While "hole_goo" plays, the coroutine waits for it to end before restarting
				// "hole_idle".
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));
			}
		}
	}

	void Update () {
		if (Globals.bulbBoy.dreamHints.IsDreaming() == false) {
			if (stainInProgress == true) {
				if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, collisionHelper.transform.position) < 1.5f) {
					Globals.bulbBoy.GetComponent<mono_5_05B_A_BulbBoyDirty>().StartDirtBulbBoy();
				}
			}
		}
	}
}
