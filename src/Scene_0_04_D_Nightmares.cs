/*
 * Plays the nightmare ending. On the first fade-in it waits half a second and starts the fade. It
 * then loops the bulb boy's snore for about three cycles, plays the wake-up animation, and exits
 * to level 1_01_BulbRoom2. Finishing a fade-out is delayed by a second, after which the
 * intro_sounds sound is stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scene_0_04_D_Nightmares : SubGameScene
{
    AnimationsFramework animations;
    bool once = false;

    public override void AwakeScene()
    {
        animations = GameObject.Find("spine_0_04_D_bulbboy").GetComponent<AnimationsFramework>();
    }

    private void Start()
    {
    }

    private IEnumerator PlayIntroSequenceCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        // The base fade-in is called here instead of in the override, so the fade begins only
        // after the 0.5 s wait.
        base.BeginToFadeIn();

        animations.StartAnimation("snore_loop", true);
        // Waiting three times the remaining loop length lets the snore repeat about three times.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd() * 3.0f);

        // The pose is reset before wake_up, so it starts from the rest pose rather than mid-snore.
        animations.SetStartPose();
        animations.StartAnimation("wake_up", false);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        yield return new WaitForSeconds(0.3f);

        if(!once)
            GameSceneManager.StartExitToLevel("1_01_BulbRoom2");
    }

    public override void Logic()
    {

    }

    public override void BeginToFadeIn()
    {
        if(firstTime)
            StartCoroutine(PlayIntroSequenceCoroutine());
    }

    protected override void FadeOutCompleted(SubGameScene nextScene)
    {
        StartCoroutine(FadeOutCompletedSequenceCoroutine(nextScene));
    }

    private IEnumerator FadeOutCompletedSequenceCoroutine(SubGameScene nextScene)
    {
        yield return new WaitForSeconds(1.0f);
        base.FadeOutCompleted(nextScene);

        Globals.soundSystem.StopManual("intro_sounds", null);
    }
}
