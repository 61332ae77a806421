/*
 * Moves the watering can through three states: hanging on a pot, empty on the ground after
 * Mothdog's flight, and full after use on the faucet. Targeting it while it hangs only plays a
 * failed reach; in the other states it is picked up. From the inventory, using it on the faucet
 * fills it and points commonTargetItem at the strawberry, and using it on the strawberry plays an
 * empty or a full watering. Animation events from Globals.bulbBoy move the can between scene,
 * inventory and the display spot for the full can. Its own hit_bulbboy event plays the BulbBoy
 * npc's hurt reaction and then saves.
 */
using UnityEngine;
using System.Collections;

public class item_4_03F_WateringCan : AItem, ICollectable {

    public enum State {
        OnHangingPot,
        Empty,
        Full
    }

    /// <summary>
    /// Two sphere colliders on the child named Collider. Index 0 is the active one while the can
    /// hangs and index 1 after it lands, so the child must carry at least two.
    /// </summary>
    SphereCollider[] colliders;

    Sprite iconFullOfWaterSprite;

    /// <summary>
    /// Found by name in AwakeItem. It is inactive from registration, active once the can lands, and
    /// inactive again after it is picked up.
    /// </summary>
    GameObject wateringCanOnGroundObstacle;

    /// <summary>
    /// Set by OnDeserialized while the fall is replayed. The next hit_bulbboy event then skips the
    /// hurt animation and the save, and clears the flag.
    /// </summary>
    bool isDeserializing;

    public void OnTargetCollect() {
        // Empty and Full both lead to pickup; only OnHangingPot leads to the reach attempt.
        if ((State)GetState() != State.OnHangingPot) {
            Globals.StartCoroutineWithCursorManagement(this, OnTargetCollectSequenceCoroutine());
        }
        else {
            Globals.StartCoroutineWithCursorManagement(this, OnTryReachCollectSequenceCoroutine());
        }
    }

    IEnumerator OnTryReachCollectSequenceCoroutine() {
        yield return new WaitForSeconds(0.1f);

        Globals.bulbBoy.StopMove(true);
        Globals.bulbBoy.animations.StartAnimation("reach_watering_can", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
    }

    IEnumerator OnTargetCollectSequenceCoroutine() {
      
        Disable();
        Globals.bulbBoy.animations.StartAnimation("watering_can_take", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        wateringCanOnGroundObstacle.SetActive(false);

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_03F_hint03_pickup_watering_can");
    }

    IEnumerator UseOnFaucetSequenceCoroutine() {
        Globals.bulbBoy.animations.StartAnimation("watering_can_use_faucet", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

        // The state turns Full only after the fill animation has finished.
        ChangeState(State.Full);

        scene.items["Faucet"].GetComponent<item_4_03F_Faucet>().Disable();

        commonTargetItem = scene.items["Strawberry"].GetComponent<item_4_03F_Strawberry>();

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_03F_hint04_pickup_fill_can");
    }

    /// <summary>
    /// Mothdog.FlySequenceCoroutine passes its flyTime of 9.0, so this waits 9.0 - 0.15 = 8.85 s
    /// before the can starts to fall.
    /// </summary>
    public IEnumerator FallSequenceCoroutine(float flyTime) {
        yield return new WaitForSeconds(flyTime - 0.15f);
        // Turning off the BoneFollower lets the can leave the pot bone, so the fall and the later
        // position change are not pulled back to it.
        GetComponent<BoneFollower>().enabled = false;
        animations.StartAnimation("fall", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());

        ChangeState(State.Empty);
        // Swaps the hanging collider for the ground collider.
        colliders[0].enabled = false;
        colliders[1].enabled = true;
        wateringCanOnGroundObstacle.SetActive(true);
        // Keeps x and y where the fall left the can and sets only its depth to -5.25.
        transform.position = Globals.Vector3WithZ(transform.position, -5.25f);

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_03F_hint02_spit_bug");
    }

    IEnumerator UseOnStrasberrySequenceCoroutine() {
        // Every state except Empty takes the full branch, and only that branch hides the cursor.
        if ((State)GetState() == State.Empty) {
            Globals.bulbBoy.animations.StartAnimation("watering_can_use_empty", false, 0, true);
        }
        else {
            CursorManager.showCursor = false;
            Globals.bulbBoy.animations.StartAnimation("watering_can_use_full", false, 0, true);
        }
        
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
    }

    void HitBulbBoyEvent() {
        StartCoroutine(HitBulbBoySequenceCoroutine());
    }

    IEnumerator HitBulbBoySequenceCoroutine() {
        // A real hit plays the npc's play_hurt and saves under WaterCanFall once it ends. A hit
        // replayed during loading only consumes the flag.
        if (!isDeserializing) {
            npc_4_03F_BulbBoy bulbBoy = scene.npcs["BulbBoy"].GetComponent<npc_4_03F_BulbBoy>();
            bulbBoy.animations.StartAnimation("play_hurt", false, 0, true);

            yield return new WaitForSeconds(bulbBoy.animations.DurationToAnimationEnd());
            Globals.SaveGame("WaterCanFall");
        }
        else {
            isDeserializing = false;
        }
    }

    public override GameObject GetStandHelper() {
        // Full uses the ground helper as well, because only OnHangingPot picks the hanging one.
        if ((State)GetState() == State.OnHangingPot) return helpers["StandHelperHanging"];
        else return helpers["StandHelperOnGround"];
    }

    /// <summary>
    /// Returns true when the target is the faucet or the strawberry and a sequence has started, and
    /// false for any other item.
    /// </summary>
    public bool OnUse(AItem targetItem) {

        if (targetItem is item_4_03F_Faucet) {
            Globals.StartCoroutineWithCursorManagement(this, UseOnFaucetSequenceCoroutine());
            return true;
        }

        if (targetItem is item_4_03F_Strawberry) {
            Globals.StartCoroutineWithCursorManagement(this, UseOnStrasberrySequenceCoroutine());
            return true;
        }

        return false;
    }

    void HideWithSetStartPose() {
        Hide();
        animations.SetStartPose();
    }

    void AddFullWaterCanEvent() {
        // The icon is swapped before AddToInventory, so the slot shows the full can.
        inventoryItemData.iconSprite = iconFullOfWaterSprite;
        AddToInventory();
    }

    void ShowFullWaterCanEvent() {
        RemoveFromInventory();
        // Copies position, scale and local rotation from the scene helper, then shows the can
        // there and disables it.
        Transform helper = scene.globalHelpers["ShowFullWaterCanHelper"].transform;
        transform.position = helper.transform.position;
        transform.localScale = helper.transform.localScale;
        transform.localRotation = helper.transform.localRotation;
        
        Show();
        Disable();
    }

    public override void AwakeItem() {
        // Sets up the State-based state before anything reads GetState.
        Initialize<State>();
        colliders = transform.FindChild("Collider").GetComponents<SphereCollider>();
        // Only the hanging collider starts active.
        colliders[1].enabled = false;
        wateringCanOnGroundObstacle = GameObject.Find("WateringCanOnGroundObstacle");
        iconFullOfWaterSprite = Resources.Load<Sprite>("InventoryIcons/4_03F_WateringStrawberries/inventory_4_03F_watering_can_full");
    }

    /// <summary>
    /// Registration always starts the can hanging with the obstacle off. OnDeserialized then
    /// replays the fall when a loaded state is Empty.
    /// </summary>
    public override void RegisterItem() {
        animations.AddEventCallback("hit_bulbboy", new AnimationsFramework.DelegateOnEvent(HitBulbBoyEvent));
        Globals.bulbBoy.animations.AddEventCallback("watering_can_remove", new AnimationsFramework.DelegateOnEvent(HideWithSetStartPose));
        Globals.bulbBoy.animations.AddEventCallback("watering_can_add_inventory", new AnimationsFramework.DelegateOnEvent(AddToInventory));
        Globals.bulbBoy.animations.AddEventCallback("watering_can_remove_from_inventory", new AnimationsFramework.DelegateOnEvent(RemoveFromInventory));
        Globals.bulbBoy.animations.AddEventCallback("watering_can_full_add_inventory", new AnimationsFramework.DelegateOnEvent(AddFullWaterCanEvent));
        Globals.bulbBoy.animations.AddEventCallback("watrering_can_add", new AnimationsFramework.DelegateOnEvent(ShowFullWaterCanEvent));
        wateringCanOnGroundObstacle.SetActive(false);
        ChangeState(State.OnHangingPot);
        onTarget += new DelegateOnTarget(OnTargetCollect);
        inventoryItemData.onUse += new InventoryItemData.DelegateOnUse(OnUse);
    }

    /// <summary>
    /// Replays fall between SpeedUpAnimation and SlowDownAnimation for a loaded Empty can.
    /// isDeserializing is set before the fall starts, so its hit_bulbboy event skips the hurt
    /// animation and the save.
    /// </summary>
    void OnDeserialized() {
        if ((State)GetState() == State.Empty) {
            SpeedUpAnimation();
            isDeserializing = true;
            animations.StartAnimation("fall", false, 0, true);
            SlowDownAnimation();
        }
    }
}
