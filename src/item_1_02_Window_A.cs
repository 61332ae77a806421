/*
 * Window that the bulb-boy looks through: targeting plays "window_look" and then opens the scene
 * "Subroom_A_Window". From scene start, an endless coroutine plays a "leaves" animation on track 1
 * after random pauses.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class item_1_02_Window_A : AItem
{
    void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("window_look", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        GameSceneManager.StartSceneWithName("Subroom_A_Window", string.Empty);
    }

    void OnSceneStart()
    {
        StartCoroutine(LeavesCoroutine());
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onTarget += OnTarget;
        onSceneStart += OnSceneStart;
    }

    /// <summary>
    /// Each pass waits 14 to 16 s, then plays "leaves" and waits for it to end. With a 15.2 s pause
    /// and a 2 s animation, one cycle takes 17.2 s.
    /// </summary>
    public IEnumerator LeavesCoroutine()
    {
        while(true)
        {
            float randomTime = UnityEngine.Random.Range(14.0f, 16.0f);
            yield return new WaitForSeconds(randomTime);
            animations.StartAnimation("leaves", false, 1, true);
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
        }
    }
}
