/*
 * Collectable shard. A click plays the take animation, and its events hide the mesh, disable the
 * item and add it to the inventory. The collect coroutine waits for that inventory flag before
 * forgetting the hint and saving. When used on the headless knight, it hands itself to the knight
 * and forgets the use hint. Any other target returns false.
 */
using UnityEngine;
using System.Collections;

public class item_1_02_A_Shard : AItem, ICollectable {
	
	bool shredInInventory;
	
	public void OnTargetCollect(){
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
	}
	
	public bool OnUse(AItem targetItem){
		if(targetItem is item_1_02_HeadlessKnight){
			((item_1_02_HeadlessKnight)targetItem).UseOnMe(this);
			Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint07_use_shard");
			return true;
		}
		return false;
	}
	
	private IEnumerator CollectSequenceCoroutine() {
		animations.StartAnimation("shard_take");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		// Polls every frame until the "shard_add_inventory" event has set the flag, so the save
		// always includes the shard.
		do{
			yield return null;
		}while(!shredInInventory);
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint06_take_shard");
		Globals.SaveGame("TakeShred");
	}
	
	public override void AwakeItem() {
	}
	
	private void HideShardEvent() {
		meshes["shard"].SetActive(false);
		Disable();
	}
	
	private void AddShredToInventory() {
		AddToInventory();
		shredInInventory = true;
	}
	
	public override void RegisterItem() {
		animations.AddEventCallback("shard_add_inventory", AddShredToInventory);
		animations.AddEventCallback("shard_add", HideShardEvent);
		Globals.bulbBoy.animations.AddEventCallback("shard_remove_inventory", RemoveFromInventory);
		onClick += OnTargetCollect;
		inventoryItemData.onUse = OnUse;
	}
}
