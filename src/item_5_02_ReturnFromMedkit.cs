/*
 * Returns from the medkit view. A click switches to the main subroom, waits a fixed 1.2 s, plays
 * the mothdog's reversed "medkit_reach" animation and then loops "fly_happy".
 */
using UnityEngine;
using System.Collections;

public class item_5_02_ReturnFromMedkit : AItem {
	
	void OnClick()
	{
		Globals.StartCoroutineWithCursorManagement(this, ReturnSequenceCoroutine());
	}
	IEnumerator ReturnSequenceCoroutine()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main");
		
		yield return new WaitForSeconds(1.2f);
		Globals.mothdog.animations.StartAnimation("medkit_reach_reverse", false, TrackSectionID.MainTrack);
		// Waits the mothdog's reverse animation out before the looping animation replaces it.
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd(0));
		Globals.mothdog.animations.StartAnimation("fly_happy", true, TrackSectionID.MainTrack);
	}
	void OnLogic()
	{
	}
	public override void AwakeItem() 
	{
	}
	public override void RegisterItem() 
	{
		onClick += OnClick;
		onLogic += OnLogic;
	}
}
