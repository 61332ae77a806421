/*
 * A collectable flour item. Targeting it plays the player's take animation, and animation events
 * hide it and add it to the inventory. Afterward it clears a dream hint and saves. Using it from
 * the inventory puts it into the cake form, either directly or through the oven.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_05B_Flour : AItem, ICollectable
{
	/****/
	public void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement (this, OnTargetSequenceCoroutine ());		
	}
	/****/
	public void OnTargetCollect(  )
	{
	}
	/****/
	private IEnumerator OnTargetSequenceCoroutine ()
	{
		Globals.bulbBoy.animations.StartAnimation ("flour_take", false, 0);
		// The flour_remove and add_inventory_flour events fire during this animation, so the item
		// is hidden and in the inventory before the save below.
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint01_take_flour");
		Globals.SaveGame ("FlourTaken");
	}
	/****/
	public bool OnUse (AItem targetItem)
	{
		// Returns true only when the target is handled, and false for every other target.
		if (targetItem is item_1_05B_D_CakeForm)
		{
			targetItem.GetComponent<item_1_05B_D_CakeForm>().AddToForm(this);
			return true;
		}
		else if(targetItem is item_1_05B_Oven)
		{
			// Using flour on the oven adds it to the cake form kept in the "Subroom_D_Oven" scene.
			SubGameScene scene = GameSceneManager.GetSceneWithName("Subroom_D_Oven");
			scene.items["CakeForm"].GetComponent<item_1_05B_D_CakeForm>().AddToForm(this);
			return true;
		}
		return false;
	}
	/****/
	public override void AwakeItem ()
	{
	}
	/****/
	public override void RegisterItem ()
	{
		Globals.bulbBoy.animations.AddEventCallback ("flour_remove", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback ("add_inventory_flour", AddToInventory);
		onTarget			+= OnTarget;
		inventoryItemData.onUse += OnUse;
	}
}
