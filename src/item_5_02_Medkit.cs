/*
 * Handles the medkit. Targeting makes the mothdog reach for it and loads the medkit subroom before
 * the reach animation ends. Open is serialized through its setter, so loading a true value also
 * replays the open animation.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Medkit : AItem
{
	private bool open;
	
	[SerializeThis]
	public bool Open {
		get { return open; }
		set {
			open = value;
			// Setting false only stores the value; no animation plays.
			if (open) {
				animations.StartAnimation("open", false, 0, true);
			}
		}
	}

	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	private IEnumerator TargetSequenceCoroutine() {
		Globals.mothdog.animations.StartAnimation("medkit_reach", false, 0, true);
		// The subroom loads 0.8 s early: with a 2 s reach animation, it starts after 1.2 s.
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd() - 0.8f);
		GameSceneManager.StartSceneWithName("Subroom_Medkit");
		yield return null;
	}

	private void OnLogic() {
	}

	public override void AwakeItem() {
	}

	public override void RegisterItem() {
		onTarget += OnTarget;
		onLogic += OnLogic;
	}
}
