/*
 * Animates the background during the intro: a looping base animation with one-shot weed or head
 * overlays on track 1, spaced by random pauses. The intro scene starts StartIntroCoroutine, and it
 * loops until its component stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class item_4_00C_Background : AItem {

    int weedCounter;
    public float minTimeRandomValue = 0.5f;
    public float maxTimeRandomValue = 1.5f;

    void OnLogic()
    {
        
    }

    public override void AwakeItem()
    {
        
    }
    
    public override void RegisterItem()
    {
        
    }

    public IEnumerator StartIntroCoroutine()
    {
        weedCounter = 0;
        
        animations.SetStartPose();
        animations.StartAnimation("loop", true);
        
        yield return null;
        
        while(true)
        {
            // weedCounter is reset only when the coroutine starts, so head_mix plays on the third
            // pass alone and every other pass picks a weed clip.
            ++weedCounter;

            if (weedCounter == 3)
            {
                animations.StartAnimation("head_mix", false, 1);
            }
            else 
            {
                // Random.Range with ints excludes the upper bound, so r is 0 or 1, which gives
                // weed_mix and weed2_mix an even chance.
                int r = Random.Range(0, 2);
                if (r >= 0 && r < 1)
                {
                    animations.StartAnimation("weed_mix", false, 1);
                }
                else
                {
                    animations.StartAnimation("weed2_mix", false, 1);
                }
            }

            // The next overlay starts once the current track-1 clip ends, plus a random 0.5–1.5 s
            // by default; for example, a 2 s clip and a 0.8 s draw give a 2.8 s wait.
            float waitTime = animations.DurationToAnimationEnd(1) + Random.RandomRange(minTimeRandomValue, maxTimeRandomValue);

            yield return new WaitForSeconds(waitTime);
        }
    }
}
