/*
 * Plays the faucet interaction. Targeting the faucet plays Globals.bulbBoy's faucet_use animation
 * and then restores its start pose. The faucet_empty_start and faucet_vessel_start events from
 * that character's animations start the faucet's own water_empty and water_can animations, so the
 * character's animation sets when the water shows.
 */
using UnityEngine;
using System.Collections;

public class item_4_03F_Faucet : AItem {
  
    public void OnTarget() {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine() {
        Globals.bulbBoy.animations.StartAnimation("faucet_use", false, 0, true);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
    }

    void WaterEmptyEvent() {
        animations.StartAnimation("water_empty", false, 0, true);
    }

    void WaterCanEvent() {
        animations.StartAnimation("water_can", false, 0, true);
    }

    public override void AwakeItem() {

    }

    /// <summary>
    /// Callbacks go on Globals.bulbBoy's animations, not the faucet's own, because the events are
    /// fired by that character's skeleton.
    /// </summary>
    public override void RegisterItem() {
        Globals.bulbBoy.animations.AddEventCallback("faucet_empty_start", new AnimationsFramework.DelegateOnEvent(WaterEmptyEvent));
        Globals.bulbBoy.animations.AddEventCallback("faucet_vessel_start", new AnimationsFramework.DelegateOnEvent(WaterCanEvent));
        onTarget += new DelegateOnTarget(OnTarget);
    }
}
