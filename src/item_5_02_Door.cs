/*
 * Handles the exit door, which starts disabled. On the first target it marks itself open, plays
 * its opening and then leaves for the next level. When already open, it plays the boy's exit
 * animation instead, writing the skeleton colour only in the second half, and then leaves the same
 * way.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Door : AItem
{
	[SerializeThis]
	private bool open;
	
	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	private IEnumerator TargetSequenceCoroutine() {
		if (open) {
			Globals.bulbBoy.animations.StartAnimation("exit", false, 0, true);
			float time = 0, animTime = Globals.bulbBoy.animations.DurationToAnimationEnd();
			do {
				time += Time.deltaTime;
				// The skeleton's r, g and b are written only once more than half of the exit
				// animation has elapsed.
				if (time / animTime > 0.5f) {
					float c = 1 - time / animTime / 0.5f;
					Globals.bulbBoy.animations.skeletonAnimation.skeleton.r = c;
					Globals.bulbBoy.animations.skeletonAnimation.skeleton.g = c;
					Globals.bulbBoy.animations.skeletonAnimation.skeleton.b = c;
				}
				yield return null;
			} while (time < animTime);
		}
		else {
			open = true;
			animations.StartAnimation("open", false, 0, true);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		}
		// Setting the volume fade flag before the level change lets the scene fade its sound on
		// exit.
		scene.changeVolumeFadeOut = true;
		GameSceneManager.StartExitToLevel("5_05B_PossessedGrandpa");
		yield return null;
	}

	private void OnLogic() {
	}

	public override void AwakeItem() {
		
	}

	public override void RegisterItem() {
		// The door starts disabled, so OnTarget can only run after something enables it.
		Disable();
		onTarget += OnTarget;
	}
}
