/*
 * Sets up level 3_03F's main sub-scene. Start hides the bulb boy's splash mesh, loops
 * idle_movement and wings_fly on tracks 5 and 6, attaches his dream hints to Grandpa and starts
 * Subroom_Main. On the first fade-in, a successful load repeats that setup and sets isLoadingGame;
 * without a load, the intro runs instead. The intro is a scripted camera tour around the walking
 * earthworm that ends by enabling camera following, showing a thought bubble over the Boat, saving
 * and showing the cursor. Every fade-in restarts wings_fly and fly_happy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_3_03F_Main : SubGameScene
{
    void Start()
    {
        Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_03F_water_spash").gameObject.GetComponent<MeshRenderer>().enabled = false;

        Globals.bulbBoy.animations.StartAnimation("idle_movement", true, 5, true);
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
        Globals.bulbBoy.dreamHints.SetBodyToGameObject(npcs["Grandpa"], null, string.Empty, string.Empty, string.Empty, string.Empty, true, 1, 0.0f);
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
    }

    IEnumerator StartSequenceCoroutine()
    {
        npc_3_03F_Earthworm earthworm = npcs["Earthworm"].GetComponent<npc_3_03F_Earthworm>();
        earthworm.animations.SetStartPose();
        earthworm.animations.StartAnimation("move_0", false, 0, true);
        earthworm.animations.StopAnimations(-1);

        // A zero duration turns this first move into a jump to StartCameraHelper1.
        MoveCamera(globalHelpers["StartCameraHelper1"].transform.position, 0.0f, iTween.EaseType.linear, false, false, false, false);
        yield return new WaitForSeconds(2.5f);
        earthworm.animations.StartAnimation("idle_look_around", false, 0, true);
        // Waiting only 80% of the look-around lets the next pan start before that animation ends.
        yield return new WaitForSeconds(earthworm.animations.DurationToAnimationEnd(0) * 0.8f);
        MoveCamera(globalHelpers["StartCameraHelper2"].transform.position, 6.4f, iTween.EaseType.easeInOutSine, true, false, false, false);
        // The 0.2 s and 6.2 s waits add up to 6.4 s, the pan's length, so the next pan begins as
        // this one finishes.
        yield return new WaitForSeconds(0.2f);
        earthworm.ChangeState(npc_3_03F_Earthworm.State.Walk);
        yield return new WaitForSeconds(6.2f);
        MoveCamera(globalHelpers["StartCameraHelper3"].transform.position, 12.0f, iTween.EaseType.easeInOutSine, true, false, false, false);
        // This wait, like the next one, matches the duration of the camera move just started.
        yield return new WaitForSeconds(12.0f);
        ReturnMoveCamera(6.0f, iTween.EaseType.easeInOutSine);
        yield return new WaitForSeconds(6.0f);
        cameraFollowingX.EnableFollowing();
        cameraFollowingY.EnableFollowing();

        GameObject go = items["Boat"];
        Globals.bubblesManager.StartBubble("image_3_03F_thought_worm", go, BubbleManager.BubbleType.Thought, 2.5f, null, null, null, 0.0f, 0.0f);

        // The save happens only after the full intro, under the name AfterStartScene.
        Globals.SaveGame("AfterStartScene");

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
    }

    protected override void FadeInCompleted()
    {
        base.FadeInCompleted();
    }
    
    public override void OnRestarted()
    {        
        // On restart, larva state is reset through item_3_01_Larva's static method.
        item_3_01_Larva.ResetLarvae();
    }

    public override void BeginToFadeIn()
    {
        // LoadGame is tried only on the first fade-in, and on success isLoadingGame keeps the
        // intro from starting below.
        if (firstTime && Globals.LoadGame())
        {
            Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_03F_water_spash").gameObject.GetComponent<MeshRenderer>().enabled = false;

            Globals.bulbBoy.animations.StartAnimation("idle_movement", true, 5, true);
            Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
            
            this.isLoadingGame = true;
        }

        base.BeginToFadeIn();

        // isLoadingGame is read after base.BeginToFadeIn has run.
        if (firstTime && !isLoadingGame)
        {
            Globals.StartCoroutineWithCursorManagement(this, StartSequenceCoroutine());
        }

        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
        Globals.bulbBoy.animations.StartAnimation("fly_happy", true, 0, true);
    }

    public override void Logic()
    {
    }
}
