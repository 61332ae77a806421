/*
 * Scripts the blobfish that holds the Mine item. RegisterItem caches the mine, hooks the mine
 * mesh's mine_remove event to SpawnMineEvent and starts an idle/blink loop. A plain mollusk gets a
 * refusal. The roasted one makes it eat, plays mine_give on the mine mesh half way through, and
 * disables further interaction. OnLogic plays a scared reaction when a chasing larva comes near.
 * OnDeserialized replays the eaten state quickly after loading, and isDeserializing lets
 * SpawnMineEvent keep the mine's saved state.
 */
using System;
using System.Collections;

using UnityEngine;

public class npc_3_04B_Blobfish : AItem
{
    /// <summary>
    /// Saved flag. It drives the fast replay in RestoreGameSequenceCoroutine and keeps
    /// ScaredSequenceCoroutine from re-enabling the blobfish.
    /// </summary>
    [SerializeThis]
    private bool eatenRoastedMullusk;
    private bool scaredInProgress;

    /// <summary>
    /// Cached in RegisterItem; OnLogic and the roasted sequence read it, so RegisterItem must run
    /// first.
    /// </summary>
    private item_3_04B_Mine mine;
    private bool isDeserializing;
    public AnimationsFramework animationsBlobfishMine;

    public void UseRoastedMulluskOnMe()
    {
        Globals.StartCoroutineWithCursorManagement(this, UseRoastedMulluskSequenceCoroutine());
    }

    public void UseMulluskOnMe()
    {
        Globals.StartCoroutineWithCursorManagement(this, UseMulluskSequenceCoroutine());
    }

    IEnumerator UseMulluskSequenceCoroutine()
    {
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("snail_give_blob", false, 0);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
        // Body clips use separate tracks: the refusal on 2 and the idle or speech on 5. The wait
        // reads track 2, where nope plays.
        animations.StartAnimation("nope", false, 2);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));
        animations.SetStartPose();
        animations.StartAnimation("speak2", true, 5);
        Globals.bubblesManager.StartBubble("image_3_04B_prepare_snail", gameObject, BubbleManager.BubbleType.Speach, 2f);
        yield return new WaitForSeconds(2f);
        animations.SetStartPose();
        animations.StartAnimation("idle", true, 5);
        yield break;
    }

    IEnumerator ReleaseMineSequenceCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Clears the looping idle_mine started on track 5 before the hand-over clip plays on track
        // 0.
        animationsBlobfishMine.StopAnimations(5);
        animationsBlobfishMine.StartAnimation("mine_give", false, 0);
        yield break;
    }

    IEnumerator UseRoastedMulluskSequenceCoroutine()
    {
        // Both the blobfish and the mine are disabled at once, so neither can be used during the
        // sequence.
        Disable();
        mine.Disable();
        Globals.bulbBoy.animations.StartAnimation("snail_roasted_give", false, 0);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        yield return new WaitForEndOfFrame();
        // The cursor is shown again after bulbBoy's hand-over, so the long eating that follows
        // plays with the cursor visible.
        CursorManager.showCursor = true;
        eatenRoastedMullusk = true;
        animations.StopAnimations(5);
        animations.StartAnimation("startpose", false, 0);
        animations.SetTimeScale(0.5f);
        animations.StartAnimation("eat_loop", true, 0);
        // Eating lasts fifteen eat_loop lengths at half speed, and the mine is released half way.
        // Example: a reported 0.8 s gives 12 s of eating, with the mine released at 6 s.
        float time = animations.DurationToAnimationEnd(0) * 15;
        
        

        StartCoroutine(ReleaseMineSequenceCoroutine(time/2));
        yield return new WaitForSeconds(time);

        animations.StartAnimation("startpose", false, 0);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("spit", false, 0);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("idle", true, 5);
        yield break;
    }

    /// <summary>
    /// Uses a separate stand spot only while RoastedMullusk is the pinned item.
    /// </summary>
    public override GameObject GetStandHelper()
    {
        if (CursorManager.pinnedItem != null && CursorManager.pinnedItem.name == "RoastedMullusk")
            return helpers["StandHelper_Roasted"];
        else
            return helpers["StandHelper"];
    }

    void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    /// <summary>
    /// With no item used, bulbBoy asks for the mine, then the blobfish refuses and asks for a
    /// snail.
    /// </summary>
    IEnumerator TargetSequenceCoroutine()
    {
        Globals.bubblesManager.StartBubble("image_3_04B_giveme_mine", Globals.bulbBoy.gameObject, BubbleManager.BubbleType.Speach, 2f);
        Globals.bulbBoy.animations.StartAnimation("speak", true, 0);
        yield return new WaitForSeconds(2f);
        Globals.bulbBoy.animations.SetStartPose();
        animations.StartAnimation("nope", false, 2);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));
        animations.SetStartPose();
        animations.StartAnimation("speak", true, 5);
        Globals.bubblesManager.StartBubble("image_3_04B_giveme_snail", gameObject, BubbleManager.BubbleType.Speach, 2f);  
        yield return new WaitForSeconds(2f);
        animations.SetStartPose();
        animations.StartAnimation("idle", true, 5);   
        yield break;
    }

    void SpawnMineEvent()
    {
        Disable();
        // The mine's state is read before it is forced to Floating1. During a load, a saved state
        // other than Disabled is then re-applied, so the forced change does not overwrite it.
        item_3_04B_Mine.State mineState = (item_3_04B_Mine.State)scene.items["Mine"].GetComponent<item_3_04B_Mine>().GetState();
        mine.Disable();
        scene.items["Mine"].GetComponent<item_3_04B_Mine>().ChangeState(item_3_04B_Mine.State.Floating1);

        if (isDeserializing && mineState != item_3_04B_Mine.State.Disabled)
            scene.items["Mine"].GetComponent<item_3_04B_Mine>().ChangeState(mineState);

        // Saves under "GaveMine" after every mine release, whether live or replayed.
        Globals.SaveGame("GaveMine");
    }

    /// <summary>
    /// A blink plays on track 6 every 3–10 s, but only while idle is the current clip.
    /// </summary>
    IEnumerator LoopIdleSequenceCoroutine()
    {
        animations.StartAnimation("idle", true, 5);
        animationsBlobfishMine.StartAnimation("idle_mine", true, 5);
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 10f));
            if (animations.skeletonAnimation != null && animations.skeletonAnimation.AnimationName == "idle")
            {
                animations.StartAnimation("blink", false, 6);
                yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
            }
        }
    }

    IEnumerator ScaredSequenceCoroutine()
    {
        scaredInProgress = true;
        // This local shadows the mine field. The item's enable state is stored before disabling so
        // it can be restored after the scare.
        item_3_04B_Mine mine = scene.items["Mine"].GetComponent<item_3_04B_Mine>();
        Disable();
        bool oldMineEnable = mine.IsItemEnabled();
        mine.Disable();
        item_3_04B_Mine.State mineState = (item_3_04B_Mine.State)scene.items["Mine"].GetComponent<item_3_04B_Mine>().GetState();
        // When the mine reports Disabled, the mine mesh plays scared and idle_mine together with
        // the body; otherwise only the body animates.
        if (mineState == item_3_04B_Mine.State.Disabled)
        {
            animations.SetStartPose();
            animationsBlobfishMine.SetStartPose();
            animations.StartAnimation("scared", false, 0);
            animationsBlobfishMine.StartAnimation("scared", false, 0);
        }
        else
        {
            animations.SetStartPose();
            animations.StartAnimation("scared", false, 0);
        }
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        if (mineState == item_3_04B_Mine.State.Disabled)
        {
            animations.SetStartPose();
            animationsBlobfishMine.SetStartPose();
            animations.StartAnimation("idle", true, 5);
            animationsBlobfishMine.StartAnimation("idle_mine", true, 5);
        }
        else
        {
            animations.SetStartPose();
            animations.StartAnimation("idle", true, 5);
        }

        // The blobfish comes back only if it has not eaten, and the mine only if it was enabled
        // before.
        if (!eatenRoastedMullusk)
            Enable();
        if (oldMineEnable)
            mine.Enable();

        scaredInProgress = false;
    }

    void OnLogic()
    {
        // Checks each chasing larva. One within 7 XY units starts a scare unless the mine is
        // trying a kick; scaredInProgress blocks new scares once one is running.
        if (scaredInProgress)
            return;
        foreach (item_3_01_Larva larva in npc_3_04B_Eelpout.larvaeChasing)
        {
            if (Globals.Vector3DistanceXY (larva.transform.position, transform.position) < 7 && !mine.tryKickInProgress)
            {
                StartCoroutine(ScaredSequenceCoroutine());
            }
        }
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        // The mine mesh animator is fetched before the event hook and idle loop, both of which use
        // it.
        mine = scene.items["Mine"].GetComponent<item_3_04B_Mine>();
        animationsBlobfishMine = meshes["image_3_04B_blobfish_mine"].GetComponent<AnimationsFramework>();
        animationsBlobfishMine.AddEventCallback("mine_remove", SpawnMineEvent);
        StartCoroutine(LoopIdleSequenceCoroutine());
        this.onTarget += OnTarget;	
        this.onLogic += OnLogic;
    }

    IEnumerator RestoreGameSequenceCoroutine()
    {
        // A scale of 100 makes mine_give finish almost at once, restoring the eaten state. The
        // normal speeds come back only after the mine clip ends.
        SpeedUpAnimation();
        if (eatenRoastedMullusk)
        {
            animationsBlobfishMine.SetTimeScale(100);
            animations.StopAnimations(5);
            animationsBlobfishMine.StopAnimations(5);
            animationsBlobfishMine.StartAnimation("mine_give", false, 0);
            animations.StartAnimation("startpose", false, 0);
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
            animations.StartAnimation("spit", false, 0);
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
            animations.StartAnimation("idle", true, 5);
            Disable();
        }
        yield return new WaitForSeconds(animationsBlobfishMine.DurationToAnimationEnd(0));
        SlowDownAnimation();
        animationsBlobfishMine.SetTimeScale(0.5f);
        // Cleared only after the replayed mine_give has run, so SpawnMineEvent sees the load flag.
        isDeserializing = false;
        FadeManager.blockFadeManager = false;
    }

    void OnDeserialized()
    {
        // Set before the coroutine starts, so a mine_remove event fired during the replay keeps
        // the saved mine state.
        isDeserializing = true;
        StartCoroutine(RestoreGameSequenceCoroutine());
        Debug.Log(Globals.lastSaveName);
        // Interaction is enabled only for these three save names; every other save leaves the
        // blobfish disabled.
        if (Globals.lastSaveName == "AfterStartSequence" || Globals.lastSaveName == "EelpoutComesOut" || Globals.lastSaveName == "TakeSnail")
            Enable();
        else
            Disable();
    }
    
}
