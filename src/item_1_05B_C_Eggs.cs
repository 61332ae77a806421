/*
 * Eggs in the fridge: a click adds them to the inventory, hides the item, clears the egg hint,
 * reports to the fridge item and saves under "EggsTaken". Used from the inventory on the cake
 * form, or on the oven, the eggs are added to the cake form in the same way as the bag.
 */
using UnityEngine;

public class item_1_05B_C_Eggs : AItem, ICollectable {

	public void OnClick()
	{
		AddToInventory();
		HideAndDisable();

		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint04_take_egg");

		GameSceneManager.mainScene.items["Fridge"].GetComponent<item_1_05B_Fridge>().Collected(this);

		// Save
		Globals.SaveGame("EggsTaken");
	}


	public void OnTargetCollect()
	{

	}


	public bool OnUse(AItem targetItem)
	{
		if (targetItem is item_1_05B_D_CakeForm) {
			targetItem.GetComponent<item_1_05B_D_CakeForm>().AddToForm(this);
			return true;
		} else if (targetItem is item_1_05B_Oven) {
			GameSceneManager.GetSceneWithName("Subroom_D_Oven").items["CakeForm"].GetComponent<item_1_05B_D_CakeForm>().AddToForm(this);
			return true;
		}
		return false;
	}


	public override void AwakeItem()
	{
		
	}


	public override void RegisterItem()
	{
		onClick += OnClick;
		// Uses += where the bag assigns onUse with =.
		inventoryItemData.onUse += OnUse;
	}
}
