/*
 * Drives one larva. On start it randomizes its PolyNavAgent's speed, mass and turn rate, picks a
 * run-away point, and may rescale and tint itself, then loops random idle clips. While
 * followingInProgress is false, Update bobs it around basePosition on two sine waves.
 * StartFollowing launches BackFollowSequenceCoroutine, which plays prepare then chase2, sends the
 * agent to runAwayPosition and destroys the object when the agent stops or arrives.
 * followingInProgress is the shared flag that freezes the bobbing and blocks a second follow run.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Script dla zwyk雷ch larw.
/// </summary>
public class mono_3_04B_larva : MonoBehaviour
{
    /// <summary>
    /// Bob amplitude in local units: each axis swings between -0.1 and +0.1 around basePosition.
    /// </summary>
    private float floatingDistance = 0.1f;
    public AnimationsFramework animations;
    private Vector3 followRememberPosition;
    private Vector3 basePosition;
    private Vector3 floatingOffset;
    private Vector3 baseRotation;
    private float time;
    private bool dead;
    public bool followingInProgress;
    private bool prepareAnimInprogress;
    private Vector3 runAwayPosition;
    /// <summary>
    /// Agent polyNav.
    /// </summary>
    public PolyNavAgent agent;
    

    void Start()
    {
        // Centre of the Update bob, captured before any movement; BackFollowSequenceCoroutine
        // overwrites it when the follow ends.
        basePosition = transform.localPosition;
        // Kept in degrees; StartRandomRotationSequenceCoroutine turns the larva back to this z
        // angle.
        baseRotation = transform.rotation.eulerAngles;

        animations = GetComponent<AnimationsFramework>();
        animations.LookForSkeletonAnimation();

        agent = GetComponent<PolyNavAgent>();
		// Each larva draws its own speed, mass and turn rate, so larvae sent together do not move
		// identically.
		agent.maxSpeed = UnityEngine.Random.Range(3f, 4.6f);
        agent.mass = UnityEngine.Random.Range(0.5f, 50f);
        agent.rotateSpeed = UnityEngine.Random.Range(90f, 150f);
    
        StartCoroutine(IdleAnimationsSequenceCoroutine());

        // A child named "Helper" fixes the run-away target directly; otherwise the target comes
        // from the nearest global range helper.
        Transform helper = transform.FindChild("Helper");
        if (helper != null)
            runAwayPosition = helper.position;
        else
        {
            Vector3[] rangeHelpers = new Vector3[3];
            Vector3[] runAwayHelpers = new Vector3[3];
            for (int i = 0; i < 2; ++i)
            {
                rangeHelpers[i] = GameSceneManager.mainScene.globalHelpers["LarvaeRangeHelper" + (i + 1)].transform.position;
                runAwayHelpers[i] = GameSceneManager.mainScene.globalHelpers["LarvaeRunAwayHelper" + (i + 1)].transform.position;
            }
            runAwayPosition = runAwayHelpers[0];
            // Starts at 1000 so any range helper nearer than that wins, and runAwayHelpers[0]
            // stays if none is. Example: XY distances 5 and 3 select runAwayHelpers[1].
            float distance = 1000;
            for (int i = 0; i < 2; ++i)
            {
                float d = Globals.Vector3DistanceXY(transform.position, rangeHelpers[i]);
                if (distance > d)
                {
                    runAwayPosition = runAwayHelpers[i];
                    distance = d;
                }
            }
        }

        // Only a larva still at unit X scale gets a random size of 0.8–1.2 and an equal grey tint
        // of 0.6–0.9 on r, g and b. A pre-scaled larva keeps its look.
        if (transform.localScale.x == 1)
        {
            float delta = UnityEngine.Random.Range(0.8f, 1.2f);
            transform.localScale = new Vector3(delta, delta, delta);
            float delta2 = UnityEngine.Random.Range(0.6f, 0.9f);
            animations.skeletonAnimation.skeleton.r = delta2;
            animations.skeletonAnimation.skeleton.g = delta2;
            animations.skeletonAnimation.skeleton.b = delta2;
        }
    }
    
    /// <summary>
    /// Turns z from the current angle back to baseRotation.z over 1–2 seconds. LerpAngle takes the
    /// short way round, for example 350° to 10° passes through 0°. The result is converted to
    /// radians because Quaternion.EulerAngles takes radians.
    /// </summary>
    IEnumerator StartRandomRotationSequenceCoroutine()
    {
        Vector3 rotStart = transform.rotation.eulerAngles;
        Vector3 rotTarget = baseRotation;
        Vector3 rot = baseRotation;
        float progress = 0;
        float timeToRotate = UnityEngine.Random.Range(1f, 2f);
        do
        {
            Globals.IncrementProgress(ref progress, timeToRotate);
            rot.z = Mathf.LerpAngle(rotStart.z, rotTarget.z, progress) * Mathf.Deg2Rad;
            transform.rotation = Quaternion.EulerAngles(rot);
            yield return null;
        }
        while (progress < 1f);
    }
    
    /// <summary>
    /// Starts a clip only when track 0 has no animation name. Roll 0–9 gives each special idle a 1
    /// in 10 chance and plain idle 7 in 10, played at 0.4–0.6 speed. A 0–1 s pause follows each
    /// pass.
    /// </summary>
    IEnumerator IdleAnimationsSequenceCoroutine()
    {
        while (true)
        {
            if (animations.skeletonAnimation.AnimationName == null || animations.skeletonAnimation.AnimationName == String.Empty)
            {
                switch (UnityEngine.Random.Range(0, 10))
                {
                    case 0:
                        this.animations.StartAnimation("idle_mouth", false, 0);
                        break;
                    case 1:
                        this.animations.StartAnimation("idle_sting", false, 0);
                        break;
                    case 2:
                        this.animations.StartAnimation("idle_twitch", false, 0);
                        break;
                    default:
                        this.animations.StartAnimation("idle", false, 0);
                        break;
                }
                this.animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
                yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
        }
    }

    public void StartFollowing()
    {
        StartCoroutine(BackFollowSequenceCoroutine());
    }

    public IEnumerator StartFollowAnimationsSequenceCoroutine()
    {
        // Stays true while the one-shot prepare plays, so
        // PrepareReverseAndIdleAnimationsSequenceCoroutine cannot reverse it half way.
        this.prepareAnimInprogress = true;
        this.animations.StartAnimation("prepare", false, 0);
        yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
        this.animations.StartAnimation("chase2", true, 0);
        this.prepareAnimInprogress = false;
        
        yield break;
    }

    IEnumerator PrepareReverseAndIdleAnimationsSequenceCoroutine()
    {
        // Waits until neither the prepare clip nor the follow run is active, then stops the agent
        // before reversing into idle.
        do
                yield return null;
            while (this.prepareAnimInprogress || this.followingInProgress);

        GetComponent<PolyNavAgent>().enabled = false;
        this.animations.StartAnimation("prepare_reverse", false, 0);
        yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
        this.animations.StartAnimation("idle", true, 0);
        base.StartCoroutine(this.StartRandomRotationSequenceCoroutine());
        yield break;
    }

    /// <summary>
    /// Podą w ty ze starter agenta jako follower.
    /// </summary>
    /// <returns>The follow sequence coroutine.</returns>
    public IEnumerator BackFollowSequenceCoroutine()
    {
        this.agent.enabled = true;
        // Puts the agent in the larva's current depth plane. The followingInProgress check keeps a
        // second call from starting a parallel run.
        this.agent.z = this.transform.position.z;
        if (this.agent == null || followingInProgress)
            yield break;
        
        base.StartCoroutine(StartFollowAnimationsSequenceCoroutine());
        this.followingInProgress = true;
        // A random 0–0.3 s delay before pathing.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.3f));
        this.agent.SetDestination(Globals.Vector3ToVector2(this.runAwayPosition), true);
        // One frame passes before currentSpeed is first read, so it is not checked in the same
        // frame the destination was set.
        yield return null;
        while (true)
        {
            // Ends when the agent reports zero speed or is within twice its stopping distance in
            // XY. Example: stoppingDistance 0.5 ends within 1 unit.
            if (this.agent.currentSpeed == 0f || Globals.Vector3DistanceXY(this.runAwayPosition, base.transform.position) <= this.agent.stoppingDistance * 2f)
            {
                this.followingInProgress = false;
                this.basePosition = this.transform.localPosition;
                this.agent.SetDestination(Globals.Vector3ToVector2(runAwayPosition + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0)), true);
                // Destroying the GameObject also stops this coroutine, so the loop does not fire
                // again after the object is gone.
                Destroy(gameObject);
            }
            yield return null;
        }
    }

    void FollowPosition()
    {
        // Picks a point near bulbBoy, jittered ±1.5 on y and ±0.5 on x.
        followRememberPosition = Globals.bulbBoy.transform.position;
        followRememberPosition.y += UnityEngine.Random.Range(-1.5f, 1.5f);
        followRememberPosition.x += UnityEngine.Random.Range(-0.5f, 0.5f);
    }

    void Update()
    {
        if (followingInProgress)
            return;

        time += Time.deltaTime;

        // The phase comes from base x, so larvae at different x bob out of step; y runs 1.3 times
        // faster, giving a looping path. Example: base x 1.6 gives a phase of 2 rad.
        float val = basePosition.x / 0.8f;
        floatingOffset.x = floatingDistance * Mathf.Sin(time + val);
        floatingOffset.y = floatingDistance * Mathf.Sin((time * 1.3f) + val);
        transform.localPosition = basePosition + floatingOffset;
    }
}
