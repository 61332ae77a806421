/*
 * A roasted snail that starts hidden and disabled. Collecting it plays the character's take
 * animation, whose events hide it and add it to the inventory. Using it on the Blobfish hands it
 * over, removes it from the inventory and drops the related dream hint.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class item_3_04B_RoastedMullusk : AItem, ICollectable
{
	
	GameObject eyeHoleHelper;
	MoveTo moveTo;
	
	bool idle = true;
	
	public override void AwakeItem ()
	{
		moveTo = GetComponent<MoveTo>();
	}
	
	public void OnTargetCollect ()
	{
		Globals.StartCoroutineWithCursorManagement (this, TargetCollectSequenceCoroutine());
	}
	IEnumerator TargetCollectSequenceCoroutine ()
	{
		Globals.bulbBoy.animations.StartAnimation ("snail_roasted_take", false);
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd ());
		
		if (!Globals.bulbBoy.dead)
			Globals.bulbBoy.animations.SetStartPose ();
	}
	
	public bool OnUse (AItem targetItem)
	{	
		if (targetItem is npc_3_04B_Blobfish) {
			scene.npcs["Blobfish"].GetComponent<npc_3_04B_Blobfish>().UseRoastedMulluskOnMe ();
			// Only the Blobfish path removes the item; any other target returns false and it stays
			// in the inventory.
			RemoveFromInventory ();
			
			// EVIDENCE
			Globals.bulbBoy.dreamHints.ForgetDream ("image_3_04B_hint03_give_snail");
			return true;
		}
		
		return false;
	}
	
	public override void RegisterItem ()
	{		
		Globals.bulbBoy.animations.AddEventCallback ("snail_roasted_show", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback ("add_inventory_snail_roasted", AddToInventory);
		
		HideAndDisable ();
		
		onTarget += OnTargetCollect;
		inventoryItemData.onUse += OnUse;
	}
}
