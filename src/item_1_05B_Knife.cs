/*
 * A collectable knife. Picking it up plays the player's take animation, turns off its collider
 * part way through, and saves with the player placed at a table stand point. Used on the chicken
 * it plays an attack; used on the bag it runs the bag's own knife sequence in the fridge
 * sub-scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_05B_Knife : AItem, ICollectable {

	/****/
	public void OnTargetCollect ()
	{
		Globals.StartCoroutineWithCursorManagement (this, OnTargetSequenceCoroutine ());
	}
	/****/
	private IEnumerator OnTargetSequenceCoroutine ()
	{
		Globals.bulbBoy.animations.StartAnimation ("knife_take", false, 0);
		float waitTime = Globals.bulbBoy.animations.DurationToAnimationEnd (0);
		// The collider child is switched off 0.5 seconds into the take animation, and the rest of
		// the animation's length is waited out after that.
		yield return new WaitForSeconds (0.5f);
		transform.FindChild ("Collider2DVLS").gameObject.SetActive (false);
		yield return new WaitForSeconds (waitTime - 0.5f);

		Globals.bulbBoy.animations.SetStartPose ();
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint02_take_knife");
		// The player is moved to the table's second ground stand point only for the save, so the
		// saved position is that spot; the real position is restored right after.
		Vector3 p = Globals.bulbBoy.gameObject.transform.position;
		Globals.bulbBoy.gameObject.transform.position = scene.items ["Table"].GetComponent<item_1_05B_Table>().groundStandHelpers [1].transform.position;
		Globals.SaveGame ("knifeTaken");
		Globals.bulbBoy.gameObject.transform.position = p;
	}
	/****/
	private IEnumerator TryToKillChickenSequenceCoroutine ()
	{
		Globals.bulbBoy.StopMove (true);
		Globals.bulbBoy.animations.StartAnimation ("knife_attack", false, 0);
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		Globals.bulbBoy.animations.SetStartPose ();
	}
	/****/
	public bool OnUse (AItem targetItem)
	{
		if (targetItem is npc_1_05B_Chicken)
		{
			Globals.StartCoroutineWithCursorManagement (this, TryToKillChickenSequenceCoroutine());
			return true;
		}
		else if(targetItem is item_1_05B_C_Bag)
		{
			// The bag lives in the "Subroom_C_Fridge" scene, so it is looked up there and its
			// coroutine is run on this knife.
			SubGameScene subGameScene = GameSceneManager.GetSceneWithName("Subroom_C_Fridge");
			Globals.StartCoroutineWithCursorManagement(this, subGameScene.items["Bag"].GetComponent<item_1_05B_C_Bag>().UseKnifeSequenceCoroutine(this));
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
		// The hide_knife and add_inventory_knife events from the player's take animation hide the
		// knife and add it to the inventory.
		Globals.bulbBoy.animations.AddEventCallback ("hide_knife", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback ("add_inventory_knife", AddToInventory);
		inventoryItemData.onUse += OnUse;
		onTarget			+= OnTargetCollect;
	}
}
