/*
 * A broom item that is picked up through the player's animation and then used from the inventory.
 * Targeting it plays "broom_take". The skeleton's events hide the world broom and add it to the
 * inventory, and the game is saved once the animation ends. Used on the spider, the broom only
 * plays "broom_use" and a refusal. Used on the centipede or the bed, it switches to the under-bed
 * view if needed, removes itself, and disables the centipede's collider partway through the sweep.
 * It then returns to the main room, disables the bed and saves.
 */
using UnityEngine;
using System.Collections;

public class item_1_01_Broom: AItem,
                ICollectable
{
    /// <summary>
    /// This is the under-bed skeleton, found by name in AwakeItem. The centipede sequence animates
    /// this object instead of Globals.bulbBoy.
    /// </summary>
    GameObject bulbBoy;
    GameObject stickMesh;
    GameObject rollingTargetHelper;


    public item_1_01_Broom()
    {

    }


    public void OnTargetCollect()
    {
        Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
    }

    private IEnumerator CollectSequenceCoroutine()
    {
        
        Globals.bulbBoy.animations.StartAnimation("broom_take");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint02_take_broom");
        Globals.SaveGame("CollectBroom");
        yield return null;
    }

    private IEnumerator UseOnSpiderSequenceCoroutine()
    {

        Globals.bulbBoy.animations.StartAnimation("broom_use");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

        Globals.bulbBoy.animations.SetStartPose();

        Globals.bulbBoy.BetterNot();
    }

    private IEnumerator HissSequenceCoroutine()
    {
        // The spider is looked up by the key "Spider". This runs when the broom animation raises
        // "spider_hiss".
        npc_1_01_Spider spider = scene.npcs["Spider"].GetComponent<npc_1_01_Spider>();
        spider.animations.StartAnimation("hiss_big");
        yield return new WaitForSeconds(spider.animations.DurationToAnimationEnd());
    }
    private void HissEvent()
    {
        StartCoroutine(HissSequenceCoroutine());
    }


    private IEnumerator UseOnScolopendraSequenceCoroutine()
    {
        Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint04_use_broom");

        // When the broom is used from another subscene, the under-bed exit sequence runs first,
        // and a fixed 2.5 second wait covers that transition.
        if(GameSceneManager.actualSubScene.name != "Subroom_UnderBed")
        {
            StartCoroutine(scene.items["UnderBed"].GetComponent<item_1_01_UnderBed>().ExitSequenceCoroutine());
            yield return new WaitForSeconds(2.5f);
        }


        RemoveFromInventory();
        bulbBoy.GetComponent<AnimationsFramework>().StartAnimation("broom_use");
        // The full animation length is read here so the second wait is totalTime minus 1.5. For
        // example, a 4 s animation leaves 2.5 s after the collider step.
        float totalTime = bulbBoy.GetComponent<AnimationsFramework>().DurationToAnimationEnd();
        float tillShadowDisableTime = 1.5f;
        yield return new WaitForSeconds(tillShadowDisableTime);
        GameSceneManager.actualSubScene.items["Scolopendra"].GetComponent<item_1_01B_Scolopendra>().transform.FindChild("Collider2DVLS").GetComponent<PolygonCollider2D>().enabled = false;
        yield return new WaitForSeconds(totalTime - tillShadowDisableTime);
        
        yield return new WaitForSeconds(1.25f);
        
        SubGameScene mainScene = GameSceneManager.GetSceneWithName("Subroom_Main");
        GameSceneManager.StartScene(mainScene, "bed_look_reverse");
        // Back in the main room, the bed item is disabled. The 0.5 s pause comes before the save.
        mainScene.items["UnderBed"].GetComponent<item_1_01_UnderBed>().Disable();
        yield return new WaitForSeconds(0.5f);
        Globals.SaveGame("CollectScolopendra");
        yield return null;
    }


    public bool OnUse(AItem targetItem)
    {
        // Targeting either the centipede or the bed runs the same sequence.
        if(targetItem is item_1_01B_Scolopendra || targetItem is item_1_01_UnderBed)
        {
            Globals.StartCoroutineWithCursorManagement(this, UseOnScolopendraSequenceCoroutine());
            return true;
        }
        else if(targetItem is npc_1_01_Spider)
        {
            Globals.StartCoroutineWithCursorManagement(this, UseOnSpiderSequenceCoroutine());
            return true;
        }
        return false;
    }


    public override void AwakeItem()
    {
        this.bulbBoy = GameObject.Find("spine_1_01_B_bulbboy");
    }

    public override void RegisterItem()
    {
        Globals.bulbBoy.animations.AddEventCallback("spider_hiss", HissEvent);
        Globals.bulbBoy.animations.AddEventCallback("hide_broom", HideAndDisable);
        Globals.bulbBoy.animations.AddEventCallback("add_inventory_broom", AddToInventory);

        // Pickup is bound to onTarget, not onClick.
        onTarget += new  DelegateOnTarget(OnTargetCollect);
        inventoryItemData.onUse = OnUse;
    }
}
