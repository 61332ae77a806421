/*
 * A push-button gas switch. A click disables it, plays the press and sets TurnOn, then loops the
 * hold animation for up to 8 s or until gasSwitchInProgress is cleared from outside. After that it
 * plays the release, sets TurnOff and enables itself again unless the pipe's flame is lit. The gas
 * pipe reads this state, so FlameTurnOn can succeed only inside the TurnOn window.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_D_GasSwitch : AItem {

	public enum State
	{
		TurnOn,
		TurnOff
	}


	/// <summary>
	/// Not serialized. The oven scene clears it on leaving, which ends the hold loop early.
	/// </summary>
	public bool gasSwitchInProgress = false;


	public void OnClick()
	{
		Globals.StartCoroutineWithCursorManagement(this, OnClickSequenceCoroutine());
	}
	
	
	private IEnumerator OnClickSequenceCoroutine()
	{
		gasSwitchInProgress = true;
		Disable();
	
		animations.StartAnimation("push_button_start", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
	
		yield return new WaitForEndOfFrame();
		// Shows the cursor again before the hold phase, while this cursor-managed coroutine is
		// still running.
		CursorManager.showCursor = true;
	
		ChangeState(State.TurnOn);
	
		animations.StartAnimation("push_button_loop", true, 0, true);
		// Counts down from 8 s in frame time. For example, at 60 fps the hold lasts about 480
		// frames unless the flag is cleared.
		float time = 8.0f;
		do {
			time -= Time.deltaTime;
			yield return null;
		} while (time > 0.0f && gasSwitchInProgress);
		
		animations.StartAnimation("push_button_end", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
	
		ChangeState(State.TurnOff);
	
		// Once the flame is lit, the switch stays disabled.
		if (!scene.items["GasPipe"].GetComponent<item_1_05B_D_GasPipe>().flameTurnOn)
			Enable();

		gasSwitchInProgress = false;
	}


	public override void AwakeItem()
	{
		Initialize<State>();	
	}


	public override void RegisterItem()
	{
		ChangeState(State.TurnOff);

		onClick += OnClick;
	}


	/// <summary>
	/// After a load, re-enables the switch if it was saved disabled and no flame is lit.
	/// </summary>
	private void OnDeserialized()
	{
		if (!IsItemEnabled() && !scene.items["GasPipe"].GetComponent<item_1_05B_D_GasPipe>().flameTurnOn)
			Enable();
	}
}
