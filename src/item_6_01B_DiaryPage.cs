/*
 * Plays a short corner twitch animation when the cursor moves onto the diary page, then returns to
 * the idle loop. Clicking asks the drawer scene to flip to the opposite page. OnOver and OnLogic
 * share itemOverOld, so the twitch fires once for each new hover and not on every frame the cursor
 * stays on the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_6_01B_DiaryPage : AItem
{
    private bool overInProgress = false;
    private AItem itemOverOld = null;

    private void OnClick()
    {
        scene.GetComponent<scene_6_01_B_Drawer>().ChangePageToOpposite();
    }

    private IEnumerator OverSequenceCoroutine()
    {
        overInProgress = true;
        // The hovered item is recorded when the twitch starts, so OnOver won't start it again
        // while the cursor stays on the same item.
        itemOverOld = CursorManager.itemOver;

        animations.StartAnimation("corner_left_twitch", false);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd());

        animations.StartAnimation("corner_left_idle", true);

        overInProgress = false;
    }

    private void OnOver()
    {
        // Two guards: no twitch may already be running, and the hovered item must differ from the
        // one recorded at the last twitch.
        if (overInProgress == false && itemOverOld != CursorManager.itemOver)
        {
            StartCoroutine(OverSequenceCoroutine());
        }
    }

    private void OnLogic()
    {
        // Clearing the record once the cursor leaves lets the next hover start the twitch again.
        if (itemOverOld != CursorManager.itemOver)
        {
            itemOverOld = null;
        }
    }

    private void OnSceneStart()
    {
        animations.StartAnimation("corner_left_idle", true);
    }

	#region Standard methods

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onClick += OnClick;
        onOver += OnOver;
        onLogic += OnLogic;
        onSceneStart += OnSceneStart;
    }

	#endregion Standard methods
}
