/*
 * Keeps the inventory in static lists. inventoryItemsList holds the carried items in display
 * order, and AllInventoryItemsList holds every registered item without duplicates. Awake clears
 * both lists because static fields outlive scene loads. Start spawns the menu bar that items
 * parent to, and the hidden saving icon. Adding an item puts its data in the list before the
 * prefab is instantiated, so the new item's Start already counts itself.
 */
using UnityEngine;
using System.Collections.Generic;

[DoNotSerializePublic]
public class InventoryManager : MonoBehaviour {
	public static InventoryShowing inventoryShowing;
	public static List<InventoryItemData> inventoryItemsList = new List<InventoryItemData>();
	public static List<InventoryItemData> AllInventoryItemsList = new List<InventoryItemData>();
	public static GameObject inventoryGameObject;
	public static GameObject savingIcon;

	void Awake() {
		inventoryItemsList.Clear();
		AllInventoryItemsList.Clear();
	}

	void Start () {
		inventoryGameObject = Instantiate(Resources.Load("Prefabs/MenuBar")) as GameObject;

		savingIcon = Instantiate(Resources.Load("Prefabs/SavingIcon")) as GameObject;
		savingIcon.transform.parent = InitManagers.cameraMain.transform;
		// The icon's x follows the camera's orthographic size, and its fixed z keeps it in front.
		savingIcon.transform.localPosition = new Vector3(InitManagers.cameraMain.orthographicSize * 1.1f, -5.46f, -2.0f);
		savingIcon.GetComponent<AnimationsFramework>().LookForSkeletonAnimation();
		savingIcon.gameObject.SetActive(false);
	}
	
	public static void AddNewInventoryItem(InventoryItemData i) {
		inventoryItemsList.Add(i);
		GameObject newInventoryItemObject = Instantiate(Resources.Load("Prefabs/InventoryItem")) as GameObject;
		i.AwakeItem(newInventoryItemObject);
	}

	public static void RegisterInventoryItem(InventoryItemData i) {
		// InventoryItemData has no Equals override, so duplicates are judged by reference.
		if(!AllInventoryItemsList.Contains(i)) {
			AllInventoryItemsList.Add(i);
		}
	}
	
	/// <summary>
	/// Nothing happens for an item that is not carried. On both paths the data leaves the list at
	/// once, so the list Remove inside InventoryItem finds nothing more to remove. The delayed path
	/// lets the icon fade before it is destroyed.
	/// </summary>
	public static void RemoveInventoryItem(InventoryItemData i, bool immediately = false) {
		if(!inventoryItemsList.Contains(i)) { return; }
		if(!immediately) {
			inventoryItemsList.Remove(i);
			i.inventoryItemGameObject.GetComponent<InventoryItem>().StartRemoving();
		} else {
			inventoryItemsList.Remove(i);
			i.inventoryItemGameObject.GetComponent<InventoryItem>().RemovingImmediately();
		}
	}
	
	public static bool IsItemCollected(InventoryItemData i) {
		return inventoryItemsList.Contains(i);
	}
	
	void Update () {
	}

	/// <summary>
	/// After a load, each carried item gets a freshly instantiated object bound to its data.
	/// </summary>
	void OnDeserialized() {
		foreach(InventoryItemData item in inventoryItemsList) {
			GameObject newInventoryItemObject = Instantiate(Resources.Load("Prefabs/InventoryItem")) as GameObject;
			item.AwakeItem(newInventoryItemObject);
		}
	}
}
