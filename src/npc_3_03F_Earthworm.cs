/*
 * Drives an earthworm that moves one step each time it is targeted. Targeting enters Walk, which
 * plays bulbBoy's bark, advances walkStage and plays the matching move animation before returning
 * to Idle. walkStage is serialized and decides both the animation and where the stand helper is
 * placed. At stage 7 the worm is handed to the boat and hidden. A looping coroutine plays random
 * idle animations while the worm is in Idle, and walkInProgress stops a second walk from starting
 * while one is running.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
public class npc_3_03F_Earthworm : AItem
{
    private GameObject myStandHelper;
    private GameObject colliderObject;
    /// <summary>
    /// Seconds to wait before the first walk after a scene start. OnSceneStart sets it, and
    /// Walk_Enter clears it after one use.
    /// </summary>
    private float walkDelay = 0.0f;
    [DoNotSerialize]
    private bool walkInProgress = false;
    /// <summary>
    /// Time scale for the move animation. It is 0.25 for the first walk after a scene start and 0.5
    /// after any walk completes.
    /// </summary>
    private float walkAnimationScale = 0.5f;

    public enum State
    {
        Idle,
        Walk,
    }

    [SerializeThis]
    public int walkStage = 1;
    /// <summary>
    /// Offsets the stand point: half of 4.2 (2.1) horizontally and 2.1 upward, or 2.94 above the
    /// collider from stage 4 on.
    /// </summary>
    private static float barkingDistance = 4.2f;

    private void OnTarget()
    {
        ChangeState(State.Walk);
    }

    private void OnSceneStart()
    {
        // Every scene start resets progress to stage 0. On revisits, move_0 is started from its
        // start pose and animations are then stopped.
        walkStage = 0;
        walkDelay = 0.2f;
        walkAnimationScale = 0.25f;
        if (scene.firstTime == false)
        {
            animations.SetStartPose();
            animations.StartAnimation("move_0");
            animations.StopAnimations(-1);
        }
    }

    private void OnLogic()
    {
    }

    private IEnumerator Idle_Enter()
    {
        // Reaching stage 4 triggers a save the next time the worm enters Idle.
        if (walkStage == 4)
        {
            Globals.SaveGame("EarthwormAboveTheGround");
        }
        yield return null;
    }

    private IEnumerator Walk_Enter()
    {
        // The bark plays on every target, even when a walk is already running; only the walk
        // itself is skipped below.
        Globals.StartCoroutineWithCursorManagement(this, BarkAnimationSequenceCoroutine());

        if (walkInProgress == true)
        {
            yield break;
        }
        // The worm stays disabled until the walk ends and Enable runs, or permanently on the stage
        // 7 path.
        Disable();
        if (walkDelay > 0.0f)
        {
            yield return new WaitForSeconds(walkDelay);
            walkDelay = 0.0f;
        }
        Globals.bulbBoy.dreamHints.ForgetDream("image_3_03F_hint5_bark_worm");
        walkInProgress = true;
        walkStage += 1;
        // The animation reported by DurationToAnimationEnd(1) is played at ten times the walk
        // scale so it ends quickly. The scale then drops back for the move.
        animations.SetTimeScale(walkAnimationScale * 10.0f);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
        animations.SetTimeScale(walkAnimationScale);

        // A stage still negative after the increment is reset to 0 and plays scared instead of
        // moving.
        if (walkStage < 0)
        {
            walkStage = 0;
            animations.StartAnimation("scared");
            yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        }
        else if(walkStage >= 0)
        {
            // The animation index lags the stage by one: stage 1 plays move_0, and stage 7 plays
            // move_6.
            string animName = "move_" + (walkStage - 1);
            animations.StartAnimation(animName);
            // Stage 7 moves the camera to the boat helper. At 84% of the animation the boat
            // splashes, and at 100% the worm is hidden and caught. This path returns before
            // Enable, Idle and clearing walkInProgress.
            if (walkStage == 7)
            {
                scene.MoveCamera(scene.items["Boat"].GetComponent<item_3_03F_Boat>().helpers["BoatCameraHelper"].transform.position, 2.0f, iTween.EaseType.easeInOutSine, false);
                float animTime = animations.DurationToAnimationEnd();
                yield return new WaitForSeconds(animTime * 0.84f);
                scene.items["Boat"].GetComponent<item_3_03F_Boat>().SplashEvent();
                yield return new WaitForSeconds(animTime * 0.16f);
                HideAndDisable();
                scene.items["Boat"].GetComponent<item_3_03F_Boat>().CatchEarthoworm();
                yield break;
            }
        }
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        walkAnimationScale = 0.5f;
        Enable();
        ChangeState(State.Idle);
        walkInProgress = false;
        yield return null;
    }

    public override GameObject GetStandHelper()
    {
        float distance          = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, colliderObject.transform.position);
        bool returnMiddleHelper = false;
        if (walkStage >= 4)
        {
            returnMiddleHelper  = true;
        }

        GameObject helper   = helpers["StandHelper"];
        Vector3 pos         = helper.transform.position;
        // Every call moves and re-scales the same runtime stand-helper object and returns it.
        Vector3 pScale      = myStandHelper.transform.localScale;

        // Before stage 4, the point is 2.1 units against the helper's facing sign, with x scale 1.
        // From stage 4 on, it is 2.1 units the other way, with x scale −1.
        if (walkStage < 4)
        {
            pScale.x    = 1.0f;
            pos.x       -= barkingDistance * 0.5f * Mathf.Sign(helper.transform.localScale.x);
        }
        else
        {
            pScale.x    = -1.0f;
            pos.x       += barkingDistance * 0.5f * Mathf.Sign(helper.transform.localScale.x);
        }

        pos.y += barkingDistance * 0.5f;

        if (returnMiddleHelper == true)
        {
            pos.y = colliderObject.transform.position.y + barkingDistance * 0.7f;
        }

        myStandHelper.transform.position    = pos;
        myStandHelper.transform.localScale  = pScale;

        return myStandHelper;
    }

    private IEnumerator BarkAnimationSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("bark");
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.StartAnimation("fly_happy", true);
        yield return new WaitForSeconds(0.3f);
    }

    private IEnumerator LoopSequenceCoroutine()
    {
        float time = 0.0f;
        while (true)
        {
            State s = (State)GetState();
            if (s == State.Idle)
            {
                time += Time.deltaTime;
                if (time > 0.1f)
                {
                    time = 0.0f;
                    // r lies in 0–100. Below 1.5 plays idle_nap (1.5%), below 6 plays
                    // idle_look_around (4.5%), below 20 plays blink (14%), and anything else plays
                    // idle (80%). Each pick sets the speed to 0.4–0.6.
                    float r = UnityEngine.Random.Range(0.0f, 100.0f);
                    animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
                    if (r < 1.5f) animations.StartAnimation("idle_nap", false, 1); else
                    if (r < 6.0f) animations.StartAnimation("idle_look_around", false, 1); else
                    if (r < 20.0f) animations.StartAnimation("blink", false, 1); else
                    {
                        animations.StartAnimation("idle", false, 1);
                    }
                }
            }
            // Outside Idle, nothing new starts, and the loop simply waits on the current
            // animation.
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
        }
    }

    public override void AwakeItem()
    {
        Initialize<State>();
        // The stand helper is created once here and reused by GetStandHelper.
        myStandHelper = new GameObject();
        myStandHelper.name    =  "StandHelper_Earthworm";
        colliderObject        = transform.FindChild("Collider").gameObject;
    }

    public override void RegisterItem()
    {
        ChangeState(npc_3_03F_Earthworm.State.Idle);
        // The idle loop is started once at registration and runs for as long as this component
        // does.
        StartCoroutine(LoopSequenceCoroutine());
        onTarget += OnTarget;
        onLogic += OnLogic;
        onSceneStart += OnSceneStart;
    }

    private void OnDeserialized()
    {
        // After loading, the move animation for the saved stage is restored with the same index
        // rule as Walk_Enter, bracketed by SpeedUpAnimation and SlowDownAnimation.
        if (walkStage >= 0)
        {
            State s = (State)GetState();
            string animName = "move_" + (walkStage - 1);
            SpeedUpAnimation();
            animations.StartAnimation(animName);
            SlowDownAnimation();
        }
    }
}
