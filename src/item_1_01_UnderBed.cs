/*
 * Targeting the bed plays the bed-look animation and switches to the under-bed subscene 0.3
 * seconds before that animation ends, then forgets the bed hint. ExitSequenceCoroutine is public,
 * and the broom runs it to reach the under-bed view.
 */
using UnityEngine;
using System.Collections;

public class item_1_01_UnderBed : AItem,
                                IExitable
{
    public item_1_01_UnderBed()
    {

    }

    public void OnExit()
    {
        Globals.StartCoroutineWithCursorManagement(this, this.ExitSequenceCoroutine());
    }

    public IEnumerator ExitSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("bed_look");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() - 0.3f);
        GameSceneManager.StartSceneWithName("Subroom_UnderBed");
        Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint03_look_bed");
        yield return null;
    }


    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onTarget += new DelegateOnTarget(OnExit);
    }
}
