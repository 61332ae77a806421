/*
 * Toggles the vacuum. A click plays the bulb boy's "button_use" and turns off the LightHelper's
 * light resizing until that animation ends. The bulb boy's "button_pressed" event, wired in
 * scene_5_02_Vacuum, calls ButtonPressedEvent. That flips the saved turnOn flag and plays on or
 * off. If the transistor is in, it also starts the vacuum sound and, after both animations,
 * returns to the main room and disables the Vacuum with a looping sound.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_VacuumSwitch : AItem {
	
	[SerializeThis]
	public bool turnOn = false;
	
	void OnClick()
	{
		Globals.StartCoroutineWithCursorManagement(this, SwitchUseSeqenceCoroutine());
	}
	IEnumerator SwitchUseSeqenceCoroutine()
	{
		// Resizing stays off only for the duration of the button animation.
		scene.globalHelpers["LightHelper"].GetComponent<CursorFollower>().enabledLightResizing = false;
		
		scene_5_02_Vacuum.bulbBoyAnimations.SetStartPose();
		scene_5_02_Vacuum.bulbBoyAnimations.StartAnimation("button_use", false, TrackSectionID.MainTrack);
		
		yield return new WaitForSeconds(scene_5_02_Vacuum.bulbBoyAnimations.DurationToAnimationEnd(0));
		
		scene.globalHelpers["LightHelper"].GetComponent<CursorFollower>().enabledLightResizing = true;
	}
	public void ButtonPressedEvent()
	{
		Globals.StartCoroutineWithCursorManagement(this, ButtonPressedSequenceCoroutine());
	}
	IEnumerator ButtonPressedSequenceCoroutine()
	{
		// Each press flips the state: off becomes on, and on becomes off.
		turnOn = !turnOn;
		
		if (turnOn)
			animations.StartAnimation("on", false, TrackSectionID.MainTrack);
		else
			animations.StartAnimation("off", false, TrackSectionID.MainTrack);
		
		// The transistor state is read once here, so changes during the waits do not affect this
		// press.
		bool transistorIn = scene.items["TransistorPort"].GetComponent<item_5_02_TransistorPort>().transistorIn;
		// Measured right after on or off starts, before any frame passes.
		float waittime = animations.DurationToAnimationEnd(0);
		
		// A zero-second wait yields a single frame before the start sound.
		yield return new WaitForSeconds(0);
		if (transistorIn)
			Globals.soundSystem.PlayManual("Vacuum_start", gameObject, 1, false);
		
		yield return new WaitForSeconds(waittime);
		// The two waits run one after the other: the switch animation first, then what remains of
		// the bulb boy's animation.
		yield return new WaitForSeconds(scene_5_02_Vacuum.bulbBoyAnimations.DurationToAnimationEnd(0));
		
		// Tested on the snapshot taken above; turnOn is not checked here.
		if (transistorIn)
		{
			GameSceneManager.StartSceneWithName("Subroom_Main");
			GameSceneManager.mainScene.items["Vacuum"].GetComponent<item_5_02_Vacuum>().Disable();
			Globals.soundSystem.PlayManual("Vacuum_loop", GameSceneManager.mainScene.items["Vacuum"], 1, false);
		}
	}
	
	void OnLogic()
	{
	}
	
	public override void AwakeItem() 
	{
		turnOn = false;
	}
	public override void RegisterItem() 
	{
		onClick += OnClick;
		onLogic += OnLogic;
	}
	/// <summary>
	/// Restores the switch pose from the saved flag.
	/// </summary>
	void OnDeserialized()
	{
		if (turnOn)
			animations.StartAnimation("on", false, TrackSectionID.MainTrack);
		else
			animations.StartAnimation("off", false, TrackSectionID.MainTrack);
	}
}
