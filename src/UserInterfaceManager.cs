/*
 * Runs in-game pointer interaction each frame. It refreshes InputManager, then stops early when
 * menus, the inventory or a dead BulbBoy block input. Otherwise it raycasts from the cursor and
 * either triggers the nearest item under it or sends BulbBoy or Mothdog walking to a ground point.
 * With a pad, it also drives analog movement and cycles the pinned inventory item with the
 * shoulder buttons. A coroutine started in Awake runs a touch aim marker through four states
 * (finding, over, pinned, clicking). It shows the pinned item's icon and unpins when a touch ends
 * away from the inventory.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[DoNotSerializePublic]
public class UserInterfaceManager : MonoBehaviour 
{
	public static AItem lastClickedItem;

	public static bool ingameInputEnabled = true;
    public static bool playerUsingTouch = true;
    public static bool playerUsingPad = false;

	private GameObject iosAim;
	InventoryItemData iid = null;
	public static InventoryItemData rememberPinnedItem = null;

    /// <summary>
    /// Time.time of the last walk order; a held ground click re-issues walking no more often than
    /// every 0.16 s.
    /// </summary>
    float lastClickTime;


    void Awake()
    {
		StartCoroutine (aimIosSequenceCoroutine());
    }

	void UpdateUsingPad()
	{
		if (CursorManager.showCursor && GameSceneManager.actualSubScene != null) 
		{
			if (GameSceneManager.actualSubScene.movingScene) 
			{
				if (Globals.bulbBoy && Globals.bulbBoy.moveSystem.enabled) Globals.bulbBoy.moveSystem.UpdateAnalog();
				if (Globals.mothdog && Globals.mothdog.moveSystem.enabled) Globals.mothdog.moveSystem.UpdateAnalog();
			}

            // RB pins the item after iid and LB the one before. A null result is pinned too, which
            // clears the pin.
            if (InputManager.rb && !InputManager.rbOld) 
			{
				iid = GetItemInOrder (1);
				CursorManager.SetPinnedItem(iid, false);
			}
			if (InputManager.lb && !InputManager.lbOld) 
			{
				iid = GetItemInOrder (-1);
				CursorManager.SetPinnedItem(iid, false);
			}
		}
	}

    IEnumerator aimIosSequenceCoroutine()
    {
		yield return new WaitForSeconds (0.1f);
		iosAim = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/TouchIOSAim"));
		// Kept far off screen until a touch starts.
		iosAim.transform.position = new Vector3(-1000f, -1000f, -1000f);

		yield return null;

		SpriteRenderer pinnedSpriteRenderer = iosAim.transform.FindChild("pinnedSprite").GetComponent<SpriteRenderer>();
		pinnedSpriteRenderer.enabled = false;
		AnimationsFramework af = iosAim.transform.FindChild("spine_ios_aim").GetComponent<AnimationsFramework>();
		af.LookForSkeletonAnimation ();
		af.meshRenderer.enabled = false;

		Vector3 startClick = Vector3.zero;
		int stateOld = 0;
		int state = 0; // FINDING, OVER, PINNED, CLICKING
		rememberPinnedItem = null;
        while (true) 
        {
			yield return new WaitForEndOfFrame();

			switch(state)
			{
				// FINDING starts only on a click with fewer than two touches, in level indices 4
				// to 22. It also requires that no highlightable item is under the cursor, the
				// no-touch sprite is hidden, the menu is closed and the touch is not over the
				// shown inventory.
				case 0:
				//FINDING
				if (InputManager.click && Input.touchCount < 2 && Application.loadedLevel > 3 && Application.loadedLevel < 23)
				{
					if ((CursorManager.itemOver == null || !CursorManager.itemOver.highlightIfEnabled)
						&& !CursorManager.dontTouchSpriteRenderer.enabled && !MenuScene.isVisible 
						&& !InventoryManager.inventoryShowing.IsTouchOver() )
					{
						rememberPinnedItem = null;
						startClick = InputManager.mousePosition3D;
						af.meshRenderer.enabled = true;
						iosAim.transform.position = Globals.Vector3WithZ(InputManager.mousePosition3D, -9.5f);
						af.SetStartPose();
						af.StartAnimation("start", false, 0, true);
						state++;
					}
				}
				break;

				// OVER waits for the start animation to end or for an item to get pinned. A pinned
				// item shows its icon and plays stop; otherwise loop plays. Either way the state
				// moves on to PINNED.
				case 1:
				//OVER
				if (af.skeletonAnimation.AnimationName == null || af.skeletonAnimation.AnimationName == string.Empty || CursorManager.pinnedItem != null)
				{
						if (CursorManager.pinnedItem != null)
						{
						rememberPinnedItem = CursorManager.pinnedItem;
						pinnedSpriteRenderer.sprite = CursorManager.pinnedItem.iconSprite;
						pinnedSpriteRenderer.enabled = true;

						af.SetStartPose();
						af.StartAnimation("stop", false, 0, true);
					}
						else
						{
							af.SetStartPose();
							af.StartAnimation("loop", true, 0, true);
						}
					state++;
				}
			// If in-game input is turned off while still OVER, the marker is hidden and the state
			// returns to FINDING. The item is unpinned unless the touch is over an inventory item.
			if (!ingameInputEnabled && state == 1)
			{
				pinnedSpriteRenderer.enabled = false;
				af.meshRenderer.enabled = false;
				bool overAny = false;
				for (int i = 0; !overAny && i < InventoryManager.inventoryItemsList.Count; i++)
				{					
					if (InventoryManager.inventoryItemsList[i].inventoryItemGameObject.GetComponent<InventoryItem>().IsTouchOver())
					{
						overAny = true;
					}
				}
				if (!overAny)
				{
					CursorManager.SetPinnedItem(null, false);
				}
       			state = 0;
			}

				break;

				case 2:
				//PINNED

				if (!InputManager.click || CursorManager.dontTouchSpriteRenderer.enabled || InputManager.clickHighlightAll )
				{
					if (rememberPinnedItem == null)
					{
						af.SetStartPose();
						af.StartAnimation("stop", false, 0, true);
					}
					state++;
				}
				// With an item pinned, its icon scales to 0.75 × 1.1 = 0.825 over an item. Without
				// one, the marker itself scales to 1.1 over an item and 0.75 elsewhere.
				if (CursorManager.pinnedItem != null)
				{
						float sizeNormal = 0.75f, sizeOver = 1.1f;
						float s = sizeNormal;
						if (CursorManager.itemOver != null)
						{
							s *= sizeOver;
						}
						else
						{
							s *= sizeNormal;
						}
						pinnedSpriteRenderer.transform.localScale = (Vector3.one * s); 
					}
					else
					{
					float sizeNormal = 0.75f, sizeOver = 1.1f;
					float s = CursorManager.itemOver == null ? sizeNormal : sizeOver;
						af.transform.localScale = (Vector3.one * s); 
					}

				break;

				case 3:
				//CLICKING
				if (af.skeletonAnimation.AnimationName == null || af.skeletonAnimation.AnimationName == string.Empty)
				{					
					pinnedSpriteRenderer.enabled = false;
					af.meshRenderer.enabled = false;
					bool overAny = false;
					for (int i = 0; !overAny && i < InventoryManager.inventoryItemsList.Count; i++)
					{					
						if (InventoryManager.inventoryItemsList[i].inventoryItemGameObject.GetComponent<InventoryItem>().IsTouchOver())
						{
							overAny = true;
						}
					}
					if (!overAny)
					{
						CursorManager.SetPinnedItem(null, false);
					}						
					state = 0;
				}
				else if (InputManager.click && !CursorManager.dontTouchSpriteRenderer.enabled )
				{
						if (CursorManager.pinnedItem == null)
						{
							af.SetStartPose();
							af.StartAnimation("loop", true, 0, true);
						}
						state --;
				}	

			break;

			}
			stateOld = state;
			if (state > 0)
				iosAim.transform.position = Globals.Vector3WithZ(InputManager.mousePosition3D, -9.5f);

        }
    }

    /// <summary>
    /// Steps through the inventory list from iid. With no current item, order 1 gives the first
    /// item and -1 the last. Otherwise it returns the neighbour, or null past either end or when
    /// iid is gone. With three items and iid at index 2, order 1 gives null, so the next press
    /// starts again at index 0.
    /// </summary>
    InventoryItemData GetItemInOrder (int order)
	{
		InventoryItemData ret = null;
		if (iid == null)
		{
			if (InventoryManager.inventoryItemsList.Count > 0)
			{
				if (order == 1)
					ret = InventoryManager.inventoryItemsList [0];
				else
					ret = InventoryManager.inventoryItemsList [InventoryManager.inventoryItemsList.Count-1];
			}
			else ret = null;
		}
		else
		{
			int idx = -1;
			for (int i = 0; i < InventoryManager.inventoryItemsList.Count; i++)
			{
				if (InventoryManager.inventoryItemsList [i] == iid)
				{
					idx = i;
					break;
				}
			}
			if (idx == -1)
			{
				ret = null;
			}
			else if (order == 1 && idx + 1 >= InventoryManager.inventoryItemsList.Count)
			{
				ret = null;
			}
			else if (order == -1 && idx - 1 < 0)
			{
				ret = null;
			}
			else ret = InventoryManager.inventoryItemsList [idx + order];
		}
		return ret;
	}

	void Update()
	{
		InputManager.UpdateMousePositions();
		
		// Positions refresh even when input is blocked, but clicks update only after these checks,
		// so no click edges are recorded while blocked.
		if (!ingameInputEnabled || MenuScene.isVisible || GameSceneManager.actualSubScene == null) return;

		if (InventoryManager.inventoryShowing && InventoryManager.inventoryShowing.IsTouchOver())
		{
			return;
		}

		InputManager.UpdateClicks();
		if (playerUsingPad)			
		{
			UpdateUsingPad();

			// With a pad, pointer clicks are ignored in moving scenes, where the stick moves the
			// character.
			if (GameSceneManager.actualSubScene == null || GameSceneManager.actualSubScene.movingScene)
			{
				return;
			}
		}

		if (!CursorManager.showCursor)
		{
			return;
		}
        if (Globals.bulbBoy != null && Globals.bulbBoy.dead) return;

		//over inventory You can deal with also at this point
		for (int k = 0; k < InventoryManager.inventoryItemsList.Count; k++)
		{
			InventoryItem ii = null;
			if (InventoryManager.inventoryItemsList[k].inventoryItemGameObject)
			{
				ii = InventoryManager.inventoryItemsList[k].inventoryItemGameObject.GetComponent<InventoryItem>();
			}
			if (ii && InventoryManager.inventoryItemsList[k].inventoryItemGameObject.GetComponent<InventoryItem>().IsTouchOver()) return;
		}

		Ray ray = Camera.main.ScreenPointToRay(InputManager.mousePosition2D);
		
		RaycastHit[] hitArr = Physics.RaycastAll(ray);
		CursorManager.itemOverOld = CursorManager.itemOver;						
		CursorManager.itemOver = null;

		if (hitArr.Length > 0)
		{
			int itemOverIndex = -1;
			// Keeps the hit with the smallest z among colliders above z -9, skipping FakeCollider.
			// On equal z, the earlier hit is kept.
			for (int i = 0; i < hitArr.Length; i++)
			{
				if (hitArr[i].collider.transform.position.z > -9f && 
					hitArr[i].collider.tag != "FakeCollider")
				{
					if (itemOverIndex != -1)
						if (!(hitArr[i].collider.transform.position.z < hitArr[itemOverIndex].collider.transform.position.z))
							continue;
					itemOverIndex = i;
				}
			}

			BulbBoy currentBulbBoy = Globals.bulbBoy;
			bool isGround = false;
			if (itemOverIndex >= 0)
			{
				switch(hitArr[itemOverIndex].collider.tag)
				{
				    case "ItemCollider":
                        // The AItem is looked up on the collider's parent, then on the
                        // grandparent.
                        AItem aitem = hitArr[itemOverIndex].collider.transform.parent.gameObject.GetComponent<AItem>();
				        if (aitem == null) aitem = hitArr[itemOverIndex].collider.transform.parent.parent.gameObject.GetComponent<AItem>();

						// An item tied to an inactive interacting character is ignored.
						if (aitem.bulbBoyToInteract == null || aitem.bulbBoyToInteract.isActiveAndEnabled)
						{
						    if (aitem != null)
						    {
								aitem.onOver.Invoke();
						    }
						    else
						    {
						        Debug.Log("UserInterfaceManager Error: object '" + hitArr[itemOverIndex].collider.transform.parent.gameObject.name + "' hasn't AItem component.");
						    }
						    // On release, an item usable from a distance, or in a non-moving
						    // scene, first tries the pinned item on it, and a successful use skips
						    // onClick. Otherwise, in the main scene or Subroom_A_Inside, the
						    // character is sent to the item. onClick runs only if nothing was
						    // pinned.
						    if (InputManager.clickUp)
						    {
								lastClickedItem = aitem;
								bool noPinned = CursorManager.pinnedItem == null;
								bool doOnClick = true;
								if (aitem.usableFromDistance || !aitem.scene.movingScene)
								{
									if (CursorManager.UseSelectedItem(aitem, CursorManager.pinnedItem == null ? null : CursorManager.pinnedItem.item))
									{
										doOnClick = false;
									}
								}
								else
								{
									if (GameSceneManager.actualSubScene == GameSceneManager.mainScene || GameSceneManager.actualSubScene.name == "Subroom_A_Inside") 
									{
										aitem.OnHighlight();
										if (aitem.bulbBoyToInteract != null) aitem.bulbBoyToInteract.StartMoveSystem(aitem, true, true);
									}
								}
								if (doOnClick && aitem.onClick != null && noPinned)
									aitem.onClick();

						        CursorManager.itemOver = null;
						    }
						    return;
                        }
				        break;

				    case "GroundColliderMothdog":
                        currentBulbBoy = Globals.mothdog;
                        isGround = true;
				        break;

                    case "GroundCollider":
                        isGround = true;
                        break;			
				}
			
				// update for bulbboy
				if (isGround)
				{
					// With an item pinned, only the press frame counts. Otherwise a held click
					// counts every frame, limited by the 0.16 s gap.
					bool isClick = false;					
					if (CursorManager.pinnedItem != null)
					{
						isClick = InputManager.clickDown;
					}
					else
					{
						isClick = InputManager.click;
					}
					if (InputManager.clickUp)
					{
						CursorManager.SetPinnedItem(null, false);
					}
                    if (isClick && Time.time - lastClickTime > 0.16f)
                    {
						lastClickedItem = null;
						// Walking starts only in walking scenes whose camera has not moved, but
						// lastClickTime advances either way.
						if (GameSceneManager.IsWalkingScene() && !GameSceneManager.actualSubScene.IsCameraMoved())
						{
							currentBulbBoy.StartMoveSystem(InputManager.mousePosition3D, true, true);
						}
                        lastClickTime = Time.time;
                    };
				}
			}
		}
	}
}
