/*
 * Runs the light bug: an idle loop with occasional twitches, a spit reaction when targeted, and a
 * flight along LightBugPath. The flight starts from Globals.bulbBoy's scare_bug event. It launches
 * npc_4_03F_Mothdog.FlySequenceCoroutine at the same time, and that coroutine goes on to start the
 * watering can's fall.
 */
using System.Collections;
using UnityEngine;

public class npc_4_03F_LightBug : AItem {

    public void OnTarget() {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine() {

        Disable();
      
        Globals.bulbBoy.animations.StartAnimation("spit_lightbug", false, 0, true);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
    }

    IEnumerator FlySequenceCoroutine() {
        animations.SetStartPose();
        animations.StartAnimation("fly_loop", true, 0, true);

        // The Mothdog coroutine runs on this LightBug's MonoBehaviour, so its lifetime follows
        // this object, not the Mothdog.
        StartCoroutine(scene.npcs["Mothdog"].GetComponent<npc_4_03F_Mothdog>().FlySequenceCoroutine());
        
        float progress = 0.0f;
        // The do-while always moves one step before the check. Progress is advanced with 8.0f by
        // Globals.IncrementProgress, and the bug settles back into idle once progress reaches 1.
        do {
            Globals.IncrementProgress(ref progress, 8.0f);
            iTween.PutOnPath(gameObject, iTweenPath.GetPath("LightBugPath"), progress);
            yield return null;
        }
        while (progress < 1.0f);
        animations.StartAnimation("idle", true, 0, true);
    }

    void ScareBugEvent() {
        StartCoroutine(FlySequenceCoroutine());
    }

    IEnumerator IdleSequenceCoroutine() {
        float time = 0f;
        animations.StartAnimation("idle", true, 0, true);
        while (true) {
            time += Time.deltaTime;
            // While idle, a roll happens roughly once a second and 20% of rolls twitch. No roll
            // happens during the flight, because the name is then fly_loop.
            if (time > 1.0f && animations.skeletonAnimation.AnimationName == "idle") {
                time = 0f;
                if (Random.Range(0, 100) < 20) {
                    animations.StartAnimation("idle_twitch", false, 0, true);
                    yield return new WaitForSeconds(animations.DurationToAnimationEnd());
                    // The bug returns to idle only if the twitch is still playing, so a flight
                    // started mid-twitch is not overwritten.
                    if (animations.skeletonAnimation.AnimationName == "idle_twitch") {
                        animations.StartAnimation("idle", true, 0, true);
                    }
                }
            }
            yield return null;
        }
    }

    public override void AwakeItem() {

    }

    public override void RegisterItem() {
        Globals.bulbBoy.animations.AddEventCallback("scare_bug", new AnimationsFramework.DelegateOnEvent(ScareBugEvent));
        StartCoroutine(IdleSequenceCoroutine());
        onTarget += new DelegateOnTarget(OnTarget);
    }
}
