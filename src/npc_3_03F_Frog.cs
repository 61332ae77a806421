/*
 * Controls a frog that swallows radishes and is emptied by barking. Targeting it in Idle enters
 * Fart, which plays bulbBoy's bark and then a reaction based on radishCount. EatRadish_Enter
 * catches a nearby radish in EatInProgress and raises radishCount, up to four, and the
 * radish_remove event marks that radish Eaten. With no radishes the frog is scared. With one to
 * three it farts them out and resets to zero. At four it plays the final sequence, hides, sets
 * flyAway and saves. Stop plays a kick whose kick_moth event knocks bulbBoy away, unless the frog
 * has already flown away.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class npc_3_03F_Frog : AItem
{
    public enum State
    {
        Idle,
        Fart,
        EatRadish,
        FartEnd,
        Stop,
    }

    /// <summary>
    /// The radius around ReachHelper in which a radish counts as reachable. EatRadish_Enter and
    /// RemoveRadishEvent both check it.
    /// </summary>
    public static float reachDistance      = 4.0f;
    private item_3_03F_Radish_A radishToEat;
    [SerializeThis]
    public bool flyAway                    = false;
    /// <summary>
    /// Cleared to false at the end of every EatRadish_Enter.
    /// </summary>
    public bool radishFlyToReachHelper     = false;
    private CapsuleCollider[] frogCC;

    [SerializeThis]
    public int radishCount = 0;

    private void OnTarget()
    {
        if ((State)GetState() == State.Idle)
        {
            ChangeState(State.Fart);
        }
    }

    public bool IsFull()
    {
        return radishCount >= 4;
    }

    private IEnumerator Fart_Enter()
    {
        // A hidden frog ignores the bark: the cursor is untouched and the state is left as it is.
        if (IsItemVisible() == false)
        {
            yield break;
        }

        // The cursor is hidden for the sequence and shown again after one end-of-frame wait on
        // each exit path.
        CursorManager.showCursor = false;
        Disable();
        Globals.bulbBoy.animations.StartAnimation("bark");
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.StartAnimation("fly_happy", true);
        yield return new WaitForSeconds(0.33f);

        if (radishCount == 0)
        {
            animations.SetStartPose();
            animations.StartAnimation("scared");
            yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        }
        else
        {
            // At four radishes, the final sequence runs on its own. This path leaves the frog
            // disabled and in Fart, with radishCount kept at 4.
            if (IsFull() == true)
            {
                Globals.StartCoroutineWithCursorManagement(this, FinalFatrSequenceCoroutine());
                yield return new WaitForEndOfFrame();
                CursorManager.showCursor = true;
                yield break;
            }
            else
            {
                animations.SetStartPose();
                animations.StartAnimation("fart_radish" + radishCount);
                yield return new WaitForSeconds(animations.DurationToAnimationEnd());
                animations.SetStartPose();
            }
        }

        // After the scared or partial fart reaction, the stomach is emptied and collider 0 is
        // restored.
        radishCount = 0;
        ChangeState(npc_3_03F_Frog.State.Idle);
        Enable();
        UpdateCollider(0);
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
    }

    private IEnumerator FinalFatrSequenceCoroutine()
    {
        // flyAway is set first, so a later Stop skips the kick. Because it is serialized, this
        // also holds after loading.
        flyAway = true;
        animations.SetStartPose();
        animations.StartAnimation("fart_radish4");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        Hide();
        Globals.bulbBoy.animations.StartAnimation("laugh");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.StartAnimation("fly_happy", true);
        Globals.SaveGame("AfterFrogQuest");
        Globals.bulbBoy.dreamHints.ForgetDream("image_3_03F_hint4_bark_frog");
    }

    public IEnumerator Stop_Enter()
    {
        if (flyAway == false)
        {
            CursorManager.showCursor = false;
            Globals.bulbBoy.StopMove(true);
            Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6);
            animations.StartAnimation("kick", false, 4);
            // Waits for the kick, whose kick_moth event starts KickMothSequenceCoroutine.
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(4));
            yield return new WaitForEndOfFrame();
            CursorManager.showCursor = true;
        }
        ChangeState(State.Idle);
    }

    private IEnumerator KickMothSequenceCoroutine()
    {
        // Flight time is 0.1 s per unit of distance to KickTarget1, linear; for example, 6 units
        // takes 0.6 s. A 1 s ease-out to KickTarget2 follows.
        float flyTime = 0.100f * Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, scene.globalHelpers["KickTarget1"].transform.position);

        Globals.bulbBoy.animations.StartAnimation("hit");
        Globals.bulbBoy.GetComponent<MoveTo>().easeType = iTween.EaseType.linear;
        Globals.bulbBoy.GetComponent<MoveTo>().StartMove(scene.globalHelpers["KickTarget1"].transform.position, flyTime);
        yield return new WaitForSeconds(flyTime);
        // The ease type is left at easeOutQuad after this sequence.
        Globals.bulbBoy.GetComponent<MoveTo>().easeType = iTween.EaseType.easeOutQuad;
        Globals.bulbBoy.GetComponent<MoveTo>().StartMove(scene.globalHelpers["KickTarget2"].transform.position, 1.0f);
        yield return new WaitForSeconds(1.0f);
        Globals.bulbBoy.moveSystem.FlipX(-1);
        Globals.bulbBoy.animations.StartAnimation("angry_loop", true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() * (4.0f));
        Globals.bulbBoy.animations.StartAnimation("fly_happy", true);
    }

    private void KickMothEvent()
    {
        Globals.StartCoroutineWithCursorManagement(this, KickMothSequenceCoroutine());
    }

    public override GameObject GetStandHelper()
    {
        return helpers["StandHelper"];
    }

    /// <summary>
    /// Enables only the collider whose index equals rCount. An rCount at or beyond the array length
    /// disables them all. The array is cached on first use.
    /// </summary>
    private void UpdateCollider(int rCount)
    {
        if (frogCC == null)
        {
            frogCC = transform.FindChild("Collider").gameObject.GetComponents<CapsuleCollider>();
        }

        for (int i = 0; i < frogCC.Length; ++i)
        {
            if (i == rCount)
            {
                frogCC[i].enabled = true;
            }
            else
            {
                frogCC[i].enabled = false;
            }
        }
    }

    private void OnLogic()
    {
    }

    private IEnumerator EatRadish_Enter()
    {
        // When the frog is full, nothing is eaten and the state returns straight to Idle.
        if (IsFull() == false)
        {
            Globals.bulbBoy.dreamHints.ForgetDream("image_3_03F_hint2_radish_frog");
            Globals.bulbBoy.StopMove(false);
            Disable();
            Vector3 reachHelper = helpers["ReachHelper"].transform.position;
            radishToEat = null;
            bool cameraMove = false;
            // Only the first radish moves the camera to ReachHelper and hides the cursor. Later
            // radishes do neither.
            if (radishCount == 0)
            {
                cameraMove = true;
                scene.MoveCamera(reachHelper, 0.8f, iTween.EaseType.easeInOutSine);
                CursorManager.showCursor = false;
            }
            // Takes the first radish in radishList that is in EatInProgress and within reach. If
            // none is found, no animation plays and the count stays unchanged.
            foreach (item_3_03F_Radish_A r in item_3_03F_Radish_A.radishList)
            {
                if ((item_3_03F_Radish_A.State) r.GetState() == item_3_03F_Radish_A.State.EatInProgress && Globals.Vector3DistanceXY(reachHelper, r.transform.position) < reachDistance)
                {
                    radishToEat = r;
                    break;
                }
            }
            if (radishToEat != null)
            {
                animations.SetStartPose();
                // The names use the count before and after the increment. With one radish already
                // eaten, the frog plays devour_radish1_catch, then devour_radish2_start and
                // devour_radish2_loop.
                animations.StartAnimation("devour_radish" + radishCount + "_catch");
                yield return new WaitForSeconds(animations.DurationToAnimationEnd());
                radishCount++;
                if (IsFull() == true)
                {
                    Globals.bulbBoy.dreamHints.ForgetDream("image_3_03F_hint3_four_radish");
                }
                animations.StartAnimation("devour_radish" + radishCount + "_start");
                yield return new WaitForSeconds(animations.DurationToAnimationEnd());
                animations.StartAnimation("devour_radish" + radishCount + "_loop", true);
            }
            if (cameraMove == true)
            {
                scene.ReturnMoveCamera(0.8f, iTween.EaseType.easeInOutSine);
            }
            yield return new WaitForEndOfFrame();
            // Shows the cursor only if it was hidden, which covers the first-radish case.
            if (CursorManager.showCursor == false)
            {
                CursorManager.showCursor = true;
            }
            Enable();
            // Switches to the collider that matches the new count.
            UpdateCollider(radishCount);
        }
        ChangeState(State.Idle);
        radishFlyToReachHelper = false;
        // Keeps this state coroutine alive until the eaten radish is back in Flying.
        if (IsFull() == false && radishCount > 0 && radishToEat != null)
        {
            do
            {
                yield return null;
            } while ((item_3_03F_Radish_A.State) radishToEat.GetState() != item_3_03F_Radish_A.State.Flying);
        }
    }

    private void RemoveRadishEvent()
    {
        // Uses the same match rule as EatRadish_Enter: the first EatInProgress radish within reach
        // is set to Eaten.
        Vector3 reachHelper = helpers["ReachHelper"].transform.position;
        foreach (item_3_03F_Radish_A r in item_3_03F_Radish_A.radishList)
        {
            if ((item_3_03F_Radish_A.State) r.GetState() == item_3_03F_Radish_A.State.EatInProgress && Globals.Vector3DistanceXY(reachHelper, r.transform.position) < reachDistance)
            {
                r.ChangeState(item_3_03F_Radish_A.State.Eaten);
                break;
            }
        }
    }

    private IEnumerator LoopSequenceCoroutine()
    {
        UpdateCollider(0);
        while (true)
        {
            State s = (State)GetState();
            // Idle animations play only when the frog is idle and empty. Otherwise the devour loop
            // keeps playing and this loop just waits.
            if (s == State.Idle && radishCount == 0)
            {
                animations.SetStartPose();
                animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
                // With int arguments, the range is 1–4, giving one case each.
                switch (UnityEngine.Random.Range(1, 5))
                {
                    case 1: animations.StartAnimation("idle_look_around"); break;
                    case 2: animations.StartAnimation("idle_twitch"); break;
                    case 3: animations.StartAnimation("blink"); break;
                    case 4: animations.StartAnimation("croak"); break;
                }
            }
            yield return new WaitForSeconds(animations.DurationToAnimationEnd());
            // After the current animation ends, the loop waits a random 1–5 s more.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 5.0f));
        }
    }

    public override void AwakeItem()
    {
        Initialize<State>();
    }

    public override void RegisterItem()
    {
        animations.AddEventCallback("radish_remove", RemoveRadishEvent);
        animations.AddEventCallback("kick_moth", KickMothEvent);
        ChangeState(State.Idle);
        StartCoroutine(LoopSequenceCoroutine());
        onTarget += OnTarget;
        onLogic += OnLogic;
    }
}
