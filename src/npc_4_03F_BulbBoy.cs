/*
 * Drives the BulbBoy npc: a background loop of play animations, a pat reaction and a laugh.
 * Targeting it makes Globals.bulbBoy play pat_bulbboy; that character's bulbboy_pat_start event
 * then makes this npc play play_pat_grandpa. This npc's grandpa_laugh event stops Globals.bulbBoy,
 * sets its direction to -1 and plays laugh_bulbboy.
 */
using System.Collections;
using UnityEngine;

public class npc_4_03F_BulbBoy : AItem {

    public void OnTarget() {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine() {
        Globals.bulbBoy.animations.StartAnimation("pat_bulbboy", false, 0, true);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
    }

    void GrandpaLaughEvent() {
        // The laugh does not start while CursorManager.effortCursor is set.
        if (!CursorManager.effortCursor) {
            Globals.StartCoroutineWithCursorManagement(this, GrandpaLaughSequenceCoroutine());
        }
    }

    IEnumerator GrandpaLaughSequenceCoroutine() {
        Globals.bulbBoy.StopMove(true);
        Globals.bulbBoy.moveSystem.direction = -1;
        
        Globals.bulbBoy.animations.StartAnimation("laugh_bulbboy", false, 0, true);
      

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
    }

    void PatEvent() {
        StartCoroutine(PatSequenceCoroutine());
    }

    IEnumerator PatSequenceCoroutine() {
        animations.SetStartPose();
        animations.StartAnimation("play_pat_grandpa", false, 0, true);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
    }

    IEnumerator PlayLoopSequenceCoroutine() {
        // Clearing the name makes the first pass of the loop start at once.
        animations.skeletonAnimation.AnimationName = null;
        while (true) {
            // A new cycle starts only while no animation name is held. While another sequence
            // holds it, e.g. play_pat_grandpa or play_hurt, the loop just yields each frame.
            if (animations.skeletonAnimation.AnimationName == null) {
                animations.SetStartPose();
                animations.StartAnimation("play_loop", false, 0, true);

                yield return new WaitForSeconds(animations.DurationToAnimationEnd());
                // 66 of the 100 integer rolls (0 to 65) add an extra clip, play1 to play6. The
                // clip plays only if nothing else took over during play_loop.
                if (Random.Range(0, 100) < 66) {
                    if (animations.skeletonAnimation.AnimationName == null || animations.skeletonAnimation.AnimationName == "play_loop") {
                        string anim = "play" + (Random.Range(0, 6) + 1);
                        animations.StartAnimation(anim, false, 0, true);
                        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
                    }
                }
            }
            yield return null;
        }
    }

    public override void AwakeItem() {

    }

    public override void RegisterItem() {
        Globals.bulbBoy.animations.AddEventCallback("bulbboy_pat_start", new AnimationsFramework.DelegateOnEvent(PatEvent));
        animations.AddEventCallback("grandpa_laugh", new AnimationsFramework.DelegateOnEvent(GrandpaLaughEvent));
        StartCoroutine(PlayLoopSequenceCoroutine());
        onTarget += new DelegateOnTarget(OnTarget);
    }
}
