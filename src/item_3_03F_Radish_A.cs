/*
 * Drives one radish through a state machine. A pooled radish waits hidden in NotUsed until a tree
 * spawn puts it in Dry, after which it floats in Flying, and each logic tick pushes it away from
 * the player's character and from other flying radishes. Pushing it past the scene edges sends it
 * off-screen and then back in from a random edge to its start point. Dropping it into the water
 * hands it to the fish, and bringing it near the frog's reach helper sends it to be eaten. All
 * radishes share a static list, a static frog reference and a static spawnInProgress flag, which
 * lets only one Dry spawn sequence run at a time.
 */
using UnityEngine;
using System;
using System.Collections;

public class item_3_03F_Radish_A : AItem {

    public enum State {
        NotUsed,
        Dry,
        Flying,
        FlyingInPlace,
        RandomNewPlace,
        Return,
        InWater,
        EatInProgress,
        Eaten,
        Spited
    }

    public MoveTo moveTo;

    /// <summary>
    /// Set by the tree before entering Dry. It selects the tree's SpawnRadishHelper and
    /// spawn_radish animation with the same number, so with the tree's five slots it is 1 to 5.
    /// </summary>
    public int spawnIndex = -1;
    /// <summary>
    /// Position at AwakeItem; every respawn and return flies back to this point.
    /// </summary>
    Vector3 startPosition;
    Vector3 basePosition;
    Vector3 floatingOffset;
    Vector3 runAwayTarget;
    /// <summary>
    /// Per-tick displacement subtracted from the position in OnLogic; it decays every tick, so a
    /// push fades out.
    /// </summary>
    Vector3 speed = Vector3.zero;
    static float floatingDistance = 0.2f;
    static float barkingDistance = 3.0f;
    static float runAwayDistance = 3.0f;
    static float radishDistance = 1.5f;
    bool runAway;

    /// <summary>
    /// Shared pool of radishes that are in the main scene. Every AwakeItem empties and nulls it and
    /// every RegisterItem adds to it, so all AwakeItem calls must run before any RegisterItem, or
    /// earlier entries are lost.
    /// </summary>
    public static System.Collections.Generic.List<item_3_03F_Radish_A> radishList = null;

    /// <summary>
    /// Serialized, so a restored radish keeps it. It is true from the start of a spawn until Dry is
    /// left, and GetRadish skips any radish that has it set.
    /// </summary>
    [SerializeThis]
    bool isDry = false;

    static npc_3_03F_Frog frog;

    /// <summary>
    /// Lock shared by all radishes. It is held while one Dry_Enter waits on the tree animation, so
    /// concurrent spawns run one after another; Tree1 polls it to know when spawning has finished.
    /// </summary>
    public static bool spawnInProgress = false;

    float time;
    bool onceForget = false;
    float runAwayTimescale;
    /// <summary>
    /// Once set by a nearby radish or by the character, it keeps the push going each tick until the
    /// character is more than 4 units away.
    /// </summary>
    bool runAwayInProgress2 = false;
    bool registered = false;

    //--------------------------
    public static item_3_03F_Radish_A GetRadish() {
        foreach (item_3_03F_Radish_A item in radishList) {
            if ((item_3_03F_Radish_A.State)item.GetState() == item_3_03F_Radish_A.State.NotUsed && item.isDry == false) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Travel time grows linearly with XY distance: a point 10 units away takes 1.6 seconds.
    /// </summary>
    float MoveTime(Vector3 t) {
        return Globals.Vector3DistanceXY(transform.position, t) * 0.16f;
    }

    void RandomRadishAppearence() {
        // Scale is 0.6 to 0.9 on x and y with z left at 1, and the tint is an equal gray of 0.7 to
        // 1 on all three channels.
        float initScale = UnityEngine.Random.Range(0.6f, 0.9f);
        Vector3 scale = new Vector3(initScale, initScale, 1.0f);
        transform.localScale = scale;

        float color = UnityEngine.Random.Range(0.7f, 1.0f);
        animations.skeletonAnimation.skeleton.r = color;
        animations.skeletonAnimation.skeleton.g = color;
        animations.skeletonAnimation.skeleton.b = color;
    }

    IEnumerator BarkAnimationSequenceCoroutine() {
        Globals.bulbBoy.animations.StartAnimation("bark", false, 0, true);
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        Globals.bulbBoy.animations.StartAnimation("fly_happy", true, 0, true);
    }

    //----------------------

    void FlyingInPlace_Enter() {
        Show();
    }

    /// <summary>
    /// Flies straight up at 0.08 s per unit, over 5 units or over 9. It takes 9 when the character
    /// is within 3 units of the point 5 units above and within 3 units horizontally. For example,
    /// with the character 2 right and 4 up, the distance is about 2.24, so the flight is 9 units
    /// over 0.72 s. Afterwards the radish resumes Flying.
    /// </summary>
    IEnumerator Spited_Enter() {
        meshes["spine_3_03F_water_spash"].GetComponent<MeshRenderer>().enabled = false;

        Vector3 startPos = transform.position;
        Vector3 pos = Vector3.zero;
        float progress = 0.0f;

        animations.StartAnimation("fly_loop1", true, 0, true);

        float dist = 5.0f;
        if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, startPos + new Vector3(0, dist, 0)) < 3.0f) {
            if (Mathf.Abs(Globals.bulbBoy.transform.position.x - startPos.x) < 3.0f) {
                dist = 9.0f;
            }
        }

        float time = 0.08f * dist;

        Show();

        do {
            Globals.IncrementProgress(ref progress, time, -1);

            // The sine of a quarter turn rises fast and levels at 1, so the radish slows as it
            // reaches dist.
            pos.y = Mathf.Sin(progress * Mathf.PI * 0.5f) * dist;
            transform.position = startPos + pos;

            yield return null;
        } while (progress < 1.0f);

        ChangeState(State.Flying);
    }

    void Eaten_Enter() {
        // Eating ends by returning the radish to the hidden pool, where GetRadish can pick it
        // again.
        ChangeState(State.NotUsed);
    }

    void InWater_Enter() {
        // The fish takes over from here; the radish stays InWater until the fish changes its
        // state.
        scene.npcs["Fish"].GetComponent<npc_3_03F_Fish>().GoToEatRadish(this);
    }

    /// <summary>
    /// Re-rolls the look, moves the radish to a random edge point and flies it back to
    /// startPosition before handing over to Return.
    /// </summary>
    IEnumerator RandomNewPlace_Enter() {
        Disable();
        RandomRadishAppearence();

        meshes["spine_3_03F_water_spash"].GetComponent<MeshRenderer>().enabled = false;

        Vector3 p = transform.position;
        // Integer Random.Range excludes its upper bound, so the roll is 1, 2 or 3. These give the
        // left edge or the right edge at x ±19.5 with y 3 to 14, or the top at y 16.4 with x
        // within ±16.
        switch (UnityEngine.Random.Range(1, 4)) {
            case 1:
                p.x = -19.5f;
                p.y = UnityEngine.Random.Range(3.0f, 14.0f);
                break;
            case 2:
                p.x = 19.5f;
                p.y = UnityEngine.Random.Range(3.0f, 14.0f);
                break;
            case 3:
                p.x = UnityEngine.Random.Range(-16.0f, 16.0f);
                p.y = 16.4f;
                break;
            default:
                Debug.Log("zle zakres losowania!!!!!!");
                break;
        }
        transform.position = p;

        moveTo.StartMove(startPosition, MoveTime(startPosition), false, 1, 1);
        // The wait equals the move time, so the state changes only once the radish has arrived.
        yield return new WaitForSeconds(MoveTime(startPosition));

        basePosition = startPosition;
        Show();

        ChangeState(State.Return);
    }

    IEnumerator Return_Enter() {
        Disable();

        moveTo.StartMove(startPosition, MoveTime(startPosition), false, 1, 1);
        yield return new WaitForSeconds(MoveTime(startPosition));

        basePosition = startPosition;

        ChangeState(State.Flying);
    }

    void NotUsed_Enter() {
        // NotUsed is the pooled resting state: the radish is only hidden here.
        Hide();
    }

    IEnumerator Dry_Exit() {
        // Clearing the flag on leaving Dry lets GetRadish choose this radish again after it next
        // returns to NotUsed.
        isDry = false;
        yield return null;
    }
    /// <summary>
    /// Waits for the shared lock, then marks the radish dry and hides the cursor. It waits out the
    /// tree's layer-2 animation, plays the numbered spawn animation, and moves the radish to the
    /// matching helper while keeping its own z. Then it releases the lock, shows the radish, and
    /// one frame later restores the cursor and enters Flying.
    /// </summary>
    IEnumerator Dry_Enter() {
        while (spawnInProgress == true) {
            yield return null;
        }

        spawnInProgress = true;
        // A restored radish that was already dry only gets shown. The lock is released on this path.
        if (isDry == true) {
            animations.SetStartPose();
            Show();
            spawnInProgress = false;
            yield break;
        }

        isDry = true;

        int idx = spawnIndex;
        CursorManager.showCursor = false;
        item_3_03F_Tree1 tree = scene.items["Tree1"].GetComponent<item_3_03F_Tree1>();

        // For example, spawnIndex 3 reads SpawnRadishHelper3 and plays spawn_radish3.
        string helper = "SpawnRadishHelper" + idx;
        Vector3 pos = tree.helpers[helper].transform.position;

        // Waiting for whatever already plays on tree layer 2 keeps the spawn animation from
        // cutting into it.
        yield return new WaitForSeconds(tree.animations.DurationToAnimationEnd(2));

        tree.animations.StartAnimation("spawn_radish" + idx, false, 2, true);

        yield return new WaitForSeconds(tree.animations.DurationToAnimationEnd(2));

        // The helper is read again after the animation, so its end position is used.
        pos = tree.helpers[helper].transform.position;
        pos.z = transform.position.z;
        transform.position = pos;
        // The lock is released before Show, which lets the next waiting radish start and lets
        // Tree1 move on.
        spawnInProgress = false;

        Show();

        animations.SetStartPose();

        yield return new WaitForEndOfFrame();

        CursorManager.showCursor = true;
        ChangeState(State.Flying);
    }

    void Idle_Enter() {
        basePosition = transform.position;
        time = 0.0f;
        floatingOffset = Vector3.zero;
        Enable();
    }

    void Idle_Update() {
        time += Time.deltaTime * 1.25f;

        float random = startPosition.x;

        floatingOffset.x = floatingDistance * Mathf.Sin(time + random);
        floatingOffset.y = floatingDistance * Mathf.Sin(time * 1.3f + random);

        transform.position = basePosition + floatingOffset;

        if (runAway) {
            if (Globals.Vector3DistanceXY(transform.position, Globals.bulbBoy.transform.position) > barkingDistance + runAwayDistance) {
                if (Globals.Vector3DistanceXY(startPosition, Globals.bulbBoy.transform.position) > barkingDistance) {
                    Vector3 raydir = startPosition - transform.position;
                    if (Physics2D.Raycast(transform.position, raydir, raydir.magnitude).collider == null) {
                        ChangeState(State.Return);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only while Flying and while no MoveTo move is running, which is shown by progress -1. A
    /// flying radish within 0.8 units takes precedence over the character within 3.2 units as the
    /// push source. dir points toward that source and speed is subtracted, so the radish drifts
    /// away from it.
    /// </summary>
    void OnLogic() {
        if ((State)GetState() == State.Flying && moveTo.progress == -1) {
            Vector3 bulbBoyPosition = Globals.bulbBoy.transform.position;

            item_3_03F_Radish_A other = null;
            foreach (item_3_03F_Radish_A item in radishList) {
                if (item != this && item.moveTo.progress == -1) {
                    if ((State)item.GetState() == State.Flying && Globals.Vector3DistanceXY(item.transform.position, transform.position) < 0.8f) {
                        other = item;
                        break;
                    }
                }
            }

            Vector3 dir = Vector3.zero;
            if (other != null) {
                runAwayInProgress2 = true;
                dir = other.transform.position - transform.position;
                dir = dir.normalized;
                dir.z = 0;
            }
            else if (Globals.Vector3DistanceXY(bulbBoyPosition, transform.position) < 3.2f || runAwayInProgress2) {
                runAwayInProgress2 = true;
                dir = bulbBoyPosition - transform.position;
                dir = dir.normalized;
                dir.z = 0;

                if (onceForget == false) {
                    Globals.bulbBoy.dreamHints.ForgetDream("image_3_03F_hint1_bark_radish");
                    onceForget = true;
                }
            }

            // Casts 1 unit along the push direction against layer 10. If something is hit, x is
            // mirrored and a 3.5-unit eased move starts instead. For example, dir (0.6, 0.8)
            // becomes (-0.6, 0.8), and the target is the position plus (-2.1, 2.8).
            RaycastHit2D rh = Physics2D.Raycast(transform.position, -dir, 1, 1 << 10);  // radish
            if (rh.collider != null) {
                dir.x *= -1;
                runAwayTarget = transform.position + dir * 3.5f;
                moveTo.easeType = iTween.EaseType.easeInOutSine;
                moveTo.StartMove(runAwayTarget, MoveTime(runAwayTarget), false, 1, 1);
            }
            else if (runAwayInProgress2) {
                // Push at 5 units per second: at 60 fps that is about 0.083 units per tick.
                speed = dir * Time.deltaTime * 5;
            }

            if (Globals.Vector3DistanceXY(bulbBoyPosition, transform.position) > 4.0f) {
                runAwayInProgress2 = false;
            }

            transform.position -= speed;
            // Shrinks by deltaTime/0.5 each tick, about 3.3% at 60 fps, so a push dies out with a
            // time constant of roughly half a second.
            speed *= (1.0f - Time.deltaTime / 0.5f);

            Vector3 target;
            // Leaving the edges is checked before the water.
            if (IsTargetOutside(out target)) {
                StartCoroutine(RunAwaySequenceCoroutine(target));
            }
            else if (IsInWater(out target)) {
                StartCoroutine(DrownSequenceCoroutine(target));
            }

            // The frog flag is set together with the state change, so only one radish at a time
            // flies to the frog.
            if ((scene = GameSceneManager.mainScene) != null && !frog.IsFull() && frog.radishFlyToReachHelper == false && Globals.Vector3DistanceXY(frog.helpers["ReachHelper"].transform.position, transform.position) < 4.0f) {
                frog.radishFlyToReachHelper = true;
                ChangeState(State.EatInProgress);
                StartCoroutine(FlyToFrogSequenceCoroutine(frog.helpers["ReachHelper"].transform.position));
            }
        }
    }

    /// <summary>
    /// True when the radish is between the left and right water helpers in x and below the surface
    /// helper. The target keeps x and drops to the left helper's height.
    /// </summary>
    bool IsInWater(out Vector3 target) {
        target = transform.position;
        if (target.x > scene.globalHelpers["LeftWaterHelper"].transform.position.x) {
            if (target.x < scene.globalHelpers["RightWaterHelper"].transform.position.x) {
                if (target.y < scene.globalHelpers["SurfaceWaterHelper"].transform.position.y) {
                    target.y = scene.globalHelpers["LeftWaterHelper"].transform.position.y;
                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Flags |x| &gt; 16 or y &gt; 14 and pushes the target further out: (17, 15) becomes (21, 19).
    /// There is no lower limit.
    /// </summary>
    bool IsTargetOutside(out Vector3 target) {
        target = transform.position;
        bool result = false;
        if (target.x < -16) {
            target.x = -21;
            result = true;
        }
        else if (target.x > 16) {
            target.x = 21;
            result = true;
        }

        if (target.y > 14) {
            target.y = 19;
            result = true ;
        }

        return result;
    }

    /// <summary>
    /// Flies to the reach helper at 4 units per second. Then, unless the frog is full, it waits
    /// until the frog is Idle and switches it to EatRadish.
    /// </summary>
    IEnumerator FlyToFrogSequenceCoroutine(Vector3 target) {
        float time = Globals.Vector3DistanceXY(transform.position, target) / 4.0f;

        moveTo.StartMove(target, time, false, 1, 1);
        yield return new WaitForSeconds(time);

        npc_3_03F_Frog frog = scene.npcs["Frog"].GetComponent<npc_3_03F_Frog>();
        if (frog.IsFull() == false) {
            do {
                yield return null;
            } while ((npc_3_03F_Frog.State)frog.GetState() != npc_3_03F_Frog.State.Idle);
            frog.ChangeState(npc_3_03F_Frog.State.EatRadish);
        }
    }

    /// <summary>
    /// Exits at 4 units per second toward the off-screen point, then starts a random re-entry.
    /// </summary>
    public IEnumerator RunAwaySequenceCoroutine(Vector3 target) {
        float time = Globals.Vector3DistanceXY(transform.position, target) / 4.0f;

        moveTo.StartMove(target, time, false, 1, 1);
        yield return new WaitForSeconds(time);

        ChangeState(State.RandomNewPlace);
    }

    IEnumerator DrownSequenceCoroutine(Vector3 target) {
        float time = Globals.Vector3DistanceXY(transform.position, target) / 3.0f; // powinno byc /4.0f lecz to sprawia ze rzucana czesc za daleko wchodzi w wode 

        moveTo.StartMove(target, time, false, 1, 1);
        yield return new WaitForSeconds(time);

        ChangeState(State.InWater);
    }

    bool IsMothdogNear() {
        return Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < barkingDistance;
    }

    /// <summary>
    /// Runs for the radish's whole life from RegisterItem. Each pass plays drown_loop with the
    /// splash while InWater, or otherwise one of fly_loop1 to fly_loop3 at 0.4 to 0.6 time scale.
    /// It then waits for that animation to end, so a state change shows only at the next pass.
    /// </summary>
    IEnumerator LoopSequenceCoroutine() {
        while (true) {
            State s = (State)GetState();
            if (s == State.InWater) {
                animations.SetStartPose();
                animations.StartAnimation("drown_loop", false, 0, true);
                meshes["spine_3_03F_water_spash"].GetComponent<MeshRenderer>().enabled = true;
                meshes["spine_3_03F_water_spash"].GetComponent<AnimationsFramework>().StartAnimation("splash", true, 0, true);
            }
            else {
                animations.SetStartPose();
                animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
                string name = "fly_loop" + UnityEngine.Random.Range(1, 4);
                animations.StartAnimation(name, false, 0, true);
            }

            yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        }
    }

    /// <summary>
    /// Radishes outside the main scene never join the pool; the list is created on first use.
    /// </summary>
    public void InitRadishList() {
        if (scene != GameSceneManager.mainScene) {
            return;
        }

        if (radishList == null) {
            radishList = new System.Collections.Generic.List<item_3_03F_Radish_A>();
        }

        radishList.Add(this);
    }

    /// <summary>
    /// Records the placed position as both float base and return point. It also discards the shared
    /// list, which RegisterItem calls rebuild.
    /// </summary>
    public override void AwakeItem() {
        moveTo = GetComponent<MoveTo>();
        Initialize<State>();

        basePosition = transform.position;
        startPosition = transform.position;

        if (radishList != null) {
            radishList.Clear();
        }
        radishList = null;
    }

    public override void RegisterItem() {
        InitRadishList();
        RandomRadishAppearence();

        ChangeState(State.NotUsed);

        meshes["spine_3_03F_water_spash"].GetComponent<MeshRenderer>().enabled = false;

        if (scene == GameSceneManager.mainScene) {
            // The frog is cached only for the main scene, and OnLogic relies on it.
            frog = scene.npcs["Frog"].GetComponent<npc_3_03F_Frog>();
        }
        onLogic += OnLogic;

        StartCoroutine(LoopSequenceCoroutine());
    }
}
