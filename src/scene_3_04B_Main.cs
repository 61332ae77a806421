/*
 * Runs the main room of the earthworm chase level: the opening cutscene, toggles used during the
 * chase, and the final explosion that kills the earthworm. Start gathers the first larva group and
 * the item and NPC toggled during the chase. BeginToFadeIn then plays the opening cutscene on a
 * fresh start, or the final sequence when showFinalSequnce is set. The final sequence sets the
 * saved shouldRestoreLarvaFromExplosion flag, so after a load OnDeserialized rebuilds the
 * aftermath without the camera work. Each sequence runs as a cursor-managed coroutine, and saves
 * mark checkpoints after the opening and after the kill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_3_04B_Main : SubGameScene
{
    /// <summary>
    /// Saved; set to true once the opening cutscene has finished.
    /// </summary>
    [SerializeThis]
    public bool started;
    
    public bool showFinalSequnce = false;
    
	/// <summary>
	/// Saved; once it is true, loading the game rebuilds the state after the explosion.
	/// </summary>
	[SerializeThis]
	[HideInInspector]
	public bool shouldRestoreLarvaFromExplosion = false;
	
	List<mono_3_04B_larva> larvaeGroup1 = new List<mono_3_04B_larva>();

    /// <summary>
    /// Maps each item and NPC toggled during the chase to the enabled state it had before the
    /// chase; Start seeds both maps with true.
    /// </summary>
    Dictionary<string, bool> itemsChaseEnable = new Dictionary<string, bool>();
    Dictionary<string, bool> npcsChaseEnable = new Dictionary<string, bool>();
    
    public npc_3_04B_Earthworm earthworm;
    public mono_3_04B_EarthwormObstacle earthwormObstacle;

    mono_3_04B_ExplosionsParticleManager explosionsParticlesManager;
    

    public override void AwakeScene()
    {
        // The static larva kill flag is reset so a kill left over from an earlier run doesn't
        // carry over.
        item_3_01_Larva.killBBInProgress = false;
    }

    void Start()
    {
        // Fading stays held until BeginToFadeIn decides whether a save is being loaded.
        FadeManager.blockFadeManager = true;
        
        explosionsParticlesManager = transform.FindChild("ExplosinsParticleManager").GetComponent<mono_3_04B_ExplosionsParticleManager>();
        earthwormObstacle = transform.FindChild("Mono").FindChild("EarthwormObstacle").GetComponent<mono_3_04B_EarthwormObstacle>();

        itemsChaseEnable.Add("Mullusk", true);
        npcsChaseEnable.Add("Blobfish", true);

        GameSceneManager.StartSceneWithName("Subroom_Main");

		Transform larva = null;
		GameObject group1 = GameObject.Find("Group1");
		int idx = 0;
		// Collects spine_3_04B_larva1, spine_3_04B_larva2 and so on from Group1 up to the first
		// missing index. Each nav agent gets a random speed of 3–4.5, mass of 0.5–1 and turn speed
		// of 30–60, so each larva moves differently.
		do
        {
            ++idx;
            larva = group1.transform.FindChild("spine_3_04B_larva" + idx);

            if (larva != null)
            {
                larvaeGroup1.Add(larva.GetComponent<mono_3_04B_larva>());

                var agent = larva.GetComponent<PolyNavAgent>();
                var offsetPos = larva.transform.position.x - Globals.bulbBoy.transform.position.x;
                agent.maxSpeed = Random.Range(3f, 4.5f);
                agent.mass = Random.Range(0.5f, 1f);
                agent.rotateSpeed = Random.Range(30f, 60f);                
            }
        } while (larva != null);

        earthworm = npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
    }


    public IEnumerator FearBulbBoySequenceCoroutine()
    {
        Globals.bulbBoy.StopMove();
        
        // The current animation is remembered so that it can resume after the refusal.
        string walkAnimName = Globals.bulbBoy.animations.skeletonAnimation.AnimationName;
        Globals.bulbBoy.animations.StartAnimation("better_not");
            
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

        // The animation is not restored if Bulbboy has switched to death_larva in the meantime.
        // With no remembered animation the start pose is used; otherwise the remembered one
        // resumes with the current loop setting.
        if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == null || Globals.bulbBoy.animations.skeletonAnimation.AnimationName != "death_larva")
        {
            if (walkAnimName == null || walkAnimName == string.Empty)
            {
                Globals.bulbBoy.animations.SetStartPose();
            }
            else
            {
                Globals.bulbBoy.animations.StartAnimation(walkAnimName, Globals.bulbBoy.animations.actAnimationLoop);
            }
        }        
    }
    
    IEnumerator LarvaTwitchingSequenceCoroutine(mono_3_04B_larva larva)
    {
        // A random 0–1 s delay and a 0.5–0.8 time scale desynchronise the larvae. Random.Range(1,
        // 4) on ints yields 1 to 3, so every larva gets one of the three idle loops.
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        larva.animations.SetTimeScale(Random.Range(0.5f, 0.8f));
        
        switch (Random.Range(1, 4)) 
        {
            case 1:
                larva.animations.StartAnimation("idle_sting", true);
                break;
            case 2:
                larva.animations.StartAnimation("idle_twitch", true);
                break;
            case 3:
                larva.animations.StartAnimation("idle_mouth", true);
                break;
        }
        
        yield return null;
    }

    public void DisableItemsWhileChase()
    {
        // Iterates over a copy because writing values into a Dictionary while enumerating it
        // throws. Each entry records whether the item was enabled before it is disabled.
        foreach (var kv in new List<KeyValuePair<string, bool>>(itemsChaseEnable))
        {
            var item = items[kv.Key].GetComponent<AItem>();
            itemsChaseEnable[kv.Key] = item.IsItemEnabled();
            item.Disable();
        }
        
        foreach (var kv in new List<KeyValuePair<string, bool>>(npcsChaseEnable))
        {
            var npc = npcs[kv.Key].GetComponent<AItem>();
            npcsChaseEnable[kv.Key] = npc.IsItemEnabled();
            npc.Disable();
        }
    }
    
    /// <summary>
    /// Restores the states recorded by DisableItemsWhileChase. If called before any disable, the
    /// seeded true values enable everything.
    /// </summary>
    public void EnableItemsWhileChase()
    {
        foreach (var kv in itemsChaseEnable)
        {
            var item = items[kv.Key].GetComponent<AItem>();
            if (kv.Value == true)
            {
                item.Enable();
            }
            else 
            {
                item.Disable();
            }
        }
        
        foreach (var kv in npcsChaseEnable)
        {
            var npc = npcs[kv.Key].GetComponent<AItem>();
            if (kv.Value == true)
            {
                npc.Enable();
            }
            else
            {
                npc.Disable();
            }
        }
    }
    
    IEnumerator StartCutsceneSequenceCoroutine()
    {
		StartAudioListenerFollowingCamera();
		
		foreach (var larva in larvaeGroup1)
        {
            // Larva agents are off during the pan so the larvae stay put until StartFollowing.
            larva.agent.enabled = false;
        }
        
        float camOffsetX = 19;
        // The first move has zero duration, so the camera jumps 19 units to the right; the second
        // eases it back over 10 s, which matches the wait below.
        StartCoroutine(GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(camOffsetX, 0, 0), iTween.EaseType.linear, 0));
        StartCoroutine(GetComponent<CameraMovement>().MoveToSequenceCoroutine(-new Vector3(camOffsetX, 0, 0), iTween.EaseType.easeInOutSine, 10, false, true));
        
        yield return new WaitForSeconds(10);
        
        Globals.bulbBoy.moveSystem.StartMove(globalHelpers["StartHelper"].transform.position, null, true);
        
		// The laugh on track 1 overlays whatever the walk plays.
		Globals.bulbBoy.animations.StartAnimation("laugh", false, 1);
        yield return new WaitForSeconds(4f);
        
        foreach (var larva in larvaeGroup1)
        {
            StartCoroutine(LarvaTwitchingSequenceCoroutine(larva));
        }
        yield return new WaitForSeconds(2f);
        
        cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.07f, 1.5f);
        yield return new WaitForSeconds(1.5f);

		// Halves the offset to 9.5 units for the shorter pan toward the larvae and back.
		camOffsetX *= 0.5f;
        StartCoroutine(GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(camOffsetX, 0, 0), iTween.EaseType.easeInOutSine, 5));
        
		// Bulbboy's own agent is off while the larvae start following and the earthworm arrives,
		// and it is turned back on at the end.
		Globals.bulbBoy.agent.enabled = false;
		
        foreach (var larva in larvaeGroup1)
        {
            larva.StartFollowing();
        }
        yield return new WaitForSeconds(6);
		

        cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.07f, 2f);
        
        yield return new WaitForSeconds(3);
        
        var earthworm = npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
        earthworm.StartComesAnimation();
        
        // The shake lasts as long as the earthworm's arrival animation.
        float waitTime = earthworm.animations.DurationToAnimationEnd();
        
        cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.07f, waitTime);
		yield return new WaitForSeconds(2f);
        
        StartCoroutine(GetComponent<CameraMovement>().MoveToSequenceCoroutine(-new Vector3(camOffsetX, 0, 0), iTween.EaseType.easeInOutSine, 2.5f, false, true));
		
		// Covers the 2.5 s return pan.
		yield return new WaitForSeconds(2f + 0.5f);
		
		StopAudioListenerFollowingCamera();
		 
		Globals.bulbBoy.agent.enabled = true;
        // Marks the opening as done and saves a checkpoint.
        started = true;
        
        Globals.SaveGame("AfterStartSequence");
    }
    
    IEnumerator SpawnLarvaeAfterDeathSequenceCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        // Spawns one larva per pool entry at the earthworm's spawn helper, and the pool count is
        // read again on each pass.
        var spawnHelper = earthworm.helpers["SpawnLarvaeAfterDeathHelper"].transform.position;
        for (int i = 0; i < npc_3_04B_Earthworm.larvaePool.Count; ++i)
        {
            earthworm.CreateLarvaFromExploxion(spawnHelper);
        }
    }
    
    /// <summary>
    /// One slot for each of ExplosionsHelper1 to ExplosionsHelper11, true while a particle started
    /// at that helper is still in use, so no helper gets two particles at once.
    /// </summary>
    bool[] helpersTab = new bool[11];
    
    /// <summary>
    /// Marks slot idx - 1 busy and checks every frame, clearing the slot once the particle reports
    /// it is no longer in use.
    /// </summary>
    IEnumerator WaitForParticle(int idx, mono_3_04B_ExplosionsParticle p)
    {
        helpersTab[idx - 1] = true;
        while (true)
        {
            // Particle is going out.
            if (p.IsInUse() == false)
            {
                helpersTab[idx - 1] = false;
                yield break;
            }
            
            yield return null;
        }
    }
    
    IEnumerator FinalPressedSequenceCoroutine()
    {
		StartAudioListenerFollowingCamera();
        
        var earthworm = GameSceneManager.mainScene.npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
        
        // The camera moves to the earthworm almost instantly, then 2 s pass before the hurt loop
        // starts.
        MoveCamera(globalHelpers["EarthwormCameraHelper"].transform.position, 0.01f, iTween.EaseType.easeInOutSine, false, true, false, false);
        yield return new WaitForSeconds(2f);
        

        earthworm.animations.StartAnimation("hurt", true);
        for (int i = 0; i < helpersTab.Length; ++i)
        {
            helpersTab[i] = false;
        }
        // Makes fifteen tries at a random helper, with Random.Range(1, 12) giving 1 to 11. A busy
        // helper is skipped, so at most 15 explosions start, each followed by a 0.1–0.2 s pause,
        // and every try waits one frame.
        for (int i = 0; i < 15; ++i)
        {
            int idx = Random.Range(1, 12);
            
            if (helpersTab[idx - 1] == false)
            {
                Vector3 particleHelper = globalHelpers["ExplosionsHelper" + idx].transform.position;
                var p = explosionsParticlesManager.StartParticle(particleHelper);
                StartCoroutine(WaitForParticle(idx, p));
                
                yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
            }
            
            yield return null;
        }
        
        // The exploding mine mesh takes the place of the old one.
        item_3_04B_Mine.mineExplode.GetComponent<MeshRenderer>().enabled = true;
        item_3_04B_Mine.mineExplode.StartAnimation("ka-boom", false);
        var oldMine = GameSceneManager.mainScene.items["Mine"].GetComponent<item_3_04B_Mine>().meshes["spine_3_04B_mina"];
        oldMine.GetComponent<MeshRenderer>().enabled = false;
        
        var larvae = GameObject.FindObjectsOfType(typeof(mono_3_04B_larva)) as mono_3_04B_larva[];
        
        // Every larva in the scene plays a very slow electrocuted death and drifts down under low
        // 2D gravity, with its behaviour script disabled.
        foreach (var larva in larvae)
        {
            larva.animations.SetTimeScale(0.05f);
            larva.animations.StartAnimation("electrocute_death");
            var rigid = larva.gameObject.AddComponent<Rigidbody2D>();
            
            rigid.gravityScale = Random.Range(0.01f, 0.06f);
            larva.GetComponent<mono_3_04B_larva>().enabled = false;
        }
        
        earthworm.animations.SetStartPose();
        earthworm.animations.StartAnimation("explode");
        // Replacement larvae spawn 0.1 s in, and dead_loop starts 0.1 s before the explode clip
        // would end.
        StartCoroutine(SpawnLarvaeAfterDeathSequenceCoroutine());
        yield return new WaitForSeconds(earthworm.animations.DurationToAnimationEnd() - 0.1f);

        earthworm.animations.StartAnimation("dead_loop", true);
        // The dead earthworm and the barrels stop responding, and the exit opens.
        earthworm.Disable();
        earthworm.dead = true;
        items["Barrels"].GetComponent<item_3_04B_Barrels>().Disable();
        
		var exit = GameSceneManager.mainScene.items["Exit"].GetComponent<item_3_04B_Exit>();
		exit.Enable();
		
		// The camera returns over 2 s, then Bulbboy laughs.
		ReturnMoveCamera(2f);
        yield return new WaitForSeconds(2f);
		
		Globals.bulbBoy.animations.StartAnimation("laugh");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
        StopAudioListenerFollowingCamera();
        
		// Sets the achievement and saves a checkpoint after the kill.
		Globals.SetAchievement("ACHIEVEMENT_2_EARTHWORM");        
        Globals.SaveGame("KilledEearthworm");
    }
    
    public override void BeginToFadeIn()
    {
        // On the first fade-in, a successful load marks the scene as loading. Fading is unblocked
        // only when the scene is not loading; otherwise it stays held.
        if (firstTime == true && Globals.LoadGame() == true)
        {
            isLoadingGame = true;
        }
        
        if (isLoadingGame == false)
        {
            FadeManager.blockFadeManager = false;
        }
        
        base.BeginToFadeIn();
        

        if (firstTime == true && isLoadingGame == false)
        {
            // The opening cutscene plays only on a fresh first entry.
            Globals.StartCoroutineWithCursorManagement(this, StartCutsceneSequenceCoroutine());
        }
        
        if (showFinalSequnce == true)
        {
            // The request is consumed, and the saved restore flag is set before the sequence so
            // that a later save rebuilds the aftermath on load.
            showFinalSequnce = false;
            shouldRestoreLarvaFromExplosion = true;
            Globals.StartCoroutineWithCursorManagement(this, FinalPressedSequenceCoroutine());
        }
    }

    protected override void FadeInCompleted()
    {
        base.FadeInCompleted();
    }


	public override void OnRestarted()
    {
        // Resets the larvae when the scene restarts.
        item_3_01_Larva.ResetLarvae();
    }

	public override void Logic()
	{
		
	}
	
	IEnumerator RestoreGameSequenceCoroutine()
    {
        // Rebuilds the state after the explosion without the camera work, explosions or laugh: the
        // mine is hidden, the larvae fall in their death animation, new larvae spawn, and the
        // earthworm runs through a sped-up explosion to its dead loop.
        GameSceneManager.mainScene.items["Mine"].GetComponent<item_3_04B_Mine>().HideAndDisable();
        
        var earthworm = GameSceneManager.mainScene.npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();

        var oldMine = GameSceneManager.mainScene.items["Mine"].GetComponent<item_3_04B_Mine>().meshes["spine_3_04B_mina"];
        oldMine.GetComponent<MeshRenderer>().enabled = false;
        
        var larvae = GameObject.FindObjectsOfType(typeof(mono_3_04B_larva)) as mono_3_04B_larva[];
        
        foreach (var larva in larvae)
        {
            larva.animations.SetTimeScale(0.05f);
            larva.animations.StartAnimation("electrocute_death");
            var rigid = larva.gameObject.AddComponent<Rigidbody2D>();
            rigid.gravityScale = Random.Range(0.01f, 0.06f);
            larva.GetComponent<mono_3_04B_larva>().enabled = false;
        }        
        
        earthworm.SpeedUpAnimation();
        earthworm.animations.StartAnimation("explode");
        StartCoroutine(SpawnLarvaeAfterDeathSequenceCoroutine());
        yield return new WaitForSeconds(earthworm.animations.DurationToAnimationEnd() - 0.1f);
        
        // Here dead_loop plays at half speed.
        earthworm.animations.SetTimeScale(0.5f);
        earthworm.animations.StartAnimation("dead_loop", true);
        earthworm.Disable();
        earthworm.dead = true;
        items["Barrels"].GetComponent<item_3_04B_Barrels>().Disable();

        GameSceneManager.mainScene.items["Mine"].GetComponent<item_3_04B_Mine>().HideAndDisable();
        
		var exit = GameSceneManager.mainScene.items["Exit"].GetComponent<item_3_04B_Exit>();
		exit.Enable();  	
        
        yield return null;
	}
	
	void OnDeserialized()
	{
	    // The aftermath is rebuilt only when the final sequence had started before the save.
	    if (shouldRestoreLarvaFromExplosion)
	    {
	        StartCoroutine(RestoreGameSequenceCoroutine());
	    }
	}
}
