/*
 * A cake form gathers three ingredients sent to AddToForm by the eggs, bag and flour items. Each
 * ingredient sets a serialized flag, plays a looping animation on its own layer and moves the oven
 * item's state forward. The oven sub-scene reads these flags to rebuild the layers when it is
 * entered and to decide when to cook.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_D_CakeForm : AItem {

	[SerializeThis]
	public bool eggsUsed = false;
	[SerializeThis]
	public bool larvaeUsed = false;
	[SerializeThis]
	public bool flourUsed = false;


	private item_1_05B_Oven oven;


	public void OnClick()
	{
		Globals.bulbBoy.BetterNot(this);
	}


	public void AddToForm(AItem item)
	{
		Globals.StartCoroutineWithCursorManagement(this, AddToFormSequenceCoroutine(item));
	}


	private IEnumerator AddToFormSequenceCoroutine(AItem item)
	{
		// When used from outside the oven sub-scene, the oven item first looks inside, and the
		// ingredient is added after 2.5 s.
		if (GameSceneManager.actualSubScene.name != "Subroom_D_Oven") {
			GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>().LookIntoOven();
			yield return new WaitForSeconds(2.5f);
		}

		if (item is item_1_05B_C_Eggs) {
			item.RemoveFromInventory();
			// Each ingredient loops on its own layer (eggs 1, larvae 2, flour 3), so all three can
			// show at once. The oven scene stops and restarts these layers.
			animations.StartAnimation("eggs", true, 1, true);
			eggsUsed = true;
			oven.ChangeState(item_1_05B_Oven.State.AddEggs);

		}
		if (item is item_1_05B_C_Bag) {
			item.RemoveFromInventory();
			animations.StartAnimation("larvae", true, 2, true);
			larvaeUsed = true;
			oven.ChangeState(item_1_05B_Oven.State.AddLarvae);
		}
		if (item is item_1_05B_Flour) {
			item.RemoveFromInventory();
			animations.StartAnimation("flour", true, 3, true);
			flourUsed = true;
			oven.ChangeState(item_1_05B_Oven.State.AddFlour);
		}

		// The hint is cleared only once all three flags are set.
		if (IsIngradientsUsed()) {
			Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint07_use_components");
		}
	}


	public bool IsIngradientsUsed()
	{
		if (eggsUsed && larvaeUsed && flourUsed)
			return true;
		return false;
	}


	public override void AwakeItem()
	{
		
	}


	public override void RegisterItem()
	{
		// Cached here, so AddToForm works only after RegisterItem has run.
		oven = GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>();

		onClick += OnClick;
	}

}
