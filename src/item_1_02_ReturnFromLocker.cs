using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item that uses to play locker_look_reverse animation
/// </summary>
public class item_1_02_ReturnFromLocker : AItem, ICollectable
{
	#region ICollectable implemenatation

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
			// True means the use succeeded; the dream hint is not cleared here.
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
		Globals.bulbBoy.animations.StartAnimation ("oilcan_take", false, 0, true);
		//Wait until animation is finished
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		//Set startposes for bulb boy
		Globals.bulbBoy.animations.SetStartPose();
	}
	#endregion
	
	#region Handlers
	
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
	#endregion
	
	#region Public flow methods
	/// <summary>
	/// Registers item methods
	/// </summary>
	public override void RegisterItem()
	{
		// Registers the same animation event keys as the oil can item, so both respond if both are
		// registered on the same framework.
		Globals.bulbBoy.animations.AddEventCallback ("oilcan_add_inventory", AddToInventory);
		Globals.bulbBoy.animations.AddEventCallback ("oilcan_remove", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback ("oilcan_remove_inventory", RemoveFromInventory);
		
		// Collects on onTarget, not on onClick.
		onTarget += OnTargetCollect;
		onSceneStart += OnSceneStart;
		inventoryItemData.onUse = OnUse;
	}
	#endregion
}
