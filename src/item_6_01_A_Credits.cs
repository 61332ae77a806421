/*
 * Shows five credit pages in a fixed order, each as an animation held for pageTime seconds. The
 * sequence runs in a coroutine that the credits scene starts and stops. Both calls use the
 * coroutine's string name, which is what lets StopCredits halt a run that StartCredits began.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_6_01_A_Credits : AItem
{
    /// <summary>
    /// Seconds each page stays on screen; the whole run lasts five times this, 20 seconds at the
    /// default of 4.
    /// </summary>
    public float pageTime = 4.0f;

    private void OnTarget()
    {
    }

    public void StopCredits()
    {
        StopCoroutine("CreditsAnimationSequenceCoroutine");
    }

    public void StartCredits()
    {
        StartCoroutine("CreditsAnimationSequenceCoroutine");
    }

    private IEnumerator CreditsAnimationSequenceCoroutine()
    {
        // The pose is reset before each page's animation starts, so each page starts from the same
        // start pose.
        animations.SetStartPose();
        animations.StartAnimation("01_alex", true);
        yield return new WaitForSeconds(pageTime);
        animations.SetStartPose();
        animations.StartAnimation("02_jordan", true);
        yield return new WaitForSeconds(pageTime);
        animations.SetStartPose();
        animations.StartAnimation("03_casey", true);
        yield return new WaitForSeconds(pageTime);
        animations.SetStartPose();
        animations.StartAnimation("04_morgan", true);
        yield return new WaitForSeconds(pageTime);
        animations.SetStartPose();
        animations.StartAnimation("05_thanks", true);
        yield return new WaitForSeconds(pageTime);
    }

	#region Standard methods

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
    }

	#endregion Standard methods
}
