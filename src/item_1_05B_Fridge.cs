/*
 * A fridge that the player enters until both the bag and the eggs inside have been collected;
 * after that, targeting it runs the shared hide sequence. The two collected flags are saved, and
 * after loading they set the state again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_05B_Fridge : AItem {

	public enum State {
		ToEnter,
		ToHide
	};

	[SerializeThis]
	private bool				collectedBag	= false;
	[SerializeThis]
	private bool				collectedEggs	= false;
	/****/
	public void OnTarget ()
	{
		if ((State)GetState () == State.ToEnter) {			
			Globals.StartCoroutineWithCursorManagement (this, EnterToFridgeSequenceCoroutine ());
		} else {			
			Globals.StartCoroutineWithCursorManagement (this, mono_1_05B_HideManager.HideSequenceCoroutine (animations, Globals.bulbBoy, 1, false));
		}
	}
	/****/
	private IEnumerator EnterToFridgeSequenceCoroutine ()
	{
		// The hidden flag is set and the nav agent disabled before the animations so the player
		// does not move while climbing in.
		mono_1_05B_HideManager.bbHidden	 = true;
		Globals.bulbBoy.agent.enabled	 = false;
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint03_look_refrigertor");

		Globals.bulbBoy.animations.StartAnimation ("hide", false, 0);
		animations.StartAnimation ("open_start", false, 0);
		// Both waits use the player's track 0 duration, so the fridge's own animations are timed
		// by the player's animation.
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		animations.StartAnimation ("open_reverse", false, 0);
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));

		GameSceneManager.StartSceneWithName ("Subroom_C_Fridge");
	}
	/****/
	public void Collected(AItem item)
	{
		if ( item is item_1_05B_C_Bag)
		{
			collectedBag = true;
		}
		if (item is item_1_05B_C_Eggs) 
		{
			collectedEggs = true;
		}

		// The order does not matter and repeated calls are harmless; the switch happens once both
		// flags are true.
		if (collectedBag == true && collectedEggs == true)
		{
			ChangeState(State.ToHide);
		}
	}
	/****/
	public override void AwakeItem ()
	{
		Initialize<State> ();
	}
	/****/
	public override void RegisterItem ()
	{
		ChangeState (State.ToEnter);
		onTarget     += OnTarget;
	}
	/****/
	private void OnDeserialized ()
	{
		// Sets ToHide again from the saved flags, because the state entered in RegisterItem is
		// ToEnter.
		if (collectedBag == true && collectedEggs == true)
		{
			ChangeState (State.ToHide);
		}
	}
}
