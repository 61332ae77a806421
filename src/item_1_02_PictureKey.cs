/*
 * Picture hiding the key. Targeting in the Picture state switches to RevealKey, whose coroutine
 * plays "painting_use", disables the picture, enables the scene's Key and sets the saved
 * revealedKey flag. The bulb-boy's "painting_move" event plays the picture's "move" animation.
 * After loading, OnDeserialized replays that move quickly so the picture shows as moved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_PictureKey : AItem
{
    public enum State
    {
        Picture,
        RevealKey
    }

    [SerializeThis]
    bool revealedKey;

    /// <summary>
    /// Only Picture moves on; targeting in RevealKey does nothing.
    /// </summary>
    public void OnTarget()
    {
        switch((State)GetState())
        {
            case State.Picture:
                ChangeState(State.RevealKey);
                break;
            default:
                break;
        }
    }

    void Picture_Enter()
    {
        animations.StartAnimation("idle", true, 0, true);
    }

    void RevealKey_Enter()
    {
        Globals.StartCoroutineWithCursorManagement(this, RevealKey_EnterCoroutine());
    }

    IEnumerator RevealKey_EnterCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("painting_use", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
        Disable();
        scene.items["Key"].GetComponent<item_1_02_Key>().Enable();
        revealedKey = true;
        yield return null;
    }

    /// <summary>
    /// Handler for the bulb-boy's "painting_move" event.
    /// </summary>
    void MoveEvent()
    {
        Globals.StartCoroutineWithCursorManagement(this, MoveSequenceCoroutine());
    }

    IEnumerator MoveSequenceCoroutine()
    {
        animations.StartAnimation("move", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
    }

    public override void AwakeItem()
    {
        Initialize<State>();
    }

    public override void RegisterItem()
    {
        // Entry coroutines for states run one after another.
        stateMachine.waitForPreviousEnterCoroutineToEnd = true;
        Globals.bulbBoy.animations.AddEventCallback("painting_move", MoveEvent);
        ChangeState(State.Picture);
        onTarget += OnTarget;
    }

    /// <summary>
    /// With revealedKey set, the move is replayed sped up so the picture ends in its moved pose.
    /// </summary>
    void OnDeserialized()
    {
        if(revealedKey)
        {
            SpeedUpAnimation();
            animations.SetStartPose();
            animations.StartAnimation("move", false, 0, true);
            SlowDownAnimation();
        }
    }
}
