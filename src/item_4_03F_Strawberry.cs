/*
 * Runs the strawberry. Targeting it makes Globals.bulbBoy poke it. That character's
 * strawberry_bloom event plays the strawberry's revive animation. The strawberry's own
 * make_grandpa_happy event ends the room: the BulbBoy npc laughs in a loop, Globals.bulbBoy stops
 * and loops happy, and after five seconds Subroom_Bubble starts.
 */
using UnityEngine;
using System.Collections;

public class item_4_03F_Strawberry : AItem {
    
    public void OnTarget() {
        Globals.StartCoroutineWithCursorManagement(this, PokeSequenceCoroutine());
    }

    public void BloomEvent() {
        // Runs as a plain coroutine, without the cursor management that the target and laugh
        // sequences use.
        StartCoroutine(WateringSequenceCoroutine());
    }

    IEnumerator WateringSequenceCoroutine () {
        animations.StartAnimation("revive", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
    }

    IEnumerator PokeSequenceCoroutine() {
        Globals.bulbBoy.animations.StartAnimation("poke_strawberry", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
    }

    void FinalLaughEvent() {
        Globals.StartCoroutineWithCursorManagement(this, FinalLaughSequenceCoroutine());
    }

    IEnumerator FinalLaughSequenceCoroutine() {
        scene.npcs["BulbBoy"].GetComponent<npc_4_03F_BulbBoy>().animations.StartAnimation("play_laugh", true, 0, true);
        
        Globals.bulbBoy.StopMove(true);
        Globals.bulbBoy.animations.StartAnimation("happy", true, 0, true);

        // Both looping animations keep playing through this wait; scene_4_03F_Bubble.BeginToFadeIn
        // stops them afterwards.
        yield return new WaitForSeconds(5.0f);
        
        GameSceneManager.StartSceneWithName("Subroom_Bubble");
    }

    public override void AwakeItem() {
        
    }

    public override void RegisterItem() {
        Globals.bulbBoy.animations.AddEventCallback("strawberry_bloom", new AnimationsFramework.DelegateOnEvent(BloomEvent));
        animations.AddEventCallback("make_grandpa_happy", new AnimationsFramework.DelegateOnEvent(FinalLaughEvent));
        onTarget += new DelegateOnTarget(OnTarget);
    }
}
