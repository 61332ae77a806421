/*
 * Slides the inventory panel down by offsetDistance as progress rises and back up as it falls.
 * clickedInventoryButton is the open request. It is set by the inventory button and by item adding
 * or removing. It is cleared by a click released outside the trigger zone with no remembered
 * pinned item, or by the menu scene becoming visible. Timing uses Time.realtimeSinceStartup, so it
 * is unaffected by the time scale. Items read GetProgress to gate their own animations and clicks.
 */
using UnityEngine;

public class InventoryShowing : MonoBehaviour {
	public Color menuColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public MainMenu_Button menuButton;
	public MainMenu_Button inventoryButton;
	
	public float showingTime;
	public float hidingTime;
	public float offsetDistance;
	public float visibleTimeValue;
	public float mouseTriggerY1;
	public float mouseTriggerY2;
	float visibleTime = -1;
	
	float progress;
	float offsetY;
	
	bool forceHidden = false;

	public bool clickedInventoryButton = false;

	Color color = new Color(1, 1, 1, 0);
	Color c = Color.white;

	Vector3 parentPos = new Vector3(0, 7.68f, 0);
	// Use this for initialization
	void Awake () {
	}

	public bool IsTouchOver() {
		if(inventoryButton != null) {
			if (inventoryButton.IsTouchOver()) {
				return true;
			}
		}

		if (menuButton != null) {
			if (menuButton.IsTouchOver()) {
				return true;
			}
		}

		return false;
	}

	void Start () {
		InventoryManager.inventoryShowing = this;

		Reset();

		// The inventory button is found by name under the camera. The menu button must already be
		// assigned, or the subscription fails.
		inventoryButton = InitManagers.cameraMain.transform.FindChild("InventoryButton").gameObject.GetComponent<MainMenu_Button>();
		inventoryButton.onClicked += OnClickedInventoryButton;
		menuButton.onClicked += OnClickedMenuButton;
        transform.parent = InitManagers.cameraMain.transform.FindChild("InventoryParent");
	}
	
	public void Reset() {
		color = menuColor;
		color.a = 0;
		OnColor(color);
	}

	public float GetProgress() {
		return progress;
	}
	
	/// <summary>
	/// Reports whether the pointer should keep the panel open. A pinned item counts unless
	/// pinnedAlso is false. Otherwise the pointer must be above a line relative to the camera's y,
	/// which uses mouseTriggerY1 when fully open and mouseTriggerY2 otherwise.
	/// </summary>
	public bool IsMouseTriggered(bool pinnedAlso = true) {
		if(MenuScene.isVisible) { return false; }

		if(forceHidden) { return false; }

		if(pinnedAlso && CursorManager.pinnedItem != null) { return true; }

		// In that subscene, or with the effort cursor, only the left half of the screen can
		// trigger the panel.
		bool leftSideOnly = (GameSceneManager.actualSubScene as scene_5_05B_C_Tongue2) != null || CursorManager.effortCursor;
		if(leftSideOnly) 
			if(InputManager.mousePosition2D.x > Screen.width/2) { return false; }

		if(!CursorManager.showCursor) { return false; }

		if(CursorManager.itemOver != null) {
			if(CursorManager.itemOver.overlayMenu) { return false; }
		}

		float triggerY = Camera.main.transform.position.y;
		if(GetProgress() == 1.0f) {
			triggerY += mouseTriggerY1;
		} else {
			triggerY += mouseTriggerY2;
		}
		
		if(InputManager.mousePosition3D.y > triggerY) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// OnColor is empty, so Reset only updates the color field.
	/// </summary>
	void OnColor(Color c) {
	}

	public void ShowOnItemAdding() {
		clickedInventoryButton = true;
	}

	public void ShowOnItemRemoving() {
		clickedInventoryButton = true;
	}

	public void Hide() {
		forceHidden = true;
	}

	public void Show() {
		forceHidden = false;
	}

	void OnClickedInventoryButton() {
		clickedInventoryButton = true;
	}

	void OnClickedMenuButton() {
		if(!MenuScene.isVisible && CursorManager.showCursor) {
			Hide();
			GameSceneManager.StartMenuScene();
		}
	}

	void Update () {
		// On the first frame, timeOld is seeded so that the first delta is zero.
		if(timeOld == 0.0f) {
			timeOld = Time.realtimeSinceStartup;
		}
		deltaTime = Time.realtimeSinceStartup - timeOld;
		timeOld = Time.realtimeSinceStartup;
		if(clickedInventoryButton) {
			// At the start of an opening, with progress exactly 0, every item is unselected and
			// its background is reset.
			if(progress == 0 && InventoryManager.inventoryItemsList != null) {
				for(int i = 0; i < InventoryManager.inventoryItemsList.Count; i++) {
					InventoryItem ii = InventoryManager.inventoryItemsList[i].inventoryItemGameObject.GetComponent<InventoryItem>();
					ii.selected = false;
					ii.bgRenderer.sprite = InventoryItem.bgSprite;
				}
			}

			Globals.IncrementProgress(ref progress, showingTime, deltaTime);
			offsetY = -1.0f*offsetDistance * iTween.easeOutSine(0, 1, progress);
		} else {
			clickedInventoryButton = false;
			Globals.DecrementProgress(ref progress, hidingTime, deltaTime);
			offsetY = -1.0f * offsetDistance * iTween.easeOutSine(0, 1, progress);
		}

		// The menu button accepts clicks only while the panel is fully open.
		if(progress == 1) {
			menuButton.GetComponent<BoxCollider>().enabled = true;
		} else {
			menuButton.GetComponent<BoxCollider>().enabled = false;
		}

		// Releasing a click outside the trigger zone closes the panel, unless an item is
		// remembered as pinned.
		if(InputManager.clickUp && !IsMouseTriggered() && UserInterfaceManager.rememberPinnedItem == null) {
			clickedInventoryButton = false;
		}

		if(MenuScene.isVisible) {
			clickedInventoryButton = false;
		}

		Vector3 pos = Vector3.zero;
		pos.y = offsetY;
		transform.localPosition = pos;
	}

		
 	float deltaTime;
	float timeOld = 0;

	public void HideMenuButton() {
			menuButton.gameObject.SetActive(false);
	}

	public void ShowMenuButton() {
		menuButton.gameObject.SetActive(true);
	}
}
