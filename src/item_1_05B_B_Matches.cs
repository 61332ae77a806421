/*
 * The matches are collected with a click and later used on the gas pipe or the oven. Collecting
 * hides them and puts them in the inventory, then closes the shelf view and saves. Using them
 * plays the left hand's match animation. The hand's "flame_start" event then tries to light the
 * pipe, and the matches leave the inventory only if that succeeds.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_B_Matches : AItem, ICollectable {

	#region Events
	public void OnClick() {
		OnTargetCollect();
	}
	
	public void OnTargetCollect() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	#endregion
	
	#region Scene Action Sequences
	IEnumerator TargetSequenceCoroutine() {
		HideAndDisable();
		AddToInventory();
		// The main-scene shelf item is disabled and the view returns to the main scene only one
		// second after pickup.
		yield return new WaitForSeconds(1.0f);
		GameSceneManager.mainScene.items["Shelf"].GetComponent<item_1_05B_Shelf>().Disable();
		GameSceneManager.StartScene(GameSceneManager.mainScene, string.Empty);
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint08_take_matches");
		Globals.SaveGame("MatchesTaken");
	}
	
	IEnumerator OnClickSequenceCoroutine() {
		yield return null;
	}

	public bool OnUse(AItem targetItem) {
		if (targetItem is item_1_05B_D_GasPipe || targetItem is item_1_05B_Oven) {
			StartCoroutine(UseOnGasPipeSequenceCoroutine());
			return true;
		}
		return false;
	}
	
	IEnumerator UseOnGasPipeSequenceCoroutine() {
		// Outside the oven subroom, the oven view is opened first and given 2.5 seconds before the
		// hand animates.
		if (GameSceneManager.actualSubScene.name != "Subroom_D_Oven") {
			GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>().LookIntoOven();
			yield return new WaitForSeconds(2.5f);
		}

		mono_1_05B_D_HandLeft.animations.StartAnimation("use_match", false, 0);
		yield return new WaitForSeconds(mono_1_05B_D_HandLeft.animations.DurationToAnimationEnd(0));
	}

	void FlameEvent() {
		if (GameSceneManager.GetSceneWithName("Subroom_D_Oven").items["GasPipe"].GetComponent<item_1_05B_D_GasPipe>().FlameTurnOn())
		{
			RemoveFromInventory();
		}
	}
	#endregion

	#region Base Methods
	public override void AwakeItem() {
	}
	
	public override void RegisterItem() {
		mono_1_05B_D_HandLeft.animations.AddEventCallback("flame_start", FlameEvent);
		onClick += OnClick;
		inventoryItemData.onUse = OnUse;
	}
	#endregion
}
