/*
 * Collectable item: when targeted it adds its inventory data and hides itself, and its OnUse
 * handler always returns false, so using it on another item does nothing.
 */
using UnityEngine;

public class CommonTestItem : AItem, ICollectable
{
    public void OnTargetCollect() {
        InventoryManager.AddNewInventoryItem(inventoryItemData);
        HideAndDisable();
    }
	
	public bool OnUse(AItem targetItem) {
		return false;
	}
	
	public void EventOnAddInventory() {
	}

    public override void AwakeItem() { }
    public override void RegisterItem()
    {
        inventoryItemData.onUse = OnUse;

        onTarget += new DelegateOnTarget(OnTargetCollect);
    }
}
