/*
 * Animates the aquarium. While it is empty, each logic call picks a random playback speed. After
 * the teeth are put in, it loops the dental animation instead. Targeting it makes bulbBoy play
 * better_not. PutTeethIn plays the fall-in, tells the Teeth item to finish its quest and disables
 * the aquarium. withTeeth is serialized, and OnDeserialized uses it to mark the grandpa stage
 * finished again after a load.
 */
using UnityEngine;
using System.Collections;

[DoNotSerializePublic]
public class item_0_01_Aquarium : AItem
{
    [SerializeThis]
    private bool withTeeth = false;

    void OnLogic()
    {
        if (!withTeeth)
        {
            // Each logic call draws a new speed from 0 to 1, so the fish move unevenly. This stops
            // once withTeeth is set.
            float timeScale = Random.Range(0.0f, 1.0f);
            animations.skeletonAnimation.timeScale = timeScale;       
        }
    }

    void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, BetterNotSequenceCoroutine());
    }

    void OnSceneStart()
    {
        if (!withTeeth)
        {
            animations.SetStartPose();
            animations.StartAnimation("idle_fish", true, 0, true);
    		// Seaweed plays on track 1 alongside the fish on track 0.
    		animations.StartAnimation("idle_seaweed", true, 1, true);
        }
        else
        {
            animations.SetStartPose();
            animations.StartAnimation("dental_idle_loop", true, 0, true);
            animations.StartAnimation("idle_seaweed", true, 1, true);
        }
    }

      // Called before any Start methods have been called
    public override void AwakeItem()
    {
    }
    
    // Called to register all the callbacks necessary for the item to work
    public override void RegisterItem()
    {
        this.onTarget += OnTarget;
        this.onLogic += OnLogic;
        this.onSceneStart += OnSceneStart;
    }

    public IEnumerator PutTeethInSequenceCoroutine()
    {
        // The speed stays fixed at 0.5 afterwards, because OnLogic skips the random speed once
        // withTeeth is true.
        animations.skeletonAnimation.timeScale = 0.5f;
        withTeeth = true;
        animations.SetStartPose();
        animations.StartAnimation("dental_fall_in", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        
        animations.SetStartPose();
        animations.StartAnimation("dental_idle_loop", true, 0, true);
        animations.StartAnimation("idle_seaweed", true, 1, true);

        scene_0_01_Main mainScene = (scene_0_01_Main)scene;
        item_0_01_Teeth teeth = mainScene.items["Teeth"].GetComponent<item_0_01_Teeth>();
        // The teeth quest finishes only after the dental loop has started. The aquarium is then
        // disabled so it can no longer be targeted.
        teeth.FinishTeethQuest();
        Disable();
        yield return null;
    }

    public void PutTeethIn()
    {
        Globals.StartCoroutineWithCursorManagement(this, PutTeethInSequenceCoroutine());
    }

    public IEnumerator BetterNotSequenceCoroutine()
    {
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("better_not", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();

        yield return null;
    }

    void OnDeserialized()
    {
        if(withTeeth)
        {
            scene_0_01_Main mainScene = (scene_0_01_Main)scene;
            // Restores the grandpa stage after a load, because FinishTeethQuest is not run again
            // then.
            mainScene.grandpaStage.IsFinished = true;
        }
    }
}
