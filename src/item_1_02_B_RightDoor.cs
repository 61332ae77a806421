using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item for RightDoor in scene 2
/// </summary>
public class item_1_02_B_RightDoor : AItem
{
	#region Private variables
	/// <summary>
	/// Active only while the door is open, so the opened door keeps catching clicks in place of the
	/// disabled item.
	/// </summary>
	private GameObject fakeCollider1, fakeCollider2; /*! Two fake colliders of the current item created to pretend that item is closed */
	/// <summary>
	/// Consumed by the next UseKey_Enter or Opened_Enter, whichever runs first after a load.
	/// </summary>
	private bool isDeserializing;
	/// <summary>
	/// Both flags are saved: isKeyUsed restores the unlocked state, isOpened the open door.
	/// </summary>
	[SerializeThis]
	private bool isOpened,isKeyUsed;
    #endregion
	
	#region States
	/// <summary>
	/// Available states
	/// </summary>
	public enum State
	{
		/// <summary>
		/// Order of the flow is Closed, then UseKey after the key, then Opened after a click.
		/// </summary>
		Opened,
		UseKey,
		Closed
	}
	#endregion
	
	#region Unity handlers
	
	/// <summary>
	/// Callback for onClick event
	/// </summary>
	public void OnClick()
	{
		//If state is UseKey
		if ((State) GetState() == State.UseKey)
			//Change state to opened
			ChangeState (State.Opened);
		//Else if current state is not UseKey
		else
			//Start fail sequence coroutine
			Globals.StartCoroutineWithCursorManagement(this, OpenFailSequenceCoroutine());
	}
	
	/// <summary>
	/// Coroutine that makes bulb boy play failed open right locker door animation
	/// </summary>
	private IEnumerator OpenFailSequenceCoroutine()
	{
		//Play open right locker door failed animation
		scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.StartAnimation("door2_open_fail", false, 0, true);
		//Wait until animation is played
		yield return new WaitForSeconds(scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.DurationToAnimationEnd(0));
		//Set new start pose
		scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.SetStartPose();
	}
	
	/// <summary>
	/// Enter handler of item in use key state
	/// </summary>
	private void UseKey_Enter()
	{
		// A restored key use skips the inventory removal and animations, which already happened
		// before the save.
		if(isDeserializing){
			
			isDeserializing = false;
			return;
		}
		Globals.StartCoroutineWithCursorManagement(this, UseKey_EnterCoroutine());
	}
	private IEnumerator UseKey_EnterCoroutine()
	{
		// Saved before any waiting, so the key is treated as used even if the sequence is
		// interrupted.
		isKeyUsed = true;
		// Hidden by hand for the whole sequence, including the fixed wait while the look-into
		// animation plays.
		CursorManager.showCursor = false;
		//If current subscene is not Locker
		if (GameSceneManager.actualSubScene.name != "Subroom_B_Locker")
		{
			//Play look into locker animation
			StartCoroutine(GameSceneManager.mainScene.items["Locker"].GetComponent<item_1_02_Locker>().LookIntoSequenceCoroutine());
		    
			//Wait to look into locker animation to finish
			yield return new WaitForSeconds(2f);
		}
		//Remove key from inventory item in main scene
		GameSceneManager.mainScene.items["Key"].GetComponent<item_1_02_Key>().RemoveFromInventory();
		//Forget the dream
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint03_use_key");
		//Play bulb boy door2 key usage animation
		scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.StartAnimation("key_use", false, 0, true);
		//Wait until animation is finished
		yield return new WaitForSeconds(scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.DurationToAnimationEnd(0));
		//Set new start pose
		scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.SetStartPose();	
		// Waits one frame so the start pose is applied before the cursor reappears.
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}
	
	/// <summary>
	/// Enter handler of item in opened state
	/// </summary>
	private void Opened_Enter()
	{
		if(isDeserializing){
			
			isDeserializing = false;
			return;
		}
		Globals.StartCoroutineWithCursorManagement(this, Opened_EnterCoroutine());
	}
	/// <summary>
	/// Opening also opens the locker item in the main scene, so the main view matches this
	/// close-up.
	/// </summary>
	private IEnumerator Opened_EnterCoroutine()
	{
        isOpened = true;
        //Play bulb boy door2 open animation
        scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.StartAnimation("door2_open", false, 0, true);
		//Wait until animation is finished
        yield return new WaitForSeconds(scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.DurationToAnimationEnd(0));
		//Disable current item
		Disable ();
		//Enable fake colliders
        fakeCollider1.SetActive(true); fakeCollider2.SetActive(true);
		//Open locker item
        GameSceneManager.mainScene.items["Locker"].GetComponent<item_1_02_Locker>().OpenLocker();
	}
	
	/// <summary>
	/// Enter handler of item in closed state
	/// </summary>
	private void Closed_Enter()
	{
		//Disable fake colliders
        fakeCollider1.SetActive(false); fakeCollider2.SetActive(false);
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
		//Get links for fake colliders
        fakeCollider1 = transform.FindChild("FakeCollider1").gameObject; fakeCollider2 = transform.FindChild("FakeCollider2").gameObject;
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
	/// When both flags are set, this runs UseKey and then Opened in order, and each one consumes
	/// the isDeserializing flag set just before it.
	/// </summary>
	private void OnDeserialized()
	{

		if (isKeyUsed) {

			isDeserializing = true;
			ChangeState (State.UseKey);
			// Plays the key use and then resets the start pose at once, so the bulb boy ends up in
			// his neutral pose after a load.
			scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.StartAnimation("key_use", false, 0, true);
			scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.SetStartPose();
		}

        if (isOpened)
        {

            isDeserializing = true;
            ChangeState(State.Opened);
            scene.GetComponent<scene_1_02_B_Locker>().bulbBoyAnimations.StartAnimation("door2_open", false, 0, true);
	        // Disabled so a restored open door cannot be clicked again.
	        Disable ();
        }
	}
}
