/*
 * Runs the close-up barrel view: it plays the hero's close-up animations, takes a faucet and then
 * a watering can used on the barrel, and restores that progress on load. Its two states decide
 * which collider is clickable: the barrel capsule before the faucet is fitted, the faucet sphere
 * after. Using the faucet moves Barrel to BarrelWithFaucet. Using the can in that state fills it,
 * points it at the Skullberry NPC, disables both barrel items, sets filledCan and returns to the
 * main scene. bbAnimations is taken from the scene component in RegisterItem, so the sequences
 * need registration first.
 */
using UnityEngine;
using System.Collections;

public class item_4_04B_A_Barrel : AItem
{
    public enum State
    {
        Barrel,
        BarrelWithFaucet
    }

    [SerializeThis]
    public bool filledCan = false;

    SphereCollider faucetCollider;
    CapsuleCollider barrelCollider;

    Sprite iconWateringCanFullfilledSprite;

    AnimationsFramework bbAnimations;

    public override void AwakeItem()
    {
        Initialize<State>();

        // Both colliders sit on the same "Collider" child, and each state enter method turns
        // exactly one of them on.
        barrelCollider = transform.FindChild("Collider").GetComponent<CapsuleCollider>();
        faucetCollider = transform.FindChild("Collider").GetComponent<SphereCollider>();

        // Loaded once here and reused both when the can is filled and when a filled can is
        // restored on load.
        iconWateringCanFullfilledSprite = Resources.Load<Sprite>("InventoryIcons/4_04B_Skullberry/inventory_4_04B_watering_can_full");
    }

    public override void RegisterItem()
    {
        onClick += OnClick;
        // Reads the close-up hero animation that scene_4_04B_A_Barrel.AwakeScene finds.
        bbAnimations = scene.GetComponent<scene_4_04B_A_Barrel>().bulbBoyAnimations;

        ChangeState(State.Barrel);
    }

    public void OnClick()
    {
        Globals.StartCoroutineWithCursorManagement(this, TouchSequenceCoroutine());
    }

    IEnumerator TouchSequenceCoroutine()
    {
 
        bbAnimations.StartAnimation("barrel_touch", false, 0);

        yield return new WaitForSeconds(bbAnimations.DurationToAnimationEnd(0));

        bbAnimations.StartAnimation("idle", true, 0);
     }

    void Barrel_Enter()
    {
        barrelCollider.enabled = true;
        faucetCollider.enabled = false;
    }


    void BarrelWithFaucet_Enter()
    {
        barrelCollider.enabled = false;
        faucetCollider.enabled = true;
    }

    public void WateringCanUse(item_4_04B_WateringCan wateringCan)
    {
        Globals.StartCoroutineWithCursorManagement(this, WateringCanUseSequencecoroutine(wateringCan));
    }

    IEnumerator WateringCanUseSequencecoroutine(item_4_04B_WateringCan wateringCan)
    {
        // When used from the main scene, TargetOnTheGroundSequenceCoroutine plays the look
        // animation and then opens this subroom, and a fixed 2 second wait covers that transition
        // before the use animation starts.
        if (GameSceneManager.actualSubScene.name != "Subroom_A_Barrel")
        {
            StartCoroutine(GameSceneManager.mainScene.items["Barrel"].GetComponent<item_4_04B_Barrel>().TargetOnTheGroundSequenceCoroutine());
            yield return new WaitForSeconds(2f);
        }

        // The can leaves the inventory while the animation plays and is added back after it ends.
        wateringCan.RemoveFromInventory();

        switch ((State)GetState())
        {
            case State.Barrel:
                bbAnimations.SetStartPose();
                bbAnimations.StartAnimation("watering_can_use", false, 0);
                break;

            case State.BarrelWithFaucet:
                bbAnimations.SetStartPose();
                bbAnimations.StartAnimation("watering_can_fill", false, 0);

                wateringCan.inventoryItemData.iconSprite = iconWateringCanFullfilledSprite;
                wateringCan.commonTargetItem = GameSceneManager.mainScene.npcs["Skullberry"].GetComponent<AItem>();

                // Disabling both the close-up and the main-scene barrel items ends barrel
                // interaction once the can is full.
                Disable();
                GameSceneManager.mainScene.items["Barrel"].GetComponent<item_4_04B_Barrel>().Disable();
                filledCan = true;

                break;
        }

        yield return new WaitForSeconds(bbAnimations.DurationToAnimationEnd(0));

        wateringCan.AddToInventory();
        bbAnimations.StartAnimation("idle", true, 0);
        Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint08_fill_can");

        // Only a fill returns to the main scene and saves; in the Barrel state the hero stays in
        // the close-up.
        if ((State)GetState() == State.BarrelWithFaucet)
        {
            GameSceneManager.StartScene(GameSceneManager.mainScene);
            Globals.SaveGame("FillWateringCan");
        }
    }

    public override InventoryItemData AutoPinningItem()
    {
        // Keeps the last inventory item that targets this barrel but stops at the first faucet
        // found: [can, faucet] and [faucet, can] both return the faucet, [can] returns the can,
        // and no match returns null.
        InventoryItemData inventoryItemData = null;

        foreach (var item in InventoryManager.inventoryItemsList)
        {
            // find out all items with this as commonTargetItem
            if (item.item.commonTargetItem == this)
            {
                inventoryItemData = item;
            }

            // Faucet is item pinned
            if (inventoryItemData != null && inventoryItemData.item.GetComponent<item_4_04B_Faucet>() != null)
            {
                break;
            }
        }

        return inventoryItemData;
    }

    public void FaucetUse(item_4_04B_Faucet faucet)
    {
        Globals.StartCoroutineWithCursorManagement(this, FaucetUseSequencecoroutine(faucet));
    }

    IEnumerator FaucetUseSequencecoroutine(item_4_04B_Faucet faucet)
    {
        if (GameSceneManager.actualSubScene.name != "Subroom_A_Barrel")
        {
            StartCoroutine(GameSceneManager.mainScene.items["Barrel"].GetComponent<item_4_04B_Barrel>().TargetOnTheGroundSequenceCoroutine());
            yield return new WaitForSeconds(2f);
        }

        bbAnimations.SetStartPose();
        bbAnimations.StartAnimation("tap_attach", false, 0);

        yield return new WaitForSeconds(bbAnimations.DurationToAnimationEnd(0));

        bbAnimations.StartAnimation("idle_tap", true, 0);
        faucet.RemoveFromInventory();
        Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint07_tap_use");

        // Entering BarrelWithFaucet swaps the clickable collider from the barrel to the faucet.
        ChangeState(State.BarrelWithFaucet);
    }

    void OnDeserialized()
    {
        if ((State)GetState() == State.BarrelWithFaucet)
        {
            bbAnimations.SetStartPose();
            // A huge time scale makes the attach animation jump almost straight to its end pose;
            // after one frame the scale is set back to 0.5 for normal playback.
            StartCoroutine(JumpTapAttachToEndCoroutine());
        }

        if (filledCan)
        {
            // The filled state lives only in filledCan, so on load the can's inventory entry is
            // removed, given the full icon, added back and retargeted to Skullberry, as in the
            // fill sequence.
            item_4_04B_WateringCan wateringCan = GameSceneManager.GetSceneWithName("Subroom_Main").items["WateringCan"].GetComponent<item_4_04B_WateringCan>();

            InventoryManager.RemoveInventoryItem(wateringCan.inventoryItemData);

            wateringCan.inventoryItemData.iconSprite = iconWateringCanFullfilledSprite;
            wateringCan.AddToInventory();
            wateringCan.commonTargetItem = GameSceneManager.mainScene.npcs["Skullberry"].GetComponent<AItem>();
        }
    }

    IEnumerator JumpTapAttachToEndCoroutine()
    {
        bbAnimations.SetTimeScale(1000);
        bbAnimations.StartAnimation("tap_attach", false, 0);
        yield return null;
        bbAnimations.SetTimeScale(0.5f);
    }
}
