/*
 * Holds one item's name, icon path, game item and optional use and click callbacks. LoadIcon
 * resolves the path under InventoryIcons. AwakeItem binds this data to a spawned object and passes
 * it to that object's InventoryItem through SetIcon, so LoadIcon should run first or the icon
 * sprite is null.
 */
using UnityEngine;

public class InventoryItemData {
	public string name;
	string iconFilePath;
	public Sprite iconSprite;

	public AItem item;
	public GameObject inventoryItemGameObject;
	public DelegateOnUse onUse;
	public DelegateOnClickInventory onClickInventory;
	public delegate void DelegateOnClickInventory(AItem targetItem);
	
	public delegate bool DelegateOnUse(AItem targetItem);
	
	public InventoryItemData(string _name, string file, AItem i) {
		name = _name;
		iconFilePath = file;
		item = i;
	}

	public void AwakeItem(GameObject iigo) {
		inventoryItemGameObject = iigo;
		inventoryItemGameObject.GetComponent<InventoryItem>().SetIcon(this);
	}

	public void LoadIcon() {
		string filePath = "InventoryIcons/" + iconFilePath;
		iconSprite = Resources.Load<Sprite> (filePath);
	}
}
