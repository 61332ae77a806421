/*
 * A clickable item that plays its "touch" animation to the end, switches to "still" and then
 * disables itself, with Globals managing the cursor.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_A_Hamburger : AItem {
	#region Events
	public void OnTargetCollect() {
		Globals.StartCoroutineWithCursorManagement(this, OnClickSequenceCoroutine());
	}
	#endregion
	
	#region Scene Action Sequences
	IEnumerator OnClickSequenceCoroutine() {
		animations.StartAnimation("touch", false, 0);
		// Waits only for the time left on track 0, so "still" begins right after "touch" ends.
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		animations.StartAnimation("still", false, 0);
		Disable();
	}
	#endregion
	
	#region Base Methods
	public override void AwakeItem() {
		
	}
	
	public override void RegisterItem() {
		onClick += OnTargetCollect;
	}
	#endregion
}
