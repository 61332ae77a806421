/*
 * Takes the tape out of the medkit. A click drops a dream hint and plays the paw's "take_tape"
 * animation. The item then plays a throw sound, returns to the main subroom, disables the Medkit
 * and shows the Plaster. It overlaps the mothdog's reversed reach with the plaster's drop sequence
 * and finally disables itself. The paw's "tape_remove" event hides this item partway through.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_PlasterInMedkit : AItem {
	void OnClick()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	IEnumerator TargetSequenceCoroutine()
	{
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint07_find_tape");
		mono_5_02_RotatinPaw.animationsFramework.StartAnimation("take_tape", false, TrackSectionID.MainTrack);
		
		// A fixed 2.65 s into take_tape, the throw sound plays on the music object.
		yield return new WaitForSeconds(2.65f);
		
		Globals.soundSystem.PlayManual("Mothdog_tape_throw", Globals.musicObject, 1, false);
		
		yield return new WaitForSeconds(mono_5_02_RotatinPaw.animationsFramework.DurationToAnimationEnd(0));
		
		GameSceneManager.StartSceneWithName("Subroom_Main");
		// The main scene is fetched after it has been started so its items can be changed.
		SubGameScene mainScene = GameSceneManager.GetSceneWithName("Subroom_Main");
		mainScene.items["Medkit"].GetComponent<item_5_02_Medkit>().Disable();
		mainScene.items["Plaster"].GetComponent<item_5_02_Plaster>().ShowAndEnable();
		yield return new WaitForSeconds(1);
		
		Globals.mothdog.animations.StartAnimation("medkit_reach_reverse", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(0.5f);
		
		// The plaster drop starts 0.5 s into the mothdog's reverse reach and runs as its own
		// cursor-managed coroutine.
		Globals.StartCoroutineWithCursorManagement(this, GameSceneManager.mainScene.items["Plaster"].GetComponent<item_5_02_Plaster>().PlasterDropFromMedkitSequenceCoroutine());
		// Shortens the wait by the 0.5 s already spent before the drop began.
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd(0) - 0.5f);
		
		Globals.mothdog.animations.StartAnimation("fly_happy", true, TrackSectionID.MainTrack);
		
		Disable();
	}
	
	void OnLogic()
	{
	}
	public override void AwakeItem() 
	{
	}
	public override void RegisterItem() 
	{
		mono_5_02_RotatinPaw.animationsFramework.AddEventCallback("tape_remove", Hide);
		onClick += OnClick;
		onLogic += OnLogic;
	}
}
