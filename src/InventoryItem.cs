/*
 * Animates one inventory slot. Once the panel is fully open, the slot scales in with an elastic
 * ease. It grows while selected and shrinks back when unselected, and it fades out before
 * destroying itself. The state path runs Showing to Normal, Normal to OverIn to Over while
 * selected, and Over to OverOut to Normal once unselected; Removing ends in destruction. Clicks
 * are accepted only when the panel's progress is above 0.9 and the cursor is shown. The click path
 * and removal both use the data reference, so SetIcon must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItem : MonoBehaviour {
	public enum State {
		Nothing,
		Showing,
		OverIn,
		Over,
		OverOut,
		Normal,
		Removing,
	};

	public float showingTime;
	public float removingTime;
	public float overTime;
	public GameObject inventoryItemMeshObject;

	/// <summary>
	/// Nothing is the state before Start runs. Update's switch has no case for Nothing, Normal or
	/// Over, so in those states the item keeps its current scale.
	/// </summary>
	private State state = State.Nothing;
	/// <summary>
	/// Fraction of the current timed transition. It is reset to 0 whenever a new state begins.
	/// </summary>
	private float progress;
	private Vector3 orginalScale;
	private float scale;

	private Color color;

	InventoryItemData inventoryItemDataReference;
	public SpriteRenderer itemRenderer;
	public SpriteRenderer bgRenderer;
	
	public static Sprite bgSprite;
	private static Sprite bgSelectedSprite;

	public bool selected;
	private bool over;
	public static float width = 2.4f;
	BoxCollider boxCollider;

	float scaleParent = 1.0f;
	
	void OnMouseOver() {
		if(InventoryManager.inventoryShowing.GetProgress() > 0.9f && CursorManager.showCursor) {
			over = true;
			if(InputManager.click) {
				if(state == State.Normal || state == State.Showing) {
					// Every listed item is cleared first so that only this item ends up selected
					// and drawn with the selected background.
					for(int i = 0; i < InventoryManager.inventoryItemsList.Count; i++) {
						InventoryItem ii = InventoryManager.inventoryItemsList[i].inventoryItemGameObject.GetComponent<InventoryItem>();
						ii.selected = false;
						ii.bgRenderer.sprite = bgSprite;
					}

					selected = true;
					bgRenderer.sprite = bgSelectedSprite;
					if(inventoryItemDataReference.onClickInventory != null) {
						inventoryItemDataReference.onClickInventory(inventoryItemDataReference.item);
					}
					CursorManager.SetPinnedItem(inventoryItemDataReference, false);
				}
			}
		}
	}

	void OnMouseExit() {
		over = false;
	}

	public void Unselect() {
		selected = false;
		bgRenderer.sprite = bgSprite;
	}

	/// <summary>
	/// The hit box is the collider width times the local scale, used as a square around the
	/// position. Only a lower y bound is checked. For example, size.x 2 at scale 1.15 gives 2.3, so
	/// x must lie within 1.15 of the centre.
	/// </summary>
	public bool IsTouchOver() {
		float size = boxCollider.size.x * transform.localScale.x;
		if(InputManager.mousePosition3D.x > (transform.position.x - size/2.0f) &&
		   InputManager.mousePosition3D.x < (transform.position.x + size/2.0f) &&
		   InputManager.mousePosition3D.y > (transform.position.y - size/2.0f)) {
			return true;
		}

		return false;
	}

	void Awake() {
		transform.parent = InventoryManager.inventoryGameObject.transform;
		scaleParent = transform.parent.localScale.x;

		// The background sprites are static, so they are loaded once and shared by every item.
		if(bgSprite == null) {
			bgSprite = Resources.Load<Sprite>("InventoryIcons/inventory_1_04F_base");
		}
		if(bgSelectedSprite == null) {
			bgSelectedSprite = Resources.Load<Sprite>("InventoryIcons/inventory_1_04F_base_selected");
		}

		bgRenderer.sprite = bgSprite;

		boxCollider = GetComponent<BoxCollider>();
	}

	void Start () {
		InventoryManager.inventoryShowing.ShowOnItemAdding();

		Vector3 pos = GameObject.Find("InventoryItemsHelper").transform.position;
		// The starting x is the last list index times the width, so a third item (Count 3) starts
		// at 4.8. InventoryItemsPositioning then eases it into its centred slot.
		pos.x = (InventoryManager.inventoryItemsList.Count-1)*width;
		transform.position = pos;

		color = new Color(1,1,1,1);
		OnColor(color);

		// The scale is captured before OnScale(0) collapses the item, so the icon starts invisible
		// and grows during Showing.
		orginalScale = transform.localScale;
		OnScale(0);

		state = State.Showing;
	}

	public void SetIcon(InventoryItemData iid) {
		inventoryItemDataReference = iid;
		inventoryItemMeshObject.GetComponent<SpriteRenderer>().sprite = iid.iconSprite;
	}

	/// <summary>
	/// The caller has already taken the data out of the list, so this only starts the fade.
	/// </summary>
	public void StartRemoving() {
		InventoryManager.inventoryShowing.ShowOnItemRemoving();
		state = State.Removing;
		progress = 0;
	}

	public void RemovingImmediately() {
		InventoryManager.inventoryItemsList.Remove(inventoryItemDataReference);
		Destroy(gameObject);
	}

	void OnColor(Color c) {
		itemRenderer.material.color = c;
		bgRenderer.material.color = c;
	}

	void OnScale(float s) {
		transform.localScale = Vector3.one * s; 
	}

	void Update () {
		// Selection is polled every frame, so hover growth starts only from Normal and shrinking
		// starts only from Over.
		if(selected && state == State.Normal) {
			state = State.OverIn;
			progress = 0;
		}
		if(!selected && state == State.Over) {
			state = State.OverOut;
			progress = 0;
		}

		switch(state) {
		case State.Showing:
			// Progress advances only once the panel is fully open, so the icon pops in after the
			// bar has slid down.
			if(InventoryManager.inventoryShowing.GetProgress() >= 1.0f) {
				if(Globals.IncrementProgress(ref progress, showingTime)) {
					state = State.Normal;
				}
				// The elastic ease overshoots, so the icon springs past full size before settling
				// at 1.
				scale = iTween.easeOutElastic(0, 1, progress);
				OnScale(scale);
			}
			break;
		case State.OverOut: {
			if(Globals.IncrementProgress(ref progress, overTime)) {
				state = State.Normal;
			}
			scale = iTween.easeOutBack(1.15f, 1, progress);
			OnScale(scale);
		} break;
		case State.OverIn: {
			if(Globals.IncrementProgress(ref progress, overTime)) {
				state = State.Over;
			}
			scale = iTween.easeOutBack(1.0f, 1.15f, progress);
			OnScale(scale);
		} break;
		case State.Removing:
			// After this object is destroyed, every remaining item re-slots. The return skips the
			// fade so nothing more is written to this object this frame.
			if(Globals.IncrementProgress(ref progress, removingTime)) {
				RemovingImmediately();
				for(int i = 0; i < InventoryManager.inventoryItemsList.Count; i++) {
					InventoryManager.inventoryItemsList[i].inventoryItemGameObject.GetComponent<InventoryItemsPositioning>().UpdatePositioning();
				}
				return;
			}
			// Alpha falls as progress rises. For example, progress 0.25 gives alpha 0.75.
			color.a = 1 - progress;
			OnColor(color);
			break;
		}
	}
}
