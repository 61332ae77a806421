/*
 * Handles the transistor collectable. Picking it up plays transistor_take, whose animation events
 * hide the transistor and add it to the inventory. Using it on the transistor port or the vacuum
 * opens the vacuum subroom if needed, then plays transistor_use there. TransistorInEvent seats the
 * transistor in the port and takes it out of the inventory.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Transistor : AItem, ICollectable
{
	public void OnTargetCollect() {
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
	}

	private IEnumerator CollectSequenceCoroutine() {
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint05_pickup_transistor");
		Globals.bulbBoy.gameObject.transform.rotation = Quaternion.identity;
		Globals.bulbBoy.moveSystem.direction = Direction.Left;
		Globals.bulbBoy.animations.SetTimeScale(0.35f);
		Globals.bulbBoy.animations.StartAnimation("transistor_take", false, 0, true);
		// The second time scale is the one in force when DurationToAnimationEnd is read below.
		Globals.bulbBoy.animations.SetTimeScale(0.5f);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.moveSystem.direction = Direction.Right;
	}
	
	public bool OnUse(AItem targetItem) {
		if (targetItem is item_5_02_TransistorPort || targetItem is item_5_02_Vacuum) {
			Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint06_use_transistor");
			Globals.StartCoroutineWithCursorManagement(this, UseOnTransistorPortSequenceCoroutine());
			return true;
		}
		return false;
	}
	
	private IEnumerator UseOnTransistorPortSequenceCoroutine() {
		// The two-second wait gives the subroom time to come up before its bulb boy animations are
		// used.
		if ((GameSceneManager.actualSubScene is scene_5_02_Vacuum) == false) {
			GameSceneManager.StartSceneWithName("Subroom_Vacuum");
			yield return new WaitForSeconds(2);
		}
		scene_5_02_Vacuum.bulbBoyAnimations.StartAnimation("transistor_use", false, 0, true);
		yield return new WaitForSeconds(scene_5_02_Vacuum.bulbBoyAnimations.DurationToAnimationEnd());
		// After the use animation, the subroom's bulb boy returns to a looping idle.
		scene_5_02_Vacuum.bulbBoyAnimations.StartAnimation("idle", true, 0, true);
	}
	
	public void TransistorInEvent() {
		// The port is looked up by name in the vacuum subroom before the transistor leaves the
		// inventory.
		GameSceneManager.GetSceneWithName("Subroom_Vacuum").items["TransistorPort"].GetComponent<item_5_02_TransistorPort>().TransistorIn();
		RemoveFromInventory();
	}

	private void OnLogic() {

	}

	public override void AwakeItem() {
		
	}

	public override void RegisterItem() {
		Globals.bulbBoy.animations.AddEventCallback("transistor_remove", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback("transistor_add_inventory", AddToInventory);
		inventoryItemData.onUse += OnUse;
		onTarget += OnTargetCollect;
		onLogic += OnLogic;
	}
}
