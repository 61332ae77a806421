/*
 * Door that is opened by targeting it. The bulb-boy reaches, the door plays "bb_open" and the item
 * disables itself. After one second the bulb-boy walks to WalkThroughDoorHelper while his light
 * fades out. Three seconds later the level "1_03_Dayroom2" starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_LeftDoor_A : AItem
{
    [SerializeThis]
    public bool closed;

    void OnLogic() { }

    void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, OpenCoroutine());
    }

    void OnSceneStart()
    {
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onTarget += OnTarget;
        onSceneStart += OnSceneStart;
        animations.StartAnimation("idle", true, 0, true);
    }

    /// <summary>
    /// Runs under cursor management, and the walk-through is awaited inside it, so cursor handling
    /// spans the whole exit.
    /// </summary>
    public IEnumerator OpenCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("drawer_reach", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        animations.StartAnimation("bb_open", false, 0, true);
        Globals.bulbBoy.animations.StartAnimation("drawer_reach_reverse", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        // Disabled here so the door can't be targeted again during the exit.
        Globals.bulbBoy.animations.SetStartPose();
        Disable();
        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(GoThroughDoorSequenceCoroutine());
    }

    /// <summary>
    /// Waits one frame before starting the move. The 3 s pause covers the walk and the light fade
    /// before the level change.
    /// </summary>
    public IEnumerator GoThroughDoorSequenceCoroutine()
    {
        yield return null;
        Globals.bulbBoy.moveSystem.StartMove(scene.globalHelpers["WalkThroughDoorHelper"].transform.position, null, true, true, null);
        Globals.bulbBoy.lightManager.StartFadeOut(0.8f, iTween.EaseType.linear, 0.8f);
        yield return new WaitForSeconds(3.0f);
        GameSceneManager.StartExitToLevel("1_03_Dayroom2");
        yield return null;
    }

    void OnDeserialized()
    {
    }
}
