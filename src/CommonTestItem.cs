using UnityEngine;

/// <summary>
/// A collectable item that joins the inventory and hides itself from the scene.
/// </summary>
public class CommonTestItem : AItem, ICollectable
{
    public void OnTargetCollect() {
        InventoryManager.AddNewInventoryItem(inventoryItemData);
        HideAndDisable();
    }
	
	/// <summary>
	/// Using this item on another item always returns false.
	/// </summary>
	public bool OnUse(AItem targetItem) {
		return false;
	}
	
	public void EventOnAddInventory() {
	}

    public override void AwakeItem() { }
    public override void RegisterItem()
    {
        InventoryItemData.DelegateOnUse del = new InventoryItemData.DelegateOnUse(OnUse);
        inventoryItemData.onUse = del;

        onTarget += new DelegateOnTarget(OnTargetCollect);
    }
}
