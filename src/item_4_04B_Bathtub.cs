/*
 * Bathtub prop that loops its idle from registration; Hitted plays the hit animation once, returns
 * to idle and clears the bathtub vomit dream hint.
 */
using UnityEngine;
using System.Collections;

public class item_4_04B_Bathtub : AItem
{
    public override void AwakeItem()
    {
    }

	public void Hitted()
	{
        StartCoroutine(HittedSequenceCoroutine());
	}

    IEnumerator HittedSequenceCoroutine()
    {
        animations.StartAnimation("hit", false, 0);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

        animations.StartAnimation("idle", true, 0);

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint04_bathtub_vomit");
    }

    public override void RegisterItem()
    {
        animations.StartAnimation("idle", true, 0);
    }
}
