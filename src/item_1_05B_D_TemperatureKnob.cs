/*
 * A two-state temperature knob that a click toggles. Low_Enter and High_Enter, named after the
 * State values, store the serialized isStateHigh flag and play the matching animation. The gas
 * pipe reads this state to choose the flame level. On register and after a load, the state is
 * applied with the animation sped up.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_D_TemperatureKnob : AItem {


	public enum State
	{
		Low,
		High
	}


	/// <summary>
	/// The saved copy of the state, which OnDeserialized reads to choose which state to apply.
	/// </summary>
	[SerializeThis]
	private bool isStateHigh = false;


	public void OnClick()
	{
		State state = (State)GetState();
		
		if (state == State.Low) {
			ChangeState(State.High);
		} else {
			ChangeState(State.Low);
		}
	}


	private IEnumerator Low_Enter()
	{
		isStateHigh = false;
		animations.StartAnimation("low", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		
		yield break;
	}
	
	
	private IEnumerator High_Enter()
	{
		isStateHigh = true;
		animations.StartAnimation("high", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		
		yield break;
	}
	
	
	
	public override void AwakeItem()
	{
		Initialize<State>();
	}

	
	private void OnSceneStart()
	{
	}
	
	
	public override void RegisterItem()
	{
		// Here the slowdown follows at once. After a load, RestoreCoroutine waits for the
		// animation to finish first.
		SpeedUpAnimation();
		ChangeState(State.Low);
		
		SlowDownAnimation();
		
		onSceneStart	+= OnSceneStart;
		onClick			+= OnClick;
	}
	
	
	private IEnumerator RestoreCoroutine()
	{
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		
		SlowDownAnimation();
		
		// Clears blockFadeManager only after the sped-up restore animation has finished.
		FadeManager.blockFadeManager = false;
		
		yield return null;
	}
	
	
	private void OnDeserialized()
	{
		SpeedUpAnimation();
		if (!isStateHigh) {
			ChangeState(State.Low);
		} else {
			ChangeState(State.High);
		}
		StartCoroutine(RestoreCoroutine());
	}
}
