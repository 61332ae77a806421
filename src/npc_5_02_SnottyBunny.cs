/*
 * Controls a creature that waits by a hole and reacts to two player characters through several
 * coroutines running at once. RegisterItem starts an idle loop and a loop that watches the
 * bulb-boy character. OnLogic and the bark reaction start a chase of the mothdog. The chase ends
 * in one of three ways: the creature eats the mothdog, walks back to where it started, or settles
 * into eating moths. The coroutines share boolean flags such as followingMothdog,
 * returningFromFollow, eatMoths and loveInProgress, and each one checks them so it does not
 * override another's animations. GetStandHelper and OnTarget decide between a bark and a hug
 * interaction.
 */
using System.Collections;
using UnityEngine;


public class npc_5_02_SnottyBunny : AItem
{
    /// <summary>
    /// Serialized. Once true, SmellsBulbBoySequenceCoroutine exits and OnLogic no longer starts a
    /// chase. OnDeserialized restarts the eating loop when this flag comes back true.
    /// </summary>
    [SerializeThis]
    public bool eatMoths;
    /// <summary>
    /// Created and parented in AwakeItem. GetStandHelper moves it and returns it as a walk target.
    /// </summary>
    private GameObject myStandHelper;
    /// <summary>
    /// Set while a sequence owns the creature. While it is set, IdleSequenceCoroutine does not show
    /// the moths thought bubble.
    /// </summary>
    [SerializeThis]
    bool dontThinkAnymore = false;
    /// <summary>
    /// Set once the bulb boy passes the smell helper. While it is set, a bark cannot start a chase.
    /// </summary>
    bool snottyPreparedToAttackBB = false;
    bool eatBBinProgress = false;
    bool hugEventReceived = false;
    /// <summary>
    /// Set by the hug sequence. It ends EatMothsSequenceCoroutine and stops that coroutine from
    /// starting new eating animations.
    /// </summary>
    public bool loveInProgress = false;
    public bool returningFromFollow = false;
    /// <summary>
    /// Saved by StartOverrideBone and put back by StopOverrideBone, so the snot bone ends the
    /// attack at its pre-aim rotation.
    /// </summary>
    Vector3 startRotationEuler;
    /// <summary>
    /// Serialized. FollowMothdogSequienceCoroutine uses it as a re-entry guard, and the idle and
    /// smell loops pause their own animation changes while it or returningFromFollow is set.
    /// </summary>
    [SerializeThis]
    public bool followingMothdog = false;
    /// <summary>
    /// Set by the aim_start animation event. While it is set, the attack loop in
    /// EatMothdogSequenceCoroutine steers the bone toward the mothdog.
    /// </summary>
    bool aiming = false;


    /// <summary>
    /// Radius around StandHelper. Inside it the mothdog barks; outside it, GetStandHelper sends the
    /// mothdog to a point on this circle.
    /// </summary>
    static private float barkingDistance = 9.0f;


    /// <summary>
    /// Runs through onLogic, which is hooked up in RegisterItem. Example: with the creature at
    /// x=20, a mothdog at x=26 is under 27 and triggers a forced chase. While the creature eats
    /// moths, chases, or returns, nothing is triggered.
    /// </summary>
    void OnLogic()
    {
        if (!eatMoths && !followingMothdog && !returningFromFollow)
        {
            if (Globals.mothdog.transform.position.x < transform.position.x + 7.0f)
            {
                StartCoroutine(FollowMothdogSequienceCoroutine(true));
            }
        }
    }


    /// <summary>
    /// Polls once per frame. Crossing left of the smell helper arms the creature. Crossing back
    /// right disarms it. Coming within 0.2 of the attack helper while armed eats the bulb boy and
    /// ends the coroutine.
    /// </summary>
    IEnumerator SmellsBulbBoySequenceCoroutine()
    {
        dontThinkAnymore = true;
        snottyPreparedToAttackBB = false;

        GameObject snottySmellsBBHelper = scene.globalHelpers["SnottySmellsBulbBoy"];
        GameObject snottyAttackBBHelper = scene.globalHelpers["SnottyAttackBulbBoy"];

        while (true)
        {
            if (eatMoths)
            {
                yield break;
            }

            // During a chase or a return, all checks are skipped, so this loop never plays hole
            // animations over the chase.
            if (!followingMothdog && !returningFromFollow)
            {
                if (!snottyPreparedToAttackBB)
                {
                    if (Globals.bulbBoy.transform.position.x < snottySmellsBBHelper.transform.position.x)
                    {
                        snottyPreparedToAttackBB = true;
                        animations.StartAnimation("hole_aware", false, 0, true);
                        yield return new WaitForSeconds(
                            animations.DurationToAnimationEnd()
                        );
                        // Re-checked after the wait, because a chase may have started while
                        // hole_aware was playing.
                        if (!followingMothdog && !returningFromFollow)
                        {
                            animations.StartAnimation("hole_aware_loop", true, 0, true);
                        }
                    }
                }
                else
                {
                    if (Globals.bulbBoy.transform.position.x > snottySmellsBBHelper.transform.position.x)
                    {
                        eatBBinProgress = false;
                        snottyPreparedToAttackBB = false;

                        animations.StartAnimation("hole_aware_reverse", false, 0, true);
                        yield return new WaitForSeconds(
                            animations.DurationToAnimationEnd()
                        );
                        if (!followingMothdog && !returningFromFollow)
                        {
                            animations.StartAnimation("idle", true, 0, true);
                        }
                        // Only the retreat releases dontThinkAnymore. The attack branch ends the
                        // coroutine with the flag still set.
                        dontThinkAnymore = false;
                    }

                    // Example: with the attack helper at x=10, a bulb boy at 9.85 (distance 0.15)
                    // triggers the attack, but one at 9.7 does not.
                    if (Mathf.Abs(Globals.bulbBoy.transform.position.x - snottyAttackBBHelper.transform.position.x) < 0.2f)
                    {
                        dontThinkAnymore = true;
                        eatBBinProgress = true;
                        // The cursor stays hidden and both characters stay frozen until the
                        // sequence finishes, at the end of this branch.
                        CursorManager.showCursor = false;
                        Globals.bulbBoy.StopMove(true);
                        Globals.mothdog.StopMove(true);

                        Globals.mothdog.animations.StartAnimation("fear_loop", true);
                        // Track 1 layers the eeee_loop on top of the track 0 attack animation.
                        animations.StartAnimation("eeee_loop", true, 1, true);
                        animations.StartAnimation("hole_attack_bb", false, 0, true);

                        Globals.bulbBoy.UpdateHeadHelper(helpers["BulbBoyHeadHelper"]);

                        // The 0.1 s pause lets the attack start before the bulb boy's light scales
                        // over half a second.
                        yield return new WaitForSeconds(0.1f);
                        Globals.bulbBoy.lightManager.StartScale(11.0f, 11.0f, 0.5f);

                        yield return new WaitForSeconds(
                            animations.DurationToAnimationEnd()
                        );
                        // The bulb boy is stopped a second time after the attack animation, before
                        // the swallow.
                        Globals.bulbBoy.StopMove(true);
                        if (!followingMothdog && !returningFromFollow)
                        {
                            animations.SetStartPose();
                            animations.StartAnimation("swallow", false, 0, true);
                            yield return new WaitForSeconds(
                                animations.DurationToAnimationEnd()
                            );
                            // The game-over coroutine starts right after the swallow, so the bleh
                            // animation plays over it.
                            StartCoroutine(Globals.mothdog.StartGameOverSequenceCoroutine());
                            if (!followingMothdog && !returningFromFollow)
                            {
                                animations.SetStartPose();
                                animations.StartAnimation("bleh_bulbboy", false, 0, true);
                                yield return new WaitForSeconds(
                                    animations.DurationToAnimationEnd()
                                );
                                if (!followingMothdog && !returningFromFollow)
                                {
                                    animations.StartAnimation("idle", true, 0, true);
                                    yield return new WaitForSeconds(
                                        animations.DurationToAnimationEnd()
                                    );
                                }
                            }
                        }

                        // The cursor comes back one frame-end later. Breaking out here means the
                        // creature never smells the bulb boy again in this run.
                        yield return new WaitForEndOfFrame();
                        CursorManager.showCursor = true;
                        yield break;
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Returns null to refuse the walk. Otherwise it returns a fixed helper for the walking bulb
    /// boy, or a point on the barking circle. Example: with the center at (0,0) and the mothdog at
    /// (12,5), the distance is 13, which is above 9, so the helper goes to about (8.31, 3.46). Flip
    /// is -1 because 0 is not greater than 12. Within the 9-unit radius, the mothdog is stopped,
    /// turned, and OnTarget runs right away.
    /// </summary>
    public override GameObject GetStandHelper()
    {
      // When an item is pinned to the cursor, the bulb boy refuses, and null cancels the walk.
      if (CursorManager.pinnedItem != null)
      {
        Globals.bulbBoy.BetterNot(this, string.Empty, string.Empty);
        return null;
      }

        if (Globals.bulbBoy.name == "BulbBoyWalking_5_02")
        {
            return helpers["StandWalkingHelper"];
        }

        Vector3 center = helpers["StandHelper"].transform.position;
        int flip;
        if (center.x > Globals.mothdog.transform.position.x)
        {
            flip = 1;
        }
        else
        {
            flip = -1;
        }

        float distance = Globals.Vector3DistanceXY(Globals.mothdog.transform.position, center);

        if (distance > barkingDistance)
        {
            Vector3 direction = (Globals.mothdog.transform.position - center).normalized;
            // Z is cleared after normalizing, so the helper keeps the center's depth.
            direction.z = 0.0f;

            myStandHelper.transform.position = center + direction * barkingDistance;
            Vector3 s = myStandHelper.transform.localScale;
            // The x scale carries the facing (+1 or -1) that the mothdog should take when it
            // arrives.
            s.x = flip;
            myStandHelper.transform.localScale = s;

            return myStandHelper;
        }
        else
        {
            Globals.mothdog.StopMove(true);
            Globals.mothdog.moveSystem.FlipX(flip);

            OnTarget();

            return null;
        }
    }

    /// <summary>
    /// Also reached through onTarget. When the walking bulb boy is the actor, the hug runs only if
    /// inSnot is false. Any other actor makes the mothdog bark.
    /// </summary>
    void OnTarget()
    {
        if (Globals.bulbBoy.name == "BulbBoyWalking_5_02")
        {
            if (!item_5_02_SnotMoundLeft.inSnot)
            {
                Globals.StartCoroutineWithCursorManagement(this, HugAnimationSequenceCoroutine());
            }
        }
        else
        {
            Globals.StartCoroutineWithCursorManagement(this, BarkAnimationSequenceCoroutine());
        }
    }

    /// <summary>
    /// Callback for the bulb boy's snotty_hug_start event, registered in
    /// ChangeInteractToWalkingBulbBoy.
    /// </summary>
    void HugEvent()
    {
        hugEventReceived = true;
        animations.StartAnimation("hug_loop", true, 0, true);
    }

    /// <summary>
    /// loveInProgress is set first so the moth-eating loop stops starting new eats_moths passes
    /// during the hug.
    /// </summary>
    IEnumerator HugAnimationSequenceCoroutine()
    {
        loveInProgress = true;
        Globals.bulbBoy.animations.StartAnimation("laugh_big_start", false, 0, true);
        Globals.bubblesManager.StartBubble("image_5_02_thought_heart", Globals.bulbBoy.gameObject, BubbleManager.BubbleType.Thought, 2.4f);

        yield return new WaitForSeconds(2.4f);

        Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint11_hug");
        // These z changes, and the ones after the hug (-1.45 and -3.6), change the depth order of
        // the bulb boy and the creature while they are pressed together.
        Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -3.7f);

        // Disabling the item and clearing the eating obstacle come before the hug animation
        // starts.
        Disable();
        scene.GetComponent<scene_5_02_Main>().snottyEatingObstacle.SetActive(false);
        transform.position = Globals.Vector3WithZ(transform.position, -2.1f);

        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("snotty_bunny_hug", false, 0, true);

        yield return new WaitForSeconds(
            Globals.bulbBoy.animations.DurationToAnimationEnd()
        );

        // The walking mesh is hidden for the 3-second hold. A do-while subtracts frame time, so at
        // least one frame passes even if hugTime were zero.
        HideWalkingBulbBoy();

        float hugTime = 3.0f;
        do
        {
            hugTime -= Time.deltaTime;
            yield return null;
        }
        while (hugTime > 0.0f);

        ShowWalkingBulbBoy();
        Globals.bulbBoy.animations.StartAnimation("snotty_bunny_hug_reverse", false, 0, true);

        animations.StartAnimation("eats_moths", false, 0, true);

        yield return new WaitForSeconds(
            animations.DurationToAnimationEnd()
        );

        Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -1.45f);
        transform.position = Globals.Vector3WithZ(transform.position, -3.6f);

        animations.SetStartPose();
        animations.StartAnimation("love", false, 0, true);

        yield return new WaitForSeconds(
            animations.DurationToAnimationEnd()
        );

        animations.StartAnimation("love_loop", true, 0, true);

        Globals.bulbBoy.animations.StartAnimation("laugh", false, 0, true);

        yield return new WaitForSeconds(
            Globals.bulbBoy.animations.DurationToAnimationEnd()
        ); 
        Globals.bulbBoy.animations.SetStartPose();

        // After the love animation, the ending sequence starts, the door is enabled, the ending
        // obstacle is turned on, and the achievement is set. After that the coroutine simply ends.
        StartCoroutine(scene.GetComponent<scene_5_02_Main>().StartMothdogEndingCoroutineSequence());
        scene.items["Door"].GetComponent<item_5_02_Door>().Enable();
        scene.GetComponent<scene_5_02_Main>().snottyEndingObstacle.SetActive(true);

        Globals.SetAchievement("ACHIEVEMENT_3_BUNNY");
    }

    /// <summary>
    /// Half a second into the bark, a non-forced chase starts. It does not start if the creature is
    /// armed against the bulb boy, eating him, eating moths, or returning.
    /// FollowMothdogSequienceCoroutine itself ignores a second start.
    /// </summary>
    IEnumerator BarkAnimationSequenceCoroutine()
    {
        Globals.mothdog.animations.StartAnimation("bark", false, 0, true);
        yield return new WaitForSeconds(0.5f);

        if (!snottyPreparedToAttackBB && !eatBBinProgress && !eatMoths && !returningFromFollow)
        {
            StartCoroutine(FollowMothdogSequienceCoroutine(false));
        }

        yield return new WaitForSeconds(
            Globals.mothdog.animations.DurationToAnimationEnd()
        ); 
        // Once the rest of the bark animation has played, the mothdog goes back to its looping
        // flight animation.
        Globals.mothdog.animations.SetStartPose();
        Globals.mothdog.animations.StartAnimation("fly_happy", true, 0, true);
    }

    /// <summary>
    /// Faces the creature back (scale 1) and slides it left at a constant 1.5 units/s until it
    /// passes startPosition, then snaps it there. Example: 3 units from home takes 2 seconds.
    /// </summary>
    IEnumerator ReturnFromFollowMothdogSeqienceCoroutine(Vector3 startPosition)
    {
        returningFromFollow = true;
        followingMothdog = false;
        dontThinkAnymore = false;

        Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
        transform.localScale = scale;

        Vector3 followPosition = transform.position;
        float speedMax = 1.5f;
        Vector3 offset = new Vector3();
        while (true)
        {
            offset.x -= speedMax * Time.deltaTime;
            transform.position = followPosition + offset;

            if (transform.position.x < startPosition.x)
            {
                transform.position = startPosition;
                // Stops the track 1 eeee_loop that the chase started, then plays idle on track 0.
                animations.StopAnimations(1);
                animations.StartAnimation("idle", true, 0, true);
                Enable();
                returningFromFollow = false;
                yield break; 
            }
            yield return null;
        }
    }

    /// <summary>
    /// Override mode lets the coroutine's rotation drive the bone. The starting angle is saved
    /// first so it can be restored.
    /// </summary>
    void StartOverrideBone()
    {
        startRotationEuler = mono_5_02_SnotBone.registeredBone.transform.rotation.eulerAngles;
        mono_5_02_SnotBone.registeredBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Override;
    }

    /// <summary>
    /// Restores the saved angle before handing control back to the animation (Follow mode).
    /// </summary>
    void StopOverrideBone()
    {
        mono_5_02_SnotBone.registeredBone.transform.rotation = Quaternion.Euler(startRotationEuler);
        mono_5_02_SnotBone.registeredBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Follow;
    }

    /// <summary>
    /// The eating light and eye lights switch at duration 0. Each pass plays eats_moths_take once,
    /// then a random run of eats_moths. The bound Random.Range(1, 15) is drawn again on every
    /// check, so a run has at least one pass and at most 14.
    /// </summary>
    IEnumerator EatMothsSequenceCoroutine()
    {
        transform.FindChild("EatingLight").GetComponent<LightManager>().StartFadeIn(0.0f);
        transform.FindChild("Eye1Light").GetComponent<LightManager>().StartFadeOut(0.0f);
        transform.FindChild("Eye2Light").GetComponent<LightManager>().StartFadeOut(0.0f);

        animations.SetStartPose();
        while (true)
        {
            // New runs start only when the track is empty or showing eats_moths or idle, so other
            // animations are not cut off.
            if (animations.skeletonAnimation.AnimationName == null
                || animations.skeletonAnimation.AnimationName == "eats_moths"
                || animations.skeletonAnimation.AnimationName == "idle"
               )
            {
                if (!loveInProgress)
                {
                    animations.StartAnimation("eats_moths_take", false, 0, true);
                    yield return new WaitForSeconds(
                        animations.DurationToAnimationEnd()
                    );
                }

                for (int i = 0; i < Random.Range(1, 15); i++)
                {
                    if (!loveInProgress)
                    {
                        if (animations.skeletonAnimation.AnimationName == "eats_moths_take"
                            || animations.skeletonAnimation.AnimationName == "eats_moths"
                            )
                        {
                            animations.StartAnimation("eats_moths", true, 0, true);
                        }

                        yield return new WaitForSeconds(
                            animations.DurationToAnimationEnd()
                        );
                    }
                }
            }

            // The loop leaves only once a hug has started; until then it checks again each frame.
            if (loveInProgress)
            {
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Example camera target: creature at x=30, bulb boy at 22, moving offset 2 gives cameraX = 6,
    /// eased over 1 second after following is disabled.
    /// </summary>
    IEnumerator EatMothdogSequenceCoroutine()
    {
        dontThinkAnymore = true;

        scene.cameraFollowingX.DisableFollowing();

        float cameraX = transform.position.x - Globals.bulbBoy.transform.position.x - scene.cameraMovement.cameraOffsetMoving.x;
        StartCoroutine(
            scene.cameraMovement.MoveToSequenceCoroutine(
                new Vector3(cameraX, 0.0f, 0.0f), iTween.EaseType.easeOutSine, 1.0f
                )
        );

        // Stops any current dream bubble and disables dreams so no hint appears during the death.
        if (Globals.bulbBoy.dreamHints.CurrentDreamName() != string.Empty)
        {
            Globals.bubblesManager.StopBubble(Globals.bulbBoy.dreamHints.CurrentDreamName());
        }
        Globals.bulbBoy.dreamHints.SetDreamEnabled(false);

        Globals.mothdog.StopMove(true);

        animations.SetStartPose();
        animations.StartAnimation("attack_mothdog", false, 0, true);
        animations.StartAnimation("eeee_loop", true, 1, true);
        Globals.bulbBoy.animations.StartAnimation("fear_loop", true);

        // The attack length is read once at the start. The aiming loop runs for that long while
        // aim_start may flip aiming partway through.
        float attackTime = animations.DurationToAnimationEnd();
        float time = 0.0f;
        do
        {
            time += Time.deltaTime;

            if (aiming)
            {
                Vector3 dir = (Globals.mothdog.transform.position - mono_5_02_SnotBone.registeredBone.transform.position);
                // atan2 in degrees, negated. Example: dir (1,1) gives 45, target -45, so the bone
                // turns toward 135. A blend factor of deltaTime/0.1 is about 0.17 per frame at 60
                // fps.
                float target = Mathf.Atan2(dir.y, dir.x) * -180.0f / Mathf.PI;
                Vector3 rotate = Vector3.zero;
                rotate.z = Mathf.LerpAngle(mono_5_02_SnotBone.registeredBone.transform.rotation.eulerAngles.z, 180.0f + target, Time.deltaTime / 0.1f);
                mono_5_02_SnotBone.registeredBone.transform.rotation = Quaternion.Euler(rotate);
            }

            yield return null;
        }
        while (time < attackTime);

        // Past the eat-to-right helper, the creature faces back (scale 1) for the swallow.
        if (transform.position.x > scene.globalHelpers["SnottyBunnyEatToRightHelper"].transform.position.x)
        {
            Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
            transform.localScale = scale;
        }
        StopOverrideBone();

        // Waits out whatever is left of attack_mothdog after the timed loop.
        yield return new WaitForSeconds(
            animations.DurationToAnimationEnd()
        );

        animations.SetStartPose();
        animations.StartAnimation("swallow", false, 0, true);
        yield return new WaitForSeconds(
            animations.DurationToAnimationEnd()
        );

        StartCoroutine(Globals.mothdog.StartGameOverSequenceCoroutine());

        animations.SetStartPose();
        animations.StartAnimation("bleh_mothdog", false, 0, true);
        yield return new WaitForSeconds(
            animations.DurationToAnimationEnd()
        );

        animations.StartAnimation("idle", true, 0, true);
        yield return new WaitForSeconds(
            animations.DurationToAnimationEnd()
        );
    }

    /// <summary>
    /// A second start while chasing returns at once. The creature faces the other way (scale -1)
    /// and accelerates at 1.6 units/s² up to 1.5 units/s, reaching full speed after about 0.94 s.
    /// </summary>
    IEnumerator FollowMothdogSequienceCoroutine(bool forceAttack)
    {
        if (followingMothdog)
        {
            yield break;
        }

        dontThinkAnymore = true;

        AddSaltEvent();

        followingMothdog = true;

        animations.SetStartPose();
        animations.StartAnimation("eeee_loop", true, 1, true);
        animations.StartAnimation("idle", true, 0, true);

        Vector3 scale = new Vector3(-1.0f, 1.0f, 1.0f);
        transform.localScale = scale;

        GameObject barrierHelper = scene.globalHelpers["SnottyBunnyBarrier"];
        GameObject standHelper = helpers["StandHelper"];

        float speed = 0.0f;
        float speedMax = 1.5f;
        float accelerate = 1.6f;
        Vector3 startPosition = transform.position;
        Vector3 offset = new Vector3();
        while (true)
        {
            speed += accelerate * Time.deltaTime;
            if (speed > speedMax)
            {
                speed = speedMax;
            }

            offset.x += speed * Time.deltaTime;
            transform.position = startPosition + offset;

            // Passing 1.5 units beyond the bulb boy calls off the chase, unless the moths are in
            // the SnottyTrap state.
            if (transform.position.x > Globals.bulbBoy.transform.position.x + 1.5f
                && (npc_5_02_Moths.State)scene.npcs["Moths"].GetComponent<npc_5_02_Moths>().GetState() != npc_5_02_Moths.State.SnottyTrap)
            {
                StartCoroutine(ReturnFromFollowMothdogSeqienceCoroutine(startPosition));
                yield break;
            }


            // At the barrier, moths in the trap switch the creature to eating. That sets eatMoths,
            // turns on its collider, makes it face back, and turns on the eating obstacle.
            // Otherwise it walks home.
            if (transform.position.x > barrierHelper.transform.position.x)
            {
                if (scene.GetComponent<scene_5_02_Main>().moths.inSnottyTrap)
                {
                    Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint04_snotty_to_moths");
                    eatMoths = true;
                    transform.FindChild("Collider").gameObject.GetComponent<BoxCollider>().enabled = true;
                    Vector3 newscale = new Vector3(1.0f, 1.0f, 1.0f);
                    transform.localScale = newscale;
                    scene.GetComponent<scene_5_02_Main>().snottyEatingObstacle.SetActive(true);

                    StartCoroutine(EatMothsSequenceCoroutine());
                }
                else
                {
                    StartCoroutine(ReturnFromFollowMothdogSeqienceCoroutine(startPosition));
                    yield break;
                }

                // Only the moth branch clears followingMothdog here. The return branch clears it
                // inside ReturnFromFollowMothdogSeqienceCoroutine.
                followingMothdog = false;
                yield break;
            }

            // This check comes after the two exits, so a forced attack still yields to the barrier
            // and bulb-boy checks on its first frame.
            if (forceAttack || Globals.Vector3DistanceXY(standHelper.transform.position, Globals.mothdog.transform.position) < 5.0f)
            {
                // The chase coroutine yields on what the cursor-managed wrapper returns, then
                // ends.
                yield return Globals.StartCoroutineWithCursorManagement(
                    this, EatMothdogSequenceCoroutine()
                );
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Runs on aim_start. Override mode must be set before aiming, or the bone rotation written in
    /// EatMothdogSequenceCoroutine would have no effect.
    /// </summary>
    void AimEvent()
    {
        StartOverrideBone();
        aiming = true;
    }

    /// <summary>
    /// Runs on remove_mothdog and hides the mothdog's body mesh at the moment it is swallowed.
    /// </summary>
    void RemoveMothdogEvent()
    {
        Globals.mothdog.transform.FindChild("Mesh").FindChild("spine_5_02_mothdog").GetComponent<MeshRenderer>().enabled = false;
    }

    /// <summary>
    /// Runs on remove_bulbboy and hides only the bulb boy's head mesh.
    /// </summary>
    void RemoveBulbBoyEvent()
    {
        Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_5_02_bulbboy_head").GetComponent<MeshRenderer>().enabled = false;
    }

    /// <summary>
    /// Used during the hug hold, while the combined hug animation shows both characters.
    /// </summary>
    void HideWalkingBulbBoy()
    {
        Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_5_02_bulbboy").GetComponent<MeshRenderer>().enabled = false;
    }

    void ShowWalkingBulbBoy()
    {
        Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_5_02_bulbboy").GetComponent<MeshRenderer>().enabled = true;
    }

    /// <summary>
    /// Works only while this scene is the active sub-scene. Each second spent idle has a 20 in 100
    /// chance to play salt on track 2. A 15–30 s countdown, paused during a chase or a return,
    /// shows the moths thought bubble.
    /// </summary>
    IEnumerator IdleSequenceCoroutine()
    {
        animations.SetStartPose();
        animations.StartAnimation("hole_aware", false, 0, true);
        animations.SetStartPose();
        animations.StartAnimation("idle", true, 0, true);
        animations.StartAnimation("salt_idle", true, 2, true);

        float bubbleTime = UnityEngine.Random.Range(15.0f, 30.0f);
        float time = 0.0f;
        while (true)
        {
            if (scene == GameSceneManager.actualSubScene)
            {
                time += Time.deltaTime;

                if (!followingMothdog && !returningFromFollow)
                {
                    bubbleTime -= Time.deltaTime;
                }

                if (time > 1.0f && !followingMothdog && !returningFromFollow
                    && animations.skeletonAnimation.AnimationName == "idle")
                {
                    time = 0.0f;
                    if (UnityEngine.Random.Range(0, 100) < 20)
                    {
                        animations.StartAnimation("salt", false, 2, true);
                        // Waits for track 2 specifically, so the salt animation finishes before
                        // salt_idle resumes.
                        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));
                        animations.StartAnimation("salt_idle", true, 2, true);
                    }
                }

                if (!dontThinkAnymore && (bubbleTime < 0.0f) && !followingMothdog && !eatBBinProgress && !returningFromFollow)
                {
                    // The timer is redrawn before the bubble shows, so the next bubble comes 15–30
                    // s later.
                    bubbleTime = UnityEngine.Random.Range(15.0f, 30.0f);
                    Globals.bubblesManager.StartBubble("image_5_02_thought_moths", gameObject, BubbleManager.BubbleType.Thought, 3.0f);
                }

                // Any animation other than idle or salt removes the thought bubble.
                if (animations.skeletonAnimation.AnimationName != "idle"
                    && animations.skeletonAnimation.AnimationName != "salt"
                )
                {
                    Globals.bubblesManager.StopBubble("image_5_02_thought_moths");
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Makes the walking bulb boy the interactor and hooks its snotty_hug_start event to HugEvent.
    /// </summary>
    public void ChangeInteractToWalkingBulbBoy()
    {
        bulbBoyToInteract = Globals.bulbBoy;
        Globals.bulbBoy.animations.AddEventCallback("snotty_hug_start", HugEvent);
    }

    /// <summary>
    /// Runs on remove_salt and hides the registered salt object. AddSaltEvent shows it again, both
    /// on add_salt and at the start of a chase.
    /// </summary>
    void RemoveSaltEvent()
    {
        mono_5_02_Salt.registeredGameObject.SetActive(false);
    }

    void AddSaltEvent()
    {
        mono_5_02_Salt.registeredGameObject.SetActive(true);
    }

    /// <summary>
    /// Runs before RegisterItem. It creates the movable stand helper and keeps the collider off
    /// until moth eating turns it on.
    /// </summary>
    public override void AwakeItem()
    {
        eatMoths = false;
        myStandHelper = new GameObject();
        myStandHelper.name = "StandHelper_SnottyBunny";
        myStandHelper.transform.parent = this.transform;

        transform.FindChild("Collider").gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Registers the animation callbacks, starts the idle and bulb-boy watch loops, and hooks
    /// OnLogic and OnTarget.
    /// </summary>
    public override void RegisterItem()
    {
        animations.AddEventCallback("remove_salt", RemoveSaltEvent);
        animations.AddEventCallback("add_salt", AddSaltEvent);
        animations.AddEventCallback("remove_mothdog", RemoveMothdogEvent);
        animations.AddEventCallback("remove_bulbboy", RemoveBulbBoyEvent);
        animations.AddEventCallback("aim_start", AimEvent);

        StartCoroutine(IdleSequenceCoroutine());
        StartCoroutine(SmellsBulbBoySequenceCoroutine());
        onLogic += OnLogic;
        onTarget += OnTarget;
    }

    /// <summary>
    /// When eatMoths comes back true, resets the pose and restarts the eating loop.
    /// </summary>
    void OnDeserialized()
    {
        if (eatMoths)
        {
            animations.SetStartPose();
            StartCoroutine(EatMothsSequenceCoroutine());            
        }
    }
}
