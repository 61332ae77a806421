/*
 * Door the bulb-boy refuses to use. Targeting stops his movement, plays the reach and "better_not"
 * animations and disables the item, so it only runs once. The bulb-boy's "door_outside_open" event
 * separately plays the door's open animation and returns it to idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_OutsideDoor : AItem
{
    void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine()
    {
        CursorManager.showCursor = false;
        Globals.bulbBoy.StopMove(true);
        Globals.bulbBoy.animations.StartAnimation("door_outside_reach", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.StartAnimation("better_not", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
        Disable();
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
    }

    /// <summary>
    /// Started with plain StartCoroutine, so the door animation runs apart from the cursor-managed
    /// targeting sequence.
    /// </summary>
    void DoorOutsideOpenEvent()
    {
        StartCoroutine(DoorOutsideOpenSequenceCoroutine());
    }

    IEnumerator DoorOutsideOpenSequenceCoroutine()
    {
        // Resetting the pose first makes "open" start from the rest position.
        animations.SetStartPose();
        animations.StartAnimation("open", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("idle", true, 0, true);
    }

    void OnSceneStart()
    {
        animations.StartAnimation("idle", true, 0, true);
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        Globals.bulbBoy.animations.AddEventCallback("door_outside_open", DoorOutsideOpenEvent);
        onTarget += OnTarget;
        onSceneStart += OnSceneStart;
    }
}
