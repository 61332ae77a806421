/*
 * Plays the intro animation of the head. It loops "cape_mix", and after 4 s plays "happy_time" on
 * index 1 together with the dandelion mesh. When that finishes it loops "happy_time_loop" on the
 * same index. StartIntroAnimation starts this sequence.
 */
using System.Collections;

using UnityEngine;

public class item_1_04FB_BulbboyHead : AItem
{
    private void OnLogic()
    {
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
    }
    
    private IEnumerator StartIntroCoroutine()
    {
      animations.SetStartPose();
      animations.StartAnimation("cape_mix", true);
    
      yield return new WaitForSeconds(4.0f);
    
      animations.StartAnimation("happy_time", false, 1);
      meshes["spine_1_04F_B_dandelion"].GetComponent<AnimationsFramework>().StartAnimation("happy_time");
      // Waits for the duration left on index 1, the same index the one-shot was started on.
      yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
    
      animations.StartAnimation("happy_time_loop", true, 1);
    }
    
    public void StartIntroAnimation()
    {
        Globals.StartCoroutineWithCursorManagement(this, StartIntroCoroutine());
    }
}
