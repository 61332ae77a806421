/*
 * A centipede item that is picked up through events on the bulbboy skeleton. Clicking it plays
 * that skeleton's "reach" animation. The skeleton's "centipede_on_animation" event hides and
 * disables this item, and its "centipede_take" event adds the item to the inventory. Used from the
 * inventory on the spider, it starts the spider's own throw sequence.
 */
using UnityEngine;
using System.Collections;

public class item_1_01B_Scolopendra : AItem,
                                    ICollectable
{
    GameObject bulbBoy;


    public item_1_01B_Scolopendra()
    {

    }


    public void OnTargetCollect()
    {
        Globals.StartCoroutineWithCursorManagement(this, this.TryCollectSequenceCoroutine());
    }

    private IEnumerator TryCollectSequenceCoroutine()
    {
        bulbBoy.GetComponent<AnimationsFramework>().StartAnimation("reach");
        // The coroutine lasts as long as the reach animation has left to play.
        yield return new WaitForSeconds(bulbBoy.GetComponent<AnimationsFramework>().DurationToAnimationEnd());

        yield return null;
    }


    public void Collect()
    {
        this.AddToInventory();
    }

    public override void AwakeItem()
    {
        // AwakeItem has to run before RegisterItem, because RegisterItem dereferences this object.
        this.bulbBoy = GameObject.Find("spine_1_01_B_bulbboy");
    }


    public bool OnUse(AItem targetItem)
    {
        if(targetItem is npc_1_01_Spider)
        {
            Globals.StartCoroutineWithCursorManagement(this, targetItem.GetComponent<npc_1_01_Spider>().ThrowBugScolopendraSequenceCoroutine());
            // Returning true reports that the use was handled. Any other target returns false.
            return true;
        }
        return false;
    }


    public override void RegisterItem()
    {
        bulbBoy.GetComponent<AnimationsFramework>().AddEventCallback("centipede_on_animation", HideAndDisable);
        bulbBoy.GetComponent<AnimationsFramework>().AddEventCallback("centipede_take", Collect);

        this.onClick += new DelegateOnClick(OnTargetCollect);
        inventoryItemData.onUse = OnUse;
    }
}
