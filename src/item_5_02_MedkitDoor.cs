/*
 * Opens the medkit door in two steps. A click plays "door_open" on the paw's static
 * AnimationsFramework. When that animation fires its "door_open" event, this item plays its own
 * animation, marks the main room's Medkit as open and disables itself once the animation ends.
 * RegisterItem reads the static field, so mono_5_02_RotatinPaw.Awake must already have set it.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_MedkitDoor : AItem {

	void OnClick()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	IEnumerator TargetSequenceCoroutine()
	{
		mono_5_02_RotatinPaw.animationsFramework.SetStartPose();
		mono_5_02_RotatinPaw.animationsFramework.StartAnimation("door_open", false, TrackSectionID.MainTrack);
		
		yield return new WaitForSeconds(mono_5_02_RotatinPaw.animationsFramework.DurationToAnimationEnd(0));
	}
	void OnLogic()
	{
	}
	
	IEnumerator DoorOpenSequenceCoroutine()
	{
		animations.StartAnimation("animation", false, TrackSectionID.MainTrack);
		// Open is set before the wait, so the medkit counts as open while the door is still
		// animating.
		GameSceneManager.mainScene.items["Medkit"].GetComponent<item_5_02_Medkit>().Open = true;
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		// Runs only after this item's own animation reports its end.
		Disable();
	}
	
	public void DoorOpenEvent()
	{
		Globals.StartCoroutineWithCursorManagement(this, DoorOpenSequenceCoroutine());
	}
	
	public override void AwakeItem() 
	{
	}
	public override void RegisterItem() 
	{
		mono_5_02_RotatinPaw.animationsFramework.AddEventCallback("door_open", DoorOpenEvent);
		onClick += OnClick;
		onLogic += OnLogic;
	}
}
