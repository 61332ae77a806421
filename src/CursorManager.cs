/*
 * Holds cursor state shared through statics: a reference count that decides whether the cursor is
 * shown, the pinned item and whether it was pinned automatically, and the hovered item. Each
 * frame, Update decides whether the camera's DontTouch sprite is shown and hides the inventory
 * button with zero alpha when needed. It also animates the effort cursor and drops an automatic
 * pin once the hovered or targeted item no longer matches. UseSelectedItem applies a pinned item
 * to a target and clears the pin on both paths.
 */
using UnityEngine;

[DoNotSerializePublic()]
public class CursorManager : MonoBehaviour 
{
    public static GameObject effortCursorGameObject;

    int showold;
    
    private static int showCursorReferenceCount = 0;
    /// <summary>
    /// Hiding increments the count and showing decrements it, down to zero, so the cursor shows
    /// only when every hide has been matched. Two hides then one show leave the count at 1 and the
    /// cursor hidden.
    /// </summary>
    public static bool showCursor { get { return showCursorReferenceCount == 0; }
        set { if (!value) showCursorReferenceCount++; else if (showCursorReferenceCount > 0) showCursorReferenceCount--; } }
    
    public static AItem itemOver = null;
    public static AItem itemOverOld = null;

    static float effortTimer = 0.0f;

    public static InventoryItemData pinnedItem = null;

    public static SpriteRenderer dontTouchSpriteRenderer = null;

    public static Vector3 dontTouchPosition = Vector3.zero;

    public static bool effortCursor = false;

    public static bool autoPinned = false;

    public static void ResetCursorReferenceCount()
    {
        // Drops all outstanding hides at once, whichever callers still hold them.
        showCursorReferenceCount = 0;
    }

	void Awake ()
    {
        // Counts as one hide from the start, so a matching show is needed before showCursor reads
        // true.
        showCursor = false;

        Transform dontTouchTransform = InitManagers.cameraMain.transform.FindChild("DontTouch");

        if (dontTouchTransform != null)
        {
            dontTouchSpriteRenderer = dontTouchTransform.gameObject.GetComponent<SpriteRenderer>();
            dontTouchSpriteRenderer.enabled= false;
        }
        
        // The operating system cursor is hidden here; the effort cursor prefab is created once and
        // toggled by Update.
        Cursor.visible = false;

        effortCursorGameObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/EffortCursor"));
    }
   
	void Start () 
    {
        
	}

    public static void SetPinnedItem(InventoryItemData iid = null, bool _autoPinned = false)
    {
        pinnedItem = iid;
        autoPinned = _autoPinned;

        // Clearing the pin also unselects every inventory item.
        if (iid == null)
        {
            for (int i = 0; i < InventoryManager.inventoryItemsList.Count; i++)
            {
                InventoryManager.inventoryItemsList[i].inventoryItemGameObject.GetComponent<InventoryItem>().Unselect();
            }
        }
    }

    public static bool UseSelectedItem(AItem targetItem, AItem withItem)
    {
        if (withItem != null)
        {
            bool all = false;

            if (withItem.inventoryItemData.onUse != null)
            {
                // Each handler is called on its own because invoking the multicast delegate
                // directly would return only the last result. Any handler returning true counts as
                // success.
                foreach (InventoryItemData.DelegateOnUse d in withItem.inventoryItemData.onUse.GetInvocationList())
                {

                    if (d(targetItem))
                    {
                        all = true;
                    }
                }
            }


            if (all)
            {
                targetItem.OnHighlight();
            }

            if (!all)
            {
                if (!targetItem.cannotUseItemsOnThis)
                {
                    // Reached when no handler succeeded, including when onUse is null; targets
                    // flagged cannotUseItemsOnThis get no reaction.
                    Globals.bulbBoy.BetterNot(targetItem, "", "");
                }
            }

            SetPinnedItem(null);

            // Returns true whenever an item was offered, successful or not, and false only for a
            // null withItem.
            return true;
        }

        SetPinnedItem(null);

        return false;
    }

    void Update ()
    {
        if (GameSceneManager.actualSubScene == null)
        {
            return;
        }

       

        if (!GameSceneManager.actualSubScene.alwaysShowDonTouch)
        {
            // The listed level indices, the effort cursor, the menu, death or game over hide the
            // sprite. It is also hidden when no hides are outstanding and FadeInProgress is false.
            // Otherwise it is shown, for example while any hide is outstanding.
            if ((Application.loadedLevel <= 2 || Application.loadedLevel == 23)
             || !InventoryManager.inventoryShowing
             || effortCursor
             || MenuScene.isVisible
             || (Globals.bulbBoy.dead && !scene_3_01_Main.startInProgress)
             || Globals.bulbBoy.gameOverCoroutineInProgress
             || ((CursorManager.showCursorReferenceCount == 0) && !FadeManager.FadeInProgress()))
                            
            {
                dontTouchSpriteRenderer.enabled = false;
            }
            else
            {
                dontTouchSpriteRenderer.enabled = true;

            }
        }
        else
        {
            dontTouchSpriteRenderer.enabled = true;

        }



        if (InventoryManager.inventoryShowing)
        {
            Color c = Color.white;
            
            // The inventory button is hidden while the don't-touch sprite, an opening inventory or
            // the menu is showing; otherwise it is drawn opaque white.
            if (dontTouchSpriteRenderer.enabled || InventoryManager.inventoryShowing.GetProgress() > 0 || MenuScene.isVisible)
            {
                c.a = 0;
            }

            InventoryManager.inventoryShowing.inventoryButton.GetComponent<SpriteRenderer>().color = c;
        }

        


        if (effortCursor)
        {
            if (showCursor || GameSceneManager.actualSubScene.GetComponent<scene_5_05B_C_Tongue>() == null) //dirty fix para nao ficar o cursor por cima do after hands
            {
                effortCursorGameObject.SetActive(true);

                // For pad or touch input, the effort cursor is placed 6 units above the bulb boy
                // at z -9.5, or below the camera centre when there is no bulb boy.
                if (UserInterfaceManager.playerUsingPad || UserInterfaceManager.playerUsingTouch)
                {
                    if (Globals.bulbBoy)
                    {
                        effortCursorGameObject.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position + new Vector3(0, 6, 0), -9.5f);
                    }
                    else
                    {
                        effortCursorGameObject.transform.position = Camera.main.transform.position + new Vector3(0, -5.5f, 1);
                    }

                }

                float interval = 0.12f;

                effortTimer += Time.deltaTime;

                // Swaps the two push frames every 0.12 s. At 60 fps (about 0.0167 s a frame) the
                // timer passes 0.12 on the 8th frame, and resetting to 0 discards the remainder.
                if (effortTimer > interval)
                {
                    effortTimer = 0;

                    bool on = effortCursorGameObject.transform.FindChild("cursor_push1").gameObject.active;
                    effortCursorGameObject.transform.FindChild("cursor_push1").gameObject.SetActive(!on);
                    effortCursorGameObject.transform.FindChild("cursor_push2").gameObject.SetActive(on);

                    
                }
            }
            else
            {
                effortCursorGameObject.SetActive(false);
            }
        }
        else
        {
            effortCursorGameObject.SetActive(false);
        }

        if (itemOver != null)
        {
            // An automatic pin lasts only while the hovered item is the pinned item's
            // commonTargetItem, or, with nothing hovered, while the move target is.
            if (autoPinned)
            {
                if (pinnedItem != null)
                {
                    if (itemOver != pinnedItem.item.commonTargetItem)
                    {
                        autoPinned = false;
                        SetPinnedItem(null);
                    }
                }
            }
        }
        else
        {
            if (autoPinned)
            {
                if (Globals.bulbBoy.moveSystem.targetItem == null || Globals.bulbBoy.moveSystem.targetItem != pinnedItem.item.commonTargetItem)
                {
                    autoPinned = false;
                    SetPinnedItem(null);
                }
            }
        }
    }

	void LateUpdate () 
    {
     
	}
}
