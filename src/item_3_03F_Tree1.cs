/*
 * Targeting the tree makes the character urinate on it, with a stream whose length follows the
 * drink count. It then spawns up to five radishes while the camera looks at the spawn area. Urine
 * drops come from a pool of 35 instances created in AwakeItem and reused through their inUse
 * flags. Each spawn is handed to a radish's own Dry state, and the tree waits on the radishes'
 * shared spawn lock before returning the camera and zeroing the drink count.
 */
using UnityEngine;
using System.Collections;

public class item_3_03F_Tree1 : AItem {

    public static GameObject urinePrefab;

    /// <summary>
    /// Fixed pool; when every drop is in use, GetUrine yields null and that drop is skipped.
    /// </summary>
    public static mono_3_03F_Urine[] urineList = new mono_3_03F_Urine[35];
    void OnTarget() {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine() {
        Disable();

        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
        Globals.bulbBoy.animations.StartAnimation("pee_start", false, 0, true);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        Globals.bulbBoy.animations.StartAnimation("pee_loop", true, 0, true);

        item_3_03F_WaterDrink waterDrink = scene.items["WaterDrink"].GetComponent<item_3_03F_WaterDrink>();

        GameObject urineHelper = scene.globalHelpers["UrineHelper"];
        // Twenty more drops per drink after the first: drinkCount 1 gives 30 and 3 gives 70.
        int howLong = 30 + (waterDrink.drinkCount - 1) * 20;
        float dt = 0.0f;
        for (int i = 0; i < howLong; i++) {
            mono_3_03F_Urine u = GetUrine();
            if (u != null) {
                StartCoroutine(u.StartPissSequenceCoroutine(urineHelper));
                // Over the last 19 drops, the gap between drops lengthens by up to 0.2 s along a
                // bounce curve.
                if (i > howLong - 20) {
                    dt = 0.2f * iTween.easeInBounce(0, 1, ((float)i - (howLong - 20)) / 20.0f);
                }
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.03f, 0.06f) + dt);
        }

        Globals.bulbBoy.animations.StartAnimation("pee_reverse", false, 0, true);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        Globals.bulbBoy.animations.StartAnimation("fly_happy", true, 0, true);
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
        
        Vector3 camPos = Camera.main.transform.position;
        Vector3 helperPos = scene.globalHelpers["RadishSpawnCameraHelper"].transform.position;
        float flyTime = Globals.Vector3DistanceXY(helperPos, camPos) * 0.2f;
        
        scene.MoveCamera(helperPos, flyTime, iTween.EaseType.easeInOutSine, false, true, false, false);
        
        yield return new WaitForSeconds(flyTime);

        // Each drink marks a random slot out of five, and repeats can land on the same slot. For
        // example, 3 drinks may mark only 2 slots, and no more than five radishes ever spawn. Slot
        // i becomes spawn index i+1.
        bool[] radishTable = new bool[5];
        for (int i = 0; i < waterDrink.drinkCount; i++) {
            radishTable[UnityEngine.Random.Range(0, radishTable.Length)] = true;
        }


        for (int i = 0; i < radishTable.Length; i++) {
            if (radishTable[i] == true) {
                item_3_03F_Radish_A r = item_3_03F_Radish_A.GetRadish();
                if (r != null) {
                    r.spawnIndex = i + 1;
                    r.ChangeState(item_3_03F_Radish_A.State.Dry);
                    // One frame between hand-offs; the radishes' shared lock makes the spawns play
                    // in turn.
                    yield return null;
                }
            }
        }

        do {
            yield return null;
        } while (item_3_03F_Radish_A.spawnInProgress == true);

        yield return new WaitForSeconds(0.7f);

        scene.ReturnMoveCamera(flyTime, iTween.EaseType.easeInOutSine);

        yield return new WaitForSeconds(flyTime);

        scene.cameraFollowingX.EnableFollowing();
        scene.cameraFollowingY.EnableFollowing();

        // Zeroed here, so a new stream needs WaterDrink to raise the count again.
        waterDrink.drinkCount = 0;
    }
    
    /// <summary>
    /// Returns the first drop in the pool that is not in use, or null when all are busy.
    /// </summary>
    public static mono_3_03F_Urine GetUrine() {
        foreach (mono_3_03F_Urine urine in urineList) {
            if (urine.inUse == false) {
                return urine;
            }
        }
        return null;
    }

    public override GameObject GetStandHelper() {
        return helpers["StandHelper"];
    }

    void OnLogic() {
    }

    public override void AwakeItem() {
        urinePrefab = (GameObject)Resources.Load("Prefabs/3_03F_Fishing/Urine");

        for (int i = 0; i < urineList.Length; i++) {
            urineList[i] = Object.Instantiate(urinePrefab).GetComponent<mono_3_03F_Urine>();
        }
    }

    public override void RegisterItem() {
        Enable();
        onTarget += OnTarget;
        onLogic += OnLogic;
    }
}
