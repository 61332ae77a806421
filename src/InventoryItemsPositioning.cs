/*
 * Slides each inventory item horizontally to a slot centred on the bar, at index times width minus
 * half of (Count-1) times width. For example, three items of width 2.4 land at -2.4, 0 and 2.4.
 * UpdatePositioning looks up the item's list index and restarts an ease from the current x. Start
 * snaps a new item into place and asks every listed item to re-slot, so the existing items shift
 * to make room.
 */
using UnityEngine;

public class InventoryItemsPositioning : MonoBehaviour {
	Vector3 position;
	float distance;

	/// <summary>
	/// Starting at 1 means nothing animates until UpdatePositioning resets progress.
	/// </summary>
	float progress = 1;
	float startX;
	float targetX;
	Vector3 pos;

	int index = -1;
	int indexOld = -1;
	// Use this for initialization
	void Start () {
		for(int i = 0; i < InventoryManager.inventoryItemsList.Count; i++) {
			InventoryManager.inventoryItemsList[i].inventoryItemGameObject.GetComponent<InventoryItemsPositioning>().UpdatePositioning();	
		}

		indexOld = index;
		position = transform.localPosition;
		position.x = (index*InventoryItem.width)-(0.5f*(InventoryManager.inventoryItemsList.Count-1)*InventoryItem.width);
		transform.localPosition = position;
	}
	
	public void UpdatePositioning() {
		progress = 0;
		distance = 0;
		UpdateIndex();
	}

	/// <summary>
	/// If the object is not in the list, index keeps its previous value.
	/// </summary>
	void UpdateIndex() {
		indexOld = index;
		for(int i = 0; i < InventoryManager.inventoryItemsList.Count; i++) {
			if(InventoryManager.inventoryItemsList[i].inventoryItemGameObject == gameObject) {
				index = i;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(progress < 1) {
			// The start and target are fixed only on the first frame of a move, using the list as
			// it is at that moment.
			if(progress == 0) {
				startX = transform.localPosition.x;

				if(InventoryManager.inventoryItemsList.Count >= 1) {
					targetX = (index * InventoryItem.width) - (0.5f*(InventoryManager.inventoryItemsList.Count-1)*InventoryItem.width); 
				} else {
					targetX = 0;
				}
			}

			// Progress advances over a fixed 0.4, and a sine in-out ease moves x between the start
			// and the target.
			Globals.IncrementProgress(ref progress, 0.4f);
			position.x = iTween.easeInOutSine(startX, targetX, progress);
			transform.localPosition = position;
		}
	}
}
