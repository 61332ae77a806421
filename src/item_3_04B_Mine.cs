/*
 * Drives the mine through a chain of states. From Disabled, a target only tries a kick, which the
 * blobfish answers with "mine_kick". Floating1 to Floating4 each fly the mine to the next
 * MineHelper and advance the state, and FloatingFinal throws it at the earthworm's eye hole. If
 * the Barrels item has left eyeHoleHuge set, the mine lodges: the earthworm takes the "with_mine"
 * skin, the barrels are disabled, canPressPilot is raised for the Pilot item and the game is
 * saved; otherwise the mine bounces back. OnDeserialized rebuilds the lodged look from
 * canPressPilot.
 */
using System.Collections;
using UnityEngine;

public class item_3_04B_Mine : AItem
{
    /// <summary>
    /// The field is static, so all instances share the value set by the latest AwakeItem, and
    /// RegisterItem needs it to be set before it hides the renderer.
    /// </summary>
    public static AnimationsFramework mineExplode;


    public enum State
    {
        Disabled,
        Floating1,
        Floating2,
        Floating3,
        Floating4,
        FloatingFinal
    }

    GameObject eyeHoleHelper;
    MoveTo moveTo;
    [SerializeThis]
    public bool canPressPilot = false;
    /// <summary>
    /// TryKickSequenceCoroutine sets this to true for the length of a kick attempt and then clears
    /// it.
    /// </summary>
    public bool tryKickInProgress = false;

    public override void AwakeItem()
    {
        Initialize<State>();
        mineExplode = meshes["spine_3_04B_explode"].GetComponent<AnimationsFramework>();
        moveTo = GetComponent<MoveTo>();
    }

    public void OnTarget()
    {
        npc_3_04B_Blobfish blobfish = scene.npcs["Blobfish"].GetComponent<npc_3_04B_Blobfish>();

        switch ((State)GetState())
        {
            case State.Disabled:
                Globals.StartCoroutineWithCursorManagement(this, TryKickSequenceCoroutine());
                break;
            case State.Floating1:
                Globals.StartCoroutineWithCursorManagement(this, FlyToHelperSequenceCoroutine(scene.globalHelpers["MineHelper1"]));
                break;
            case State.Floating2:
                Globals.StartCoroutineWithCursorManagement(this, FlyToHelperSequenceCoroutine(scene.globalHelpers["MineHelper2"]));
                break;
            case State.Floating3:
                Globals.StartCoroutineWithCursorManagement(this, FlyToHelperSequenceCoroutine(scene.globalHelpers["MineHelper3"]));
                break;
            case State.Floating4:
                Globals.StartCoroutineWithCursorManagement(this, FlyToHelperSequenceCoroutine(scene.globalHelpers["MineHelper4"]));
                break;
            case State.FloatingFinal:
                Globals.StartCoroutineWithCursorManagement(this, FlyToEyeSequenceCoroutine());
                break;
        }
    }

    /// <summary>
    /// Shows and enables the mine and starts its looping idle on track 0.
    /// </summary>
    void Floating1_Enter()
    {
        ShowAndEnable();
        animations.StartAnimation("idle", true, 0, true);
    }

    /// <summary>
    /// Disabled and FloatingFinal fall through to the default StandHelper, while each floating
    /// state has its own spot.
    /// </summary>
    public override GameObject GetStandHelper()
    {
        switch ((State)GetState())
        {
            case State.Floating1:
                return helpers["StandHelper1"];
            case State.Floating2:
                return helpers["StandHelper2"];
            case State.Floating3:
                return helpers["StandHelper3"];
            case State.Floating4:
                return helpers["StandHelper4"];
            default:
                return helpers["StandHelper"];
        }
    }

    float CalculateFloatTime(Vector3 target)
    {
        // Flight time is 0.7 s per unit of XY distance, so 10 units gives 7 s.
        return Globals.Vector3DistanceXY(this.transform.position, target) * 0.7f;
    }

    System.Collections.IEnumerator FlyToHelperSequenceCoroutine(GameObject helper)
    {
        // The mine is disabled for the flight so it cannot be targeted again until Enable runs at
        // the end.
        Disable();

        Vector3 startPos = transform.position;
        Globals.bulbBoy.animations.StartAnimation("hit_mine", false, 0, true);

        yield return new WaitForSeconds(0.7f);

        float flyTime = CalculateFloatTime(helper.transform.position);
        moveTo.easeType = iTween.EaseType.linearInExpoOut;
        moveTo.StartMove(helper.transform.position, flyTime, false, 1.0f, 0.75f);

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;

        // The state advances before the flight ends: for a 7 s flight, this happens after 7 × 0.75
        // − 0.5 = 4.75 s.
        yield return new WaitForSeconds((flyTime * 0.75f) - 0.5f);

        // Floating4 advances to FloatingFinal, and FloatingFinal itself is never advanced here.
        switch ((State)GetState())
        {
            case State.Floating1:
                ChangeState(State.Floating2);
                break;
            case State.Floating2:
                ChangeState(State.Floating3);
                break;
            case State.Floating3:
                ChangeState(State.Floating4);
                break;
            case State.Floating4:
                ChangeState(State.FloatingFinal);
                break;
        }
        Enable();
    }

    System.Collections.IEnumerator TryKickSequenceCoroutine()
    {
        tryKickInProgress = true;
        npc_3_04B_Blobfish blob = scene.npcs["Blobfish"].GetComponent<npc_3_04B_Blobfish>();

        Globals.bulbBoy.animations.StartAnimation("hit_mine", false, 0, true);

        yield return new WaitForSeconds(0.7f);

        blob.animationsBlobfishMine.StartAnimation("mine_kick", false, 3, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();

        yield return new WaitForSeconds(blob.animations.DurationToAnimationEnd(0));
        tryKickInProgress = false;
    }

    System.Collections.IEnumerator FlyToEyeSequenceCoroutine()
    {
        Vector3 startPos = transform.position;
        Globals.bulbBoy.animations.StartAnimation("hit_mine", false, 0, true);
        yield return new WaitForSeconds(0.7f);

        // The final throw is much faster: at 10 units it takes 7 × 0.09 = 0.63 s.
        float flyTime = CalculateFloatTime(eyeHoleHelper.transform.position) * 0.09f;

        moveTo.easeType = iTween.EaseType.linear;
        moveTo.StartMove(eyeHoleHelper.transform.position, flyTime, false, 1.0f, 1.0f);

        float camOffsetY = Camera.main.transform.position.y;
        StartCoroutine(scene.cameraMovement.MoveToSequenceCoroutine(new Vector3(2.5f, -1.0f * camOffsetY, 0.0f), iTween.EaseType.easeOutSine, flyTime, true, false));

        float waitTime = flyTime;
        // The target is refreshed every frame for flyTime seconds, so the mine keeps following the
        // eye hole helper as it moves.
        do
        {
            waitTime -= Time.deltaTime;
            yield return null;
            moveTo.moveTarget = eyeHoleHelper.transform.position;
        }
        while (waitTime > 0.0f);

        // From here the mine follows a bone, and this is turned off again only on a miss.
        GetComponent<BoneFollower>().enabled = true;
        npc_3_04B_Earthworm earthworm = scene.gameObject.GetComponent<scene_3_04B_Main>().earthworm;
        // eyeHoleHuge is set by the Barrels item during its drunken window.
        if (earthworm.eyeHoleHuge)
        {
            Globals.bulbBoy.dreamHints.ForgetDream("image_3_04B_hint04_use_mine");

            earthworm.canSpawnLarva = false; // forbid larva
            earthworm.eyeHoleHuge = false;
            earthworm.animations.SetStartPose();
            earthworm.animations.StartAnimation("hit_mine", false, 1, true);
            earthworm.animations.SetSkin("with_mine");
            yield return new WaitForSeconds(earthworm.animations.DurationToAnimationEnd(1));

            // The loose mine mesh is hidden because the earthworm now wears the "with_mine" skin.
            meshes["spine_3_04B_mina"].GetComponent<MeshRenderer>().enabled = false;
            Disable();

            earthworm.animations.SetStartPose();
            earthworm.animations.StartAnimation("idle", true, 0, true);

            // Disabling the barrels stops the drunken window from reopening, and Barrels also
            // checks canPressPilot before it re-enables itself.
            scene.items["Barrels"].GetComponent<item_3_04B_Barrels>().Disable();
            canPressPilot = true;

            Globals.SaveGame("MineInEarthwormEye");
        }
        else
        {
            earthworm.animations.StartAnimation("hit", false, 1, true);
            yield return new WaitForSeconds(earthworm.animations.DurationToAnimationEnd(1));

            GetComponent<BoneFollower>().enabled = false;

            moveTo.easeType = iTween.EaseType.easeOutExpo;
            // On a miss, the mine returns to its pre-hit position in five times the throw time,
            // for example 3.15 s after a 0.63 s throw.
            moveTo.StartMove(startPos, 5.0f * flyTime, false, 1.0f, 1.0f);

            // This camera pan mirrors the earlier one: −2.5 on X and +camOffsetY on Y.
            StartCoroutine(scene.cameraMovement.MoveToSequenceCoroutine(new Vector3(-2.5f, camOffsetY, 0.0f), iTween.EaseType.easeInOutSine, flyTime, false, true));

            // The mine stays disabled during the return so it cannot be hit mid-flight, and is
            // re-enabled when the return ends.
            Disable();
            yield return new WaitForSeconds(5.0f * flyTime);
            Enable();

            Globals.bulbBoy.animations.StartAnimation("better_not", false, 0, true);
        }

        // Both branches wait for the bulb boy's track 0 animation to end before resetting his
        // pose.
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
    }

    public override void RegisterItem()
    {
        // The mine starts hidden and in Disabled, so only the kick sequence can be reached from a
        // target.
        ChangeState(State.Disabled);
        eyeHoleHelper = scene.globalHelpers["EyeholeHelper"];
        Hide();
        mineExplode.GetComponent<MeshRenderer>().enabled = false;

        this.onTarget += OnTarget;
    }

    void OnDeserialized()
    {
        // The lodged look is not restored when the scene reports shouldRestoreLarvaFromExplosion.
        if (canPressPilot && !scene.GetComponent<scene_3_04B_Main>().shouldRestoreLarvaFromExplosion)
        {
            npc_3_04B_Earthworm e = scene.GetComponent<scene_3_04B_Main>().earthworm;
            e.animations.SetSkin("with_mine");
            meshes["spine_3_04B_mina"].GetComponent<MeshRenderer>().enabled = false;
            Disable();
            e.animations.StartAnimation("idle", true, 0, true);

            scene.items["Barrels"].GetComponent<item_3_04B_Barrels>().Disable();
        }
    }
}
