/*
 * Handles the lamp switch, which the mothdog works. Targeting plays switch_on or switch_off on the
 * mothdog. The mothdog's animation events then flip turnOn and animate the switch. Turning the
 * switch on runs CheckConductEvent, and turning it off tells the moths the light went out.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_LampSwitch : AItem
{
	[SerializeThis]
	public bool turnOn;

	public void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, OnTargetSequenceCoroutine());
	}
	
	/// <summary>
	/// This is called by the cables as well as by SwitchOnEvent, so whichever of the two finishes
	/// last disables the switch.
	/// </summary>
	public void CheckConductEvent() {
		if (scene.GetComponent<scene_5_02_Main>().cables.conduct && turnOn) {
			Disable();
		}
	}

	private IEnumerator OnTargetSequenceCoroutine() {
		if (turnOn) {
			Globals.mothdog.animations.StartAnimation("switch_off", false, 0, true);	
		}
		else {
			Globals.mothdog.animations.StartAnimation("switch_on", false, 0, true);
		}
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd());
		// After either switch animation, the mothdog goes back to its looping happy flight.
		Globals.mothdog.animations.StartAnimation("fly_happy", true, 0, true);
	}

	private void SwitchOnEvent() {
		animations.StartAnimation("turn_on", false, 0, true);
		turnOn = true;
		CheckConductEvent();
	}

	private void SwitchOffEvent() {
		animations.StartAnimation("turn_off", false, 0, true);
		turnOn = false;
		scene.npcs["Moths"].GetComponent<npc_5_02_Moths>().TurnOffLightEvent();
	}

	private void OnLogic() {
	}

	public override void AwakeItem() {
		turnOn = false;
	}

	public override void RegisterItem() {
		Globals.mothdog.animations.AddEventCallback("switch_on", SwitchOnEvent);
		Globals.mothdog.animations.AddEventCallback("switch_off", SwitchOffEvent);
		onTarget += OnTarget;
		onLogic += OnLogic;
		turnOn = false;
	}
	
	private void OnDeserialized()
	{
		// Replaying the event also replays its side effects, so a loaded off state re-sends
		// TurnOffLightEvent to the moths.
		if (turnOn) {
			SwitchOnEvent();
		}
		else {
			SwitchOffEvent();
		}
	}
}
