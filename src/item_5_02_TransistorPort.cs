/*
 * Runs the transistor socket. Clicking it only makes the bulb boy refuse. TransistorIn, called
 * from elsewhere, plays the insertion and waits out first the port's animation and then the bulb
 * boy's. It then records the transistor as in and, if the vacuum switch is already on, returns to
 * the main room and disables the Vacuum. The recorded flag is saved, and loading replays the
 * inserted pose.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_TransistorPort : AItem {
	
	[SerializeThis]
	public bool transistorIn = false;
	
	void OnClick()
	{
		Globals.bulbBoy.BetterNot(this);
	}
	
	void OnLogic()
	{
	}
	
	public void TransistorIn()
	{
		Globals.StartCoroutineWithCursorManagement(this, TransistorInSequenceCoroutine());
	}
	public IEnumerator TransistorInSequenceCoroutine()
	{
		animations.StartAnimation("transistor_in", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		// Вставление транзистора
		yield return new WaitForSeconds(scene_5_02_Vacuum.bulbBoyAnimations.DurationToAnimationEnd(0));
		// Set only after both waits; item_5_02_VacuumSwitch reads this flag when its button is
		// pressed.
		transistorIn = true;
		
		// Щёлканье выключателем
		if (scene.items["VacuumSwitch"].GetComponent<item_5_02_VacuumSwitch>().turnOn)
		{
			GameSceneManager.StartSceneWithName("Subroom_Main");
			GameSceneManager.mainScene.items["Vacuum"].GetComponent<item_5_02_Vacuum>().Disable();
		}
		
		// Disabled whether or not the switch was on.
		Disable();
	}

	
	public override void AwakeItem() 
	{
		// Starts false on each awake; OnDeserialized uses the loaded value to restore the pose.
		transistorIn = false;
	}
	public override void RegisterItem() 
	{
		onClick += OnClick;
		onLogic += OnLogic;
	}
	void OnDeserialized()
	{
		if (transistorIn)
		{
			animations.StartAnimation("transistor_in", false, TrackSectionID.MainTrack);
		}
	}
}
