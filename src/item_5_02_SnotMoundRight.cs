/*
 * Handles the right snot mound. Each frame it treats the boy as lit by his head while he is
 * between the mound's helpers. In that case it enables the fear collider and fades the mound's
 * light in; otherwise it disables the collider and fades the light out. After 0.8 s inside, the
 * static globalLightedByHead is set. On entry, if the mothdog waits to the right by the lit lamp
 * and the bunny is idle, the camera pans 5 units left as a hint. The camera returns when the bunny
 * eats moths or the boy leaves to the right.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_SnotMoundRight : AItem
{
	/// <summary>
	/// This is set only by the delayed coroutine, cleared on leaving and reset in AwakeItem.
	/// </summary>
	public static bool globalLightedByHead = false;
	
	private bool lightedByHead, lightedByHeadOld;
	private mono_5_02_MothdogFearObject fearObject;
	private npc_5_02_Moths moths;
	private npc_5_02_SnottyBunny snottyBunny;
	private float fx;
	private bool delayedLightedByHeadInProgress;

	public override void AwakeItem() {
		lightedByHead = false;
		fearObject = transform.FindChild("ColliderMothdogFear").GetComponent<mono_5_02_MothdogFearObject>();
		globalLightedByHead = false;
	}

	private void SnotShakeEvent() {
		animations.StartAnimation("hit", false);
	}
	
	private IEnumerator HintCameraMoveSequenceCoroutine() {
		if (!scene.cameraMoved) {
			// fx keeps the following offset at pan time. The return position is later shifted by
			// how much that offset has changed: with fx 2 and a current offset of 1.5, x drops by
			// 0.5.
			fx = scene.cameraMovement.cameraOffsetFollowing.x;
			scene.MoveCamera(Camera.main.transform.position + new Vector3(-5, 0, 0), 2, iTween.EaseType.easeInOutSine, false, true, true, false);
			// Widening the margin by 5 is undone by the −5 at both return sites.
			scene.cameraFollowingX.leftMargin += 5;
		}
		yield return null;
	}

	private void OnLogic() {
    	Vector3 boyPosition = Globals.bulbBoy.transform.position;
    	Vector3 helperRightPosition = helpers["RightHelper"].transform.position;
    	if (snottyBunny.eatMoths && scene.cameraMoved) {
    		scene.returnCameraPosition.x -= fx - scene.cameraMovement.cameraOffsetFollowing.x;
    		scene.ReturnMoveCamera(1, iTween.EaseType.easeInOutSine);
    		scene.cameraFollowingX.leftMargin -= 5;
    	}
		lightedByHead = false;
		if (boyPosition.x > helpers["LeftHelper"].transform.position.x && boyPosition.x < helperRightPosition.x) {
			lightedByHead = true;
			// Only one delay runs at a time; after 0.8 s it copies the current state, so leaving
			// early stores false.
			if (!delayedLightedByHeadInProgress && !globalLightedByHead) {
				StartCoroutine(DelayedGlobalLightedByHeadSequenceCoroutine());
			}
			fearObject.Enable();
		}
		else {
			fearObject.Disable();
		}
		if (lightedByHead && !lightedByHeadOld) {
			lightManager.StartFadeIn(0.6f, iTween.EaseType.linear, 0);
		}
		if (!lightedByHead && lightedByHeadOld) {
			lightManager.StartFadeOut(0.6f, iTween.EaseType.linear, 0);
			globalLightedByHead = false;
		}
		bool tooltipChanged = false;
		if (boyPosition.x < helperRightPosition.x && lightedByHead && !lightedByHeadOld) { 
			tooltipChanged = true;
			// The two ifs nest without braces, so the pan needs all of these: mothdog right of the
			// mound and still, lamp lit, not in fear_loop, and the bunny neither following,
			// returning nor eating.
			if (Globals.mothdog.transform.position.x > helperRightPosition.x && !Globals.mothdog.moveSystem.moving && item_5_02_Lamp.lighting && Globals.mothdog.animations.skeletonAnimation.AnimationName != "fear_loop")
			if (!snottyBunny.followingMothdog && !snottyBunny.returningFromFollow && !snottyBunny.eatMoths) {
				Globals.StartCoroutineWithCursorManagement(this, HintCameraMoveSequenceCoroutine());
			}
		}
		// This return fires only on the frame the boy exits past the right helper.
		if (scene.cameraMoved && !lightedByHead && lightedByHeadOld && boyPosition.x > helperRightPosition.x) {
			scene.returnCameraPosition.x -= fx - scene.cameraMovement.cameraOffsetFollowing.x;
    		scene.ReturnMoveCamera(1, iTween.EaseType.easeInOutSine);
    		scene.cameraFollowingX.leftMargin -= 5;
		}
		lightedByHeadOld = lightedByHead;
	}
	
	private IEnumerator DelayedGlobalLightedByHeadSequenceCoroutine() {
		delayedLightedByHeadInProgress = true;
		yield return new WaitForSeconds(0.8f);
		globalLightedByHead = lightedByHead;
		delayedLightedByHeadInProgress = false;
	}

	public override void RegisterItem() {
		onLogic += OnLogic;
		lightManager.StartFadeOut(0, iTween.EaseType.linear, 0);
		Globals.bulbBoy.animations.AddEventCallback("snot_shake", SnotShakeEvent);
		snottyBunny = scene.npcs["SnottyBunny"].GetComponent<npc_5_02_SnottyBunny>();
		moths = scene.npcs["Moths"].GetComponent<npc_5_02_Moths>();
	}
}
