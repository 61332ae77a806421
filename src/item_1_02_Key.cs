/*
 * Key that the bulb-boy picks up and can then use on the knight, the locker or the locker's right
 * door. Targeting plays the take animation. The "key_add_inventory" bulb-boy event adds the key to
 * the inventory, sets keyTaken and saves the game; "key_remove" hides and disables it. OnUse,
 * hooked into the inventory data, routes each use by the type of the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_Key : AItem, ICollectable
{
    /// <summary>
    /// Saved; stops a second inventory add and ends the wait in TargetCollectSequenceCoroutine.
    /// </summary>
    [SerializeThis]
    bool keyTaken;
    
    public void OnTargetCollect()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetCollectSequenceCoroutine());
    }

    /// <summary>
    /// Polls each frame until keyTaken, so the cursor-managed sequence lasts until the key is
    /// actually in the inventory.
    /// </summary>
    IEnumerator TargetCollectSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("key_take", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
        do
        {
            yield return null;
        }
        while(!keyTaken);
    }

    /// <summary>
    /// For the knight it passes on the result of UseOnMe. Both the right door and the locker set
    /// the RightDoor in scene "Subroom_B_Locker" to UseKey. Any other target returns false.
    /// </summary>
    public bool OnUse(AItem targetItem)
    {
        if(targetItem is item_1_02_HeadlessKnight)
        {
            if(targetItem.GetComponent<item_1_02_HeadlessKnight>().UseOnMe(this))
            {
                return true;
            }
            return false;
        }
        else if(targetItem is item_1_02_B_RightDoor)
        {
            GameSceneManager.GetSceneWithName("Subroom_B_Locker").GetComponent<scene_1_02_B_Locker>().items["RightDoor"].GetComponent<item_1_02_B_RightDoor>().ChangeState(item_1_02_B_RightDoor.State.UseKey);
            return true;
        }
        else if(targetItem is item_1_02_Locker)
        {
            GameSceneManager.GetSceneWithName("Subroom_B_Locker").GetComponent<scene_1_02_B_Locker>().items["RightDoor"].GetComponent<item_1_02_B_RightDoor>().ChangeState(item_1_02_B_RightDoor.State.UseKey);
            return true;
        }
        return false;
    }

    void KeyRemoveEvent()
    {
        HideAndDisable();
    }

    public override void AwakeItem()
    {
    }

    /// <summary>
    /// Guarded by keyTaken, so a repeated event adds and saves only once.
    /// </summary>
    public void AddKeyToInventory()
    {
        if(!keyTaken)
        {
            AddToInventory();
            Disable();
            keyTaken = true;
            Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint02_take_key");
            Globals.SaveGame("TakeKey");
        }
    }

    public override void RegisterItem()
    {
        // State entry coroutines run one after another rather than overlapping.
        stateMachine.waitForPreviousEnterCoroutineToEnd = true;
        Globals.bulbBoy.animations.AddEventCallback("key_add_inventory", AddKeyToInventory);
        Globals.bulbBoy.animations.AddEventCallback("key_remove", KeyRemoveEvent);
        animations.StartAnimation("key_loop", true, 0, true);
        onTarget += OnTargetCollect;

        inventoryItemData.onUse = OnUse;
    }

    void OnDeserialized()
    {
    }
}
