/*
 * Controls a fish that swims to each radish dropped for it, eats it, spits it out in disgust and
 * swims back. It cycles Idle → Swim → ReturnToStart → Idle while radishDrown has entries:
 * GoToEatRadish queues radishes, and Idle_Update starts a swim whenever the queue is non-empty.
 * Animation events drive the rest. eat_radish hides and dequeues the front radish, spawn_radish
 * sends it to Spited, and remove_fish starts the ending in which the boat sinks and Subroom_Bubble
 * loads. Fished_Enter lifts the fish and plays the hook-biting animations.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
public class npc_3_03F_Fish : AItem
{
    public enum State
    {
        Idle,
        Swim,
        EatRadish,
        ReturnToStart,
        Fished,
    }
    /// <summary>
    /// Captured in AwakeItem. The return trip heads for its x, and the outward swim keeps its y.
    /// </summary>
    private Vector3 startPosition;
    private MoveTo moveTo;
    private Vector3 endPosition;
    /// <summary>
    /// Computed in Swim_Enter and reused by ReturnToStart_Enter, so both legs take the same time.
    /// </summary>
    private float moveTime;
    private item_3_03F_Radish_A eatenRadish;
    /// <summary>
    /// A FIFO queue: index 0 is the current target and is removed by EatRadishEvent, not by the
    /// swim.
    /// </summary>
    private List<item_3_03F_Radish_A> radishDrown = new List<item_3_03F_Radish_A>();

    private void OnTarget()
    {
    }

    public override GameObject GetStandHelper()
    {
        return helpers["StandHelper"];
    }

    public void GoToEatRadish(item_3_03F_Radish_A r)
    {
        radishDrown.Add(r);
    }

    private float MoveTime(Vector3 target)
    {
        // Half a second per unit of XY distance; for example, 8 units takes 4 s.
        return Globals.Vector3DistanceXY(transform.position, target) * 0.5f;
    }

    private void RotateTowards(Vector3 p)
    {
        Vector3 scale = transform.localScale;
        // Facing is only the sign of scale.x, set to exactly ±1, so any other x magnitude is
        // replaced.
        if (p.x > transform.position.x)
        {
            scale.x = 1.0f;
        }
        else
        {
            scale.x = -1.0f;
        }
        transform.localScale = scale;
    }

    private IEnumerator SwimOffsetY(float time, int direction)
    {
        float t = 0.0f;

        do
        {
            t += Time.deltaTime;

            float p = t / time;

            if (direction == 1)
            {
                // For direction 1, 2·(1 − cos(pi/2·p)) rises from 0 to 2, slow at first. For
                // direction −1, −2·sin(pi/2·p) falls from 0 to −2, fast at first. The value
                // written is absolute each frame, not accumulated.
                moveTo.additinalOffset.y = 2.0f * (1.0f - Mathf.Sin(Mathf.PI / 2.0f + Mathf.PI / 2.0f * p));
            }
            else
            {
                moveTo.additinalOffset.y = -2.0f * Mathf.Sin(Mathf.PI / 2.0f * p);
            }

            yield return null;
        } while (t < time);
    }

    private IEnumerator Fished_Enter()
    {
        Vector3 startPos    = transform.position;
        Vector3 pos         = Vector3.zero;
        float progress      = 0.0f;
        do
        {
            Globals.IncrementProgress(ref progress, 0.5f, -1.0f);
            // Over progress 0→1, the fish rises 1.5 units from where it was hooked.
            pos.y           = progress * 1.5f;
            transform.position = startPos + pos;
            yield return null;
        } while (progress < 1.0f);
        animations.StartAnimation("bite_hook");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        animations.StartAnimation("bite_hook_loop", true);
    }

    private IEnumerator Swim_Enter()
    {
        // Entered only from Idle_Update when the queue is non-empty, so index 0 exists here.
        Vector3 p   = radishDrown[0].transform.position;
        moveTime    = MoveTime(p);
        // moveTime was taken from the full XY distance to the radish before y is flattened. A
        // deeper radish therefore gives a slower swim along the start height.
        p.y         = startPosition.y;
        RotateTowards(p);
        moveTo.StartMove(p, moveTime);
        StartCoroutine(SwimOffsetY(moveTime, 1));
        yield return new WaitForSeconds(moveTime);
        endPosition = transform.position;
        animations.StartAnimation("bite");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        animations.StartAnimation("eat_loop", true);
        // The eat and disgust loops each run for three cycles before the next step.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd() * 3.0f);
        animations.SetStartPose();
        animations.StartAnimation("spit");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        animations.StartAnimation("disgust_loop", true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd() * 3.0f);
        ChangeState(State.ReturnToStart);
    }

    private IEnumerator ReturnToStart_Enter()
    {
        animations.SetStartPose();
        animations.StartAnimation("idle", true);
        Vector3 p = startPosition;
        // Returns to the start x but stays at the depth where the swim ended.
        p.y       = endPosition.y;
        RotateTowards(p);
        moveTo.StartMove(p, moveTime);
        StartCoroutine(SwimOffsetY(moveTime, -1));
        yield return new WaitForSeconds(moveTime);
        ChangeState(State.Idle);
    }

    private void EatRadishEvent()
    {
        // Assumes the queue is non-empty when the event fires. The radish stays in eatenRadish
        // until spawn_radish.
        eatenRadish = radishDrown[0];
        eatenRadish.Hide();
        radishDrown.RemoveAt(0);
    }

    private void SpawnRadishEvent()
    {
        // If spawn_radish arrives without a preceding eat, the fish only logs.
        if (eatenRadish != null)
        {
            eatenRadish.ChangeState(item_3_03F_Radish_A.State.Spited);
            eatenRadish = null;
        }
        else
        {
            Debug.Log("eaten radish is NULL !!!");
        }
    }

    private void Idle_Update()
    {
        if (radishDrown.Count > 0)
        {
            ChangeState(State.Swim);
        }
    }

    private void OnLogic()
    {
    }

    private IEnumerator LoopSequenceCoroutine()
    {
        animations.StartAnimation("idle", true);
        while (true)
        {
            animations.StartAnimation("blink", false, 1);
            yield return new WaitForSeconds(animations.DurationToAnimationEnd());
            // Each cycle is one blink followed by a random 2–8 s pause.
            yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 8.0f));
        }
    }

    private void FishInTheBoat()
    {
        Globals.StartCoroutineWithCursorManagement(this, FishInTheBoatSequenceCoroutine());
    }

    private IEnumerator FishInTheBoatSequenceCoroutine()
    {
        // The ending runs as follows: hide the fish, play the boat's happy and drown animations,
        // drift the camera 3 units above the boat helper, then set a 3.5 s fade and load the next
        // scene.
        HideAndDisable();

        item_3_03F_Boat boat = scene.items["Boat"].GetComponent<item_3_03F_Boat>();
        boat.animations.SetSkin("default");
        boat.animations.StartAnimation("bb_happy_start");
        yield return new WaitForSeconds(boat.animations.DurationToAnimationEnd());
        boat.animations.StartAnimation("bb_happy_loop");
        yield return new WaitForSeconds(5.0f);
        boat.animations.StartAnimation("drown");
        yield return new WaitForSeconds(boat.animations.DurationToAnimationEnd());
        boat.animations.StartAnimation("drown_loop", true);

        Vector3 endCameraPosition = scene.items["Boat"].GetComponent<item_3_03F_Boat>().helpers["BoatCameraHelper"].transform.position;
        endCameraPosition.y += 3.0f;
        scene.MoveCamera(endCameraPosition, 3.0f, iTween.EaseType.easeInSine, true, true, false, false);
        yield return new WaitForSeconds(1.0f);
        scene.fadeOutTime = 3.5f;
        GameSceneManager.StartSceneWithName("Subroom_Bubble", string.Empty);
    }

    public override void AwakeItem()
    {
        Initialize<State>();
        moveTo          = GetComponent<MoveTo>();
        startPosition   = transform.position;
    }

    public override void RegisterItem()
    {
        animations.AddEventCallback("eat_radish", EatRadishEvent);
        animations.AddEventCallback("spawn_radish", SpawnRadishEvent);
        animations.AddEventCallback("remove_fish", FishInTheBoat);
        ChangeState(State.Idle);
        StartCoroutine(LoopSequenceCoroutine());
        onTarget += OnTarget;
        onLogic += OnLogic;
    }
}
