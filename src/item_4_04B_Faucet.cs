/*
 * Handles the faucet stuck in the pipe. While the hero walks, each targeting moves it from InPipe
 * to CanBeTaken, with a loosening animation, and then to Taken, where it goes into the inventory
 * and the game saves. Other move types only get a scared look while it is in the pipe. Used on a
 * barrel, it hands itself to the close-up barrel's FaucetUse. The serialized onGround flag marks a
 * loosened faucet, and OnDeserialized replays its touch animation to restore CanBeTaken.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Faucet in the pipe. Walking in the spider body the hero loosens it, then takes it; other forms only play
/// a scared reaction.
/// </summary>
public class item_4_04B_Faucet : AItem, ICollectable
{
    public enum State
    {
        InPipe,
        CanBeTaken,
        Taken
    }

    [SerializeThis]
    bool onGround = false;

    /// <summary>
    /// Public flag that is true only while the loosening or taking sequence runs.
    /// </summary>
    public bool actionWithFaucetInProgress = false;

    item_4_04B_Ground ground;

    /// <summary>
    /// Two sphere colliders from the same child, in GetComponents order: index 0 is active while
    /// the faucet sits in the pipe, index 1 once it is loose.
    /// </summary>
    SphereCollider[] colliders;

    public void OnTargetCollect()
    {

        // Each use while walking moves the state forward one step: InPipe, then CanBeTaken, then Taken.
        if (Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Walk)
        {
            switch ((State)GetState())
            {
                case State.InPipe:
                    ChangeState(State.CanBeTaken);
                    break;
                case State.CanBeTaken:
                    ChangeState(State.Taken);
                    break;
            }
        }
        else
        {
            switch ((State)GetState())
            {
                case State.InPipe:
                    Globals.StartCoroutineWithCursorManagement(this, LookAfraidSequejncecoroutine());
                    break;
                case State.CanBeTaken:
                    break;
            }
        }
    }

    IEnumerator Taken_Enter()
    {
        // The state has already become Taken, but no take animation or save runs while the vomit
        // is killing the hero.
        if (scene.items["Vomit"].GetComponent<item_4_04B_Vomit>().isKillingBulbboy)
        {
            yield break;
        }

        actionWithFaucetInProgress = true;

        CursorManager.showCursor = false;

        // Events inside the hero's tap_take animation hide this item and then add it to the
        // inventory.
        Globals.bulbBoy.animations.AddEventCallback("tap_add", HideAndDisable);
        Globals.bulbBoy.animations.AddEventCallback("tap_add_inventory", AddToInventory);

        Globals.bulbBoy.animations.StartAnimation("tap_take", false, 0);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        yield return new WaitForEndOfFrame();

        CursorManager.showCursor = true;

        Globals.SaveGame("FaucetTaken");

        actionWithFaucetInProgress = false;
    }

    IEnumerator LookAfraidSequejncecoroutine()
    {
        Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("tap_use", false, 0);

        yield return new WaitForSeconds(Globals.bulbBoy.moveSystem.GetActiveAnimation().DurationToAnimationEnd(0));

        // Resets the pose only if the active form still shows tap_use or nothing, so an animation
        // started meanwhile is not cut off.
        if (Globals.bulbBoy.moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == null || Globals.bulbBoy.moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == "tap_use")
        {
            Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
        }
    }

    void InPipe_Enter()
    {
        colliders[0].enabled = true;
        colliders[1].enabled = false;

        animations.StartAnimation("idle", true, 0);
    }

    IEnumerator CanBeTaken_Enter()
    {
        // onGround is already true when RestoreCoroutine enters this state on load, so the
        // loosening animation is not replayed.
        if (onGround)
        {
            yield break;
        }

        if (scene.items["Vomit"].GetComponent<item_4_04B_Vomit>().isKillingBulbboy)
        {
            yield break;
        }

        actionWithFaucetInProgress = true;

        CursorManager.showCursor = false;
        // TapTouchEvent fires at the tap_touch mark, making the faucet react while the hero's
        // animation runs.
        Globals.bulbBoy.animations.AddEventCallback("tap_touch", TapTouchEvent);
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("tap_use", false, 0);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        Globals.bulbBoy.animations.StartAnimation("idle", true, 0);

        yield return new WaitForEndOfFrame();

        CursorManager.showCursor = true;

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint06_tap");

        onGround = true;

        actionWithFaucetInProgress = false;
    }

    void TapTouchEvent()
    {
        Globals.StartCoroutineWithCursorManagement(this, TapTouchSequenceCoroutine());
    }

    IEnumerator TapTouchSequenceCoroutine()
    {
        colliders[0].enabled = false;
        colliders[1].enabled = true;

        animations.StartAnimation("touch", false, 0);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
    }

    public bool OnUse(AItem targetItem)
    {
        // The main-scene barrel accepts the faucet only after it has landed; used on the hanging
        // barrel, this returns false.
        if (targetItem is item_4_04B_Barrel && (item_4_04B_Barrel.State)targetItem.GetComponent<item_4_04B_Barrel>().GetState() != item_4_04B_Barrel.State.BarrelOnTheGround)
        {
            return false;
        }

        if (targetItem is item_4_04B_A_Barrel || targetItem is item_4_04B_Barrel)
        {
            // Either barrel forwards to the close-up barrel, which first opens the close-up if the
            // hero is still in the main scene.
            GameSceneManager.GetSceneWithName("Subroom_A_Barrel").items["Barrel"].GetComponent<item_4_04B_A_Barrel>().FaucetUse(this);
            return true;
        }

        return false;
    }

    public override GameObject GetStandHelper()
    {
        // The same postponed walk as the barrel: from the glass, the hero is sent toward the
        // spider stand point first and null is returned.
        if (ground.postponeItem == null && ((item_4_04B_Ground.State)ground.GetState() == item_4_04B_Ground.State.OnTheGlass))
        {
            ground.PostponeWalkFromGlassToGroundItem(this, helpers["StandHelperSpider"].transform.position);
            return null;
        }

        // The spider body, walking or on the glass, uses the spider stand point; rolling uses its own.
        if (Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Walk ||
            Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Spider)
        {
            return helpers["StandHelperSpider"];
        }

        return helpers["StandHelperRoll"];

    }

    public override void AwakeItem()
    {
        Initialize<State>();

        // InPipe_Enter and the touch sequences index this array at 0 and 1, so the child needs at
        // least two sphere colliders.
        colliders = transform.FindChild("Collider").GetComponents<SphereCollider>();
    }

    public override void RegisterItem()
    {
        ground = scene.items["Ground"].GetComponent<item_4_04B_Ground>();
        onTarget += OnTargetCollect;

        inventoryItemData.onUse = OnUse;

        ChangeState(State.InPipe);
    }


    #region Restorations

    IEnumerator RestoreCoroutine()
    {
        SpeedUpAnimation();

        animations.StartAnimation("touch", false, 0);

        // The colliders are swapped at once here, where live play waits for the tap_touch event.
        colliders[0].enabled = false;
        colliders[1].enabled = true;

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

        SlowDownAnimation();

        ChangeState(State.CanBeTaken);
    }

    void OnDeserialized()
    {
        if (onGround)
        {
            StartCoroutine(RestoreCoroutine());
        }
    }

    #endregion
}
