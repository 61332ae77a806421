/*
 * Switches a large lung between a looping breath state and a burned state, and mirrors its
 * breathing onto two pipe objects. The breath animation raises blow_start and blow_end events,
 * which turn the blow state of both pipes on and off. Targeting the lung only plays the player
 * character's laugh animation, wrapped in cursor management.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class item_5_05B_A_LungLarge : AItem {
	public enum State
    {
        Enabled,
        Disabled
    };

    mono_5_05_A_LungPipeLeft lungPipeLeft;
    mono_5_05_A_LungPipeRight lungPipeRight;

	public item_5_05B_A_LungLarge() {}

    void OnTarget() 
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("laugh");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
    }

    void Enabled_Enter()
    {
        animations.StartAnimation("breath", true);
    }

    /// <summary>
    /// Calls BlowEndEvent directly because the burned animation can replace the breath before its
    /// blow_end event fires, which would leave the pipes blowing.
    /// </summary>
    void Disabled_Enter()
    {
        animations.StopAnimations(5);
        animations.StartAnimation("burned");        
        BlowEndEvent();
    }

    public override void AwakeItem()
    {
        Initialize<State>();
        // Both pipes are looked up under the Mono child of this item's grandparent, so AwakeItem
        // needs that hierarchy; a missing node makes the chained lookup throw.
        lungPipeLeft = transform.parent.parent.FindChild("Mono").FindChild("LungPipeLeft").GetComponent<mono_5_05_A_LungPipeLeft>();
        lungPipeRight = transform.parent.parent.FindChild("Mono").FindChild("LungPipeRight").GetComponent<mono_5_05_A_LungPipeRight>();
    }

    void BlowStartEvent()
    {
        lungPipeLeft.SetBlowState(true);
        lungPipeRight.SetBlowState(true);
    }

    void BlowEndEvent()
    {
        lungPipeLeft.SetBlowState(false);
        lungPipeRight.SetBlowState(false);
    }

    public override void RegisterItem()
    {
        animations.AddEventCallback("blow_start", BlowStartEvent);
        animations.AddEventCallback("blow_end", BlowEndEvent);
        ChangeState(State.Enabled);
        onTarget += OnTarget;
    }
}
