using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Oil can item at 2 scene in subroom of Locker
/// </summary>
public class item_1_02_B_OilCan : AItem, ICollectable
{	
	#region ICollectable implementation
	
	/// <summary>
	/// Called when target item is clicked
	/// </summary>
	public void OnTargetCollect()
	{		
		//Start collect sequence
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
	}
	
	/// <summary>
	/// Uses current item on target
	/// </summary>
	/// <returns>true if player can use current item on target item</returns>
	/// <param name="targetItem">Target item.</param>
	public bool OnUse (AItem targetItem)
	{		
		//Check if current item can be used on target
		if (targetItem is item_1_02_HeadlessKnight)
		{
			//Tel Knight that oil can was used on him
			targetItem.GetComponent<item_1_02_HeadlessKnight>().UseOnMe(this);
			//Forget the dream
			Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint05_use_oilcan");
			// Returning true tells the inventory the use was accepted; false for any other target
			// leaves the can in the inventory.
			return true;
		}
		return false;
	}
	#endregion
	
	#region Coroutine implementations
	/// <summary>
	/// Collect sequence
	/// </summary>
	private IEnumerator CollectSequenceCoroutine()
	{
		//Play item take animation
		scene.GetComponent<scene_1_02_B_Locker> ().bulbBoyAnimations.StartAnimation ("oilcan_take", false, 0, true);
		//Wait until animation is finished
		yield return new WaitForSeconds (scene.GetComponent<scene_1_02_B_Locker> ().bulbBoyAnimations.DurationToAnimationEnd (0));
		//Start main scene
		GameSceneManager.StartScene (GameSceneManager.mainScene, string.Empty);
		//Disable locker item
		GameSceneManager.mainScene.items ["Locker"].GetComponent<item_1_02_Locker> ().Disable ();
		//Wait until main scene is faded in
		yield return new WaitForSeconds(FadeManager.fadeOutTime);
		//Flip bulb boy to flip animation
		Globals.bulbBoy.moveSystem.FlipX (-1);
		//Set startposes for bulb boy
		Globals.bulbBoy.animations.SetStartPose();
		//Play item take animation
		Globals.bulbBoy.animations.StartAnimation ("oilcan_take", false, 0, true);
		//Wait until animation is finished
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		//Set new startpose
		Globals.bulbBoy.animations.SetStartPose();
		//Forget the dream
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint04_take_oilcan");
		//Save key state
		Globals.SaveGame("TakeOilCan");
	}
	#endregion

	#region Handlers

	/// <summary>
	/// Registered with onSceneStart but does nothing.
	/// </summary>
	private void OnSceneStart()
	{

	}
	#endregion

	#region Animation framework events
	
	/// <summary>
	/// Awake item, invoked when item is created
	/// </summary>
	public override void AwakeItem()
	{
	}

	/// <summary>
	/// Wrapper with no arguments so it can be registered as an animation event callback for
	/// "oilcan_remove".
	/// </summary>
	private void HideAndDisableCan()
	{
		//Hide and disable item
		HideAndDisable ();
	}
	#endregion
	
	#region Public flow methods
	/// <summary>
	/// Registers item methods
	/// </summary>
	public override void RegisterItem()
	{
		// These keys fire from frames of the bulb boy's "oilcan_take" animation, so inventory
		// changes follow the animation timing and not the coroutine.
		Globals.bulbBoy.animations.AddEventCallback ("oilcan_add_inventory", AddToInventory);
		Globals.bulbBoy.animations.AddEventCallback ("oilcan_remove", HideAndDisableCan);
		Globals.bulbBoy.animations.AddEventCallback ("oilcan_remove_inventory", RemoveFromInventory);

		// The can reacts to onClick, unlike the other collectable below, which reacts to onTarget.
		onClick += OnTargetCollect;
		onSceneStart += OnSceneStart;
		inventoryItemData.onUse = OnUse;
	}
	#endregion
}
