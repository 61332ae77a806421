/*
 * Clicking plays the unplug animation and hides the credits item at the same time. Once the
 * animation ends it switches to the Subroom_C_Love scene. The sequence is started through
 * Globals.StartCoroutineWithCursorManagement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class item_6_01_A_TurnTVOff : AItem
{
    private void OnClick()
    {
        Globals.StartCoroutineWithCursorManagement(this, GotToLoveSequenceCoroutine());
    }

    private IEnumerator GotToLoveSequenceCoroutine()
    {
        animations.StartAnimation("pull_out_plug", false);
        scene.items["Credits"].GetComponent<item_6_01_A_Credits>().Hide();

        // Waiting the time left in the animation means the scene change comes only after the
        // unplug animation ends.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());

        GameSceneManager.StartSceneWithName("Subroom_C_Love", String.Empty);

        yield return null;
    }

	#region Standard methods

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onClick += OnClick;
    }
	#endregion Standard methods
}
