/*
 * Two-state item backed by a navigation obstacle found by name in AwakeItem. Hidden hides the item
 * and disables the obstacle. Spawned shows the item, plays "death" and then "death_loop", and
 * enables the obstacle only after the death animation. Targeting just plays the bulb-boy's "yuck"
 * reaction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_Metacarpus : AItem
{
    public enum State
    {
        Hidden,
        Spawned
    }

    PolyNavObstacle obstacle;

    void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequencecoroutine());
    }

    IEnumerator TargetSequencecoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("yuck", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
    }

    void Hidden_Enter()
    {
        HideAndDisable();
        obstacle.enabled = false;
    }

    /// <summary>
    /// The obstacle is switched on only after the death animation, so pathing is blocked only once
    /// it has settled.
    /// </summary>
    IEnumerator Spawned_Enter()
    {
        ShowAndEnable();
        animations.StartAnimation("death", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("death_loop", true, 0, true);
        obstacle.enabled = true;
    }

    public override void AwakeItem()
    {
        Initialize<State>();
        // Looked up here so it exists before RegisterItem's ChangeState(Hidden) uses it.
        obstacle = GameObject.Find("Metacarpus_Obstacle").GetComponent<PolyNavObstacle>();
    }

    public override void RegisterItem()
    {
        onTarget += OnTarget;
        ChangeState(State.Hidden);
    }
}
