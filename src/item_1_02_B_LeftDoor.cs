using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item for LeftDoor in scene 2
/// </summary>
public class item_1_02_B_LeftDoor : AItem
{
	#region Private variables
	/// <summary>
	/// These colliders are switched off while closed and switched on only after the open animation,
	/// so the opened door still blocks clicks on what lies behind it.
	/// </summary>
	private GameObject fakeCollider3, fakeCollider4, fakeCollider5; /*! Three fake colliders of the current item created to pretend that item is closed */
	[SerializeThis]
	private bool isOpened;
	/// <summary>
	/// Set only by OnDeserialized, so the next Opened_Enter skips the animation and side effects
	/// that a live open performs.
	/// </summary>
	private bool isDeserializing;
	#endregion
	
	#region States
	/// <summary>
	/// Available states
	/// </summary>
	public enum State
	{
		Opened,
		Closed
	}
	#endregion

	#region Unity handlers

	/// <summary>
	/// Callback for onClick event
	/// </summary>
	public void OnClick()
	{
		//If right door is opnened
		if ((item_1_02_B_RightDoor.State) scene.items["RightDoor"].GetComponent<item_1_02_B_RightDoor>().GetState() == item_1_02_B_RightDoor.State.Opened)
			//Change state to opened
			ChangeState (State.Opened);
		//Else if right door is closed
		else
			//Start open failed sequence
			Globals.StartCoroutineWithCursorManagement (this, OpenFailSequenceCoroutine());
	}

	/// <summary>
	/// Coroutine that makes bulb boy play open left failed locker door animation
	/// </summary>
	private IEnumerator OpenFailSequenceCoroutine()
	{
		//Play open left locker door failed animation
		scene.GetComponent<scene_1_02_B_Locker> ().bulbBoyAnimations.StartAnimation ("door1_open_fail", false, 0, true);
		//Wait until animation is played
		yield return new WaitForSeconds (scene.GetComponent<scene_1_02_B_Locker> ().bulbBoyAnimations.DurationToAnimationEnd (0));
		//Set start pose
		scene.GetComponent<scene_1_02_B_Locker> ().bulbBoyAnimations.SetStartPose ();
	}

	/// <summary>
	/// Enter handler of item in opened state
	/// </summary>
	private IEnumerator Opened_Enter()
	{
		// A restored door must not replay the open sequence; the flag is cleared here so a later
		// live entry runs normally.
		if (isDeserializing) {

			isDeserializing = false;
			yield break;
		}
        // Set before the animation so a save taken mid-animation still restores the door as open.
        isOpened = true;
		//Play open left locker door animation
        scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.StartAnimation("door1_open", false, 0, true);
		//Wait until animation is played
        yield return new WaitForSeconds(scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.DurationToAnimationEnd(0));
		//Disable current item
		Disable ();
		//Enable all fake collider
        fakeCollider3.SetActive(true); fakeCollider4.SetActive(true); fakeCollider5.SetActive(true);
		//Enable oilcan item
        scene.items["OilCan"].GetComponent<item_1_02_B_OilCan>().Enable();
	}

	/// <summary>
	/// Enter handler of item in closed state
	/// </summary>
	private void Closed_Enter()
	{
		//Disable all fake collider
        fakeCollider3.SetActive(false); fakeCollider4.SetActive(false); fakeCollider5.SetActive(false);
	}
	#endregion
	
	#region Public flow methods

	/// <summary>
	/// Initialize item, invoked when the item is created
	/// </summary>
	public override void AwakeItem()
	{
		//Initialize state machine
		Initialize<State> ();
        //Get links for all three fake colliders
		fakeCollider3 = transform.FindChild("FakeCollider3").gameObject; fakeCollider4 = transform.FindChild("FakeCollider4").gameObject; fakeCollider5 = transform.FindChild("FakeCollider5").gameObject;
	}

	/// <summary>
	/// Registers item's methods
	/// </summary>
	public override void RegisterItem()
	{
		//Change state to closed
		ChangeState (State.Closed);
		//Set up onClick callback
		onClick += OnClick;
	}
	#endregion

	/// <summary>
	/// Jumps straight to the last frame of the open animation (the third argument is 2 here, 0 for
	/// a live open) and disables the item; the fake colliders and the oil can are not touched here.
	/// </summary>
	private void OnDeserialized()
	{
		if (isOpened) {

			// Must be set before ChangeState, because the enter handler reads it on entry.
			isDeserializing = true;
			ChangeState (State.Opened);
			scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.StartAnimation("door1_open", false, 2, true);
			Disable ();
		}
	}
}
