/*
 * Handles the hole in the vacuum pipe. FixSequenceCoroutine, started when the tape is used on the
 * hole, plays tape_use, marks the hole fixed, disables it and saves. The vacuum reads holeFixed
 * every frame.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_VacuumPipeHole : AItem
{
	[SerializeThis]
	public bool holeFixed;
	
	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	private IEnumerator TargetSequenceCoroutine() {
		yield return null;
	}

	private void OnLogic() {
	}

	public IEnumerator FixSequenceCoroutine() {
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint09_use_tape");
		Globals.bulbBoy.animations.StartAnimation("tape_use", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		// holeFixed is set before the save, so the saved state includes the repair.
		holeFixed = true;
		Disable();
		Globals.SaveGame("FixPipeHole");
		yield return null;
	}

	public override void AwakeItem() {
		holeFixed = false;
	}

	public override void RegisterItem() {
		onTarget += OnTarget;
		onLogic += OnLogic;
	}
}
