/*
 * Controls the earthworm that spawns larvae from its eye hole and burps gas clouds. AwakeItem
 * fills a static pool of 32 hidden, dead larvae. CreateLarva and CreateLarvaFromExploxion reuse
 * the first free one and add it to npc_3_04B_Eelpout.larvaeChasing. StartComesAnimation plays the
 * entrance, first burp and first attack. After that, OnLogic burps when bulbBoy comes near and may
 * start a new attack once 60 s have passed since the last. attackLarvaeInProgress and
 * burpInProgress keep attacks and burps from overlapping. OnDeserialized replays a pending first
 * attack or respawns the saved number of live larvae.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using System.Linq;

/// <summary>
/// Script obs豉gi larw robaka.
/// </summary>
public  class npc_3_04B_Earthworm : AItem
{
    [SerializeThis]
	public bool canSpawnLarva = true;
    [SerializeThis]
	public bool firstLarvaeChase = true;
    [SerializeThis]
	public bool eyeHoleHuge = false;
    [SerializeThis]
	public bool dead = false;
    public bool attackLarvaeInProgress;
    public bool burpInProgress;
    [SerializeThis]
	bool afterFirstAttack;
	public GameObject larvaPrefab;
    public GameObject larvaeParent;

    public float larvaSpawPeriod = 5f;
    /// <summary>
    /// Seconds since the last attack. It stays -1 until the entrance sets it to 0.
    /// </summary>
    private float attackLarvaeTime = -1f;
	mono_3_04B_BurpAttack[] burpParticles = new mono_3_04B_BurpAttack[3];
    GameObject burpHelper;
    GameObject burpPrefab;
    public float smokePeriod = 7f;
    /// <summary>
    /// Counts down only while idle plays; below zero IdleLaughSequenceCoroutine laughs and draws a
    /// new 5–15 s value.
    /// </summary>
    private float laughTime = 10f;

    [SerializeThis]
    bool started;
    /// <summary>
    /// Set by the first idle frame within 16 units. A burp needs a later frame within 14 units.
    /// </summary>
    bool distanceTrigger;

    /// <summary>
    /// bulbBoy's y from the previous OnLogic, used to catch a downward crossing of y = 0.
    /// </summary>
    float oldBBPosY;

    /// <summary>
    /// Static, so it outlives this instance; AwakeItem clears it, and explosions reach it through
    /// mono_3_04B_ExplosionsParticleManager.earthworm.
    /// </summary>
    public static List<item_3_01_Larva> larvaePool = new List<item_3_01_Larva> ();

    IEnumerator LoopIdleSequenceCoroutine()
    {
        // Set first, and afterFirstAttack last, so a save taken mid-entrance tells
        // RestoreGameSequenceCoroutine the first attack is still pending.
        started = true;
        ShowAndEnable();
        animations.StartAnimation("comes", false, 0);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.SetStartPose();
        animations.StartAnimation("idle", false, 0);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("laugh", false, 0);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        StartBurp(true);
        // StartBurp runs its coroutine up to the first wait at once, so the burp clip is already
        // on track 0 and this wait covers it.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        StartLarvae();
        attackLarvaeTime = 0f;
        afterFirstAttack = true;
    }
    
    /// <summary>
    /// Start animacji robaka czoga si po sprz굊y podczas wychodzenia larw.
    /// </summary>
    public void StartComesAnimation()
    {
			StartCoroutine(LoopIdleSequenceCoroutine());
			attackLarvaeTime = 0f;
    }

    /// <summary>
    /// Rozpoczyna atak larw jeli istnieje jaka wolna larwa.
    /// </summary>
    public void StartLarvae(int larvasCount = -1)
    {
		// Ignored while an attack runs. -1 asks for the random three-burst wave.
		if (!attackLarvaeInProgress)
			StartCoroutine(AttackLarvaeSequenceCoroutine(larvasCount));
    }
		
    IEnumerator AttackLarvaeSequenceCoroutine (int larvasCount = -1)
    {
		// No attack after bulbBoy's death; a burp in progress is allowed to finish first.
		if (Globals.bulbBoy.dead)
			yield break;
		if (burpInProgress)
			do
				yield return null;
			while (burpInProgress);
		
		attackLarvaeTime = 0f;
		
		attackLarvaeInProgress = true;
		animations.StartAnimation("attack_larvae", false, 0);
		// Larvae start emerging 1 s into attack_larvae.
		yield return new WaitForSeconds(1f);
		StartCoroutine(StartLarvaSequenceCoroutine (larvasCount));
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		animations.StartAnimation("idle", true, 0);
		attackLarvaeInProgress = false;
        yield break;
    }

	/// <summary>
	/// Za쿮zenie larwy.
	/// </summary>
	void CreateLarva()
    {
		GameObject helper = scene.globalHelpers["LarvaeFirstTargetHelper"];
		int ind = -1;
		// A null result means every pooled larva is alive or visible, so nothing spawns.
		item_3_01_Larva larva = GetLarva(ref ind);
		if (larva != null)
		{
			// Spawns within ±0.2 of the eye hole on x and up to 0.2 below it.
			Vector3 pos = scene.globalHelpers["EyeholeHelper"].transform.position + new Vector3(UnityEngine.Random.Range(-0.2f,0.2f),-UnityEngine.Random.Range(0f,0.2f),0);
			larva.transform.position = pos;
			larva.SetStartPosition(pos, false);
			larva.logicEnabledOnStart = false;
			larva.chaseImmediately3_04B = true;
			// The larva starts fully transparent.
			larva.animations.skeletonAnimation.skeleton.a=0f;
            larva.dead = false;
            larva.ShowAndEnable();
			larva.animations.SetStartPose();
            larva.PrepareToEarthwormLarvaChase(ref npc_3_04B_Eelpout.electrocuteInProgress, helper.transform.position, ind);
			npc_3_04B_Eelpout.larvaeChasing.Add(larva);
		}
    }
    
	public void CreateLarvaFromExploxion(Vector3 pos)
	{
		int ind = -1;
		item_3_01_Larva larva = mono_3_04B_ExplosionsParticleManager.earthworm.GetLarva(ref ind);
		if (larva != null)
		{
			float range = 2.5f;
			// Scatters the larva up to 2.5 units from the explosion on each axis; unlike
			// CreateLarva, it does not chase immediately.
			larva.SetStartPosition(pos + new Vector3(UnityEngine.Random.Range(-range,range),-UnityEngine.Random.Range(-range,range),0), true);
			larva.logicEnabledOnStart = false;
			larva.chaseImmediately3_04B = false;
			larva.dead = false;
			larva.ShowAndEnable();
			larva.animations.SetStartPose();
			larva.PrepareToEarthwormLarvaSpawnAfterDeath(ind);
			npc_3_04B_Eelpout.larvaeChasing.Add(larva);
		}
	}
	
	/// <summary>
	/// An explicit count spawns that many in one frame. -1 spawns three bursts of 2–4 larvae with
	/// 0.1–0.32 s gaps, so 6–12 larvae in total, limited by free pool entries.
	/// </summary>
	IEnumerator StartLarvaSequenceCoroutine(int larvasCount = -1)
    {
		if (larvasCount != -1)
		{
			for (int k = 0; k < larvasCount; k++)
			{
				CreateLarva();
			}
		}
		else
		{
	        for (int i = 0; i < 3; i++)
	        {
	            int param = UnityEngine.Random.Range(2, 5);
	            for (int s = 0; s < param; s++)
	            {
	                CreateLarva();
	            }
	            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.32f));
	        }
        }
		attackLarvaeInProgress = false;
        yield return null;
    }

    void StartLarvaEvent()
    {
    }

    public void StartBurp(bool intro)
    {
        if (!burpInProgress)
        StartCoroutine(BurpSequenceCoroutine(intro));
    }

    /// <summary>
    /// Waits out any attack so the two track-0 clips never overlap.
    /// </summary>
    IEnumerator BurpSequenceCoroutine(bool intro)
    {
		if (attackLarvaeInProgress)
			do
				yield return null;
			while (attackLarvaeInProgress);
		
		burpInProgress = true;
        animations.StartAnimation("burp", false, 0);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("idle", true, 0);
		burpInProgress = false;
        yield break;
    }

    /// <summary>
    /// Fired by the burp clip's burp_cloud event. It launches the forward, down-forward and
    /// up-forward clouds made in RegisterItem.
    /// </summary>
    void BurpCloudEvent()
    {
		burpParticles[0].StartBurp();
		burpParticles[1].StartBurp();
		burpParticles[2].StartBurp();
    }

    IEnumerator IdleLaughSequenceCoroutine()
    {
        while (true)
        {
            if (laughTime < 0)
            {
                laughTime = UnityEngine.Random.Range(5f, 15f);
                animations.StartAnimation("laugh", false, 0);
                yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
                // Returns to idle only if laugh is still the current clip, so a burp or attack
                // that started meanwhile is not cut off.
                if (animations.skeletonAnimation.AnimationName == "laugh")
                {
                    animations.StartAnimation("idle", true, 0);
                }
            }
            yield return null;
        }
    }

    void OnLogic()
    {
        // Nothing runs before the scene has started, during an attack, or after death.
        if (!scene.GetComponent<scene_3_04B_Main>().started)
            return;
        
        if (attackLarvaeInProgress || dead)
            return;
        
        if (animations.skeletonAnimation.AnimationName == "idle")
            laughTime -= Time.deltaTime;
        
        // Burps only while the cursor is shown and idle plays. Example: bulbBoy at 15 units only
        // arms distanceTrigger; a later frame at 13 units with y between -9.18 and 8.88 burps;
        // moving to 16 or more disarms it.
        if (CursorManager.showCursor)
        if (animations.skeletonAnimation.AnimationName == "idle" && scene.GetComponent<scene_3_04B_Main>().started)
        {
            float distance = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position);
            if (distance < 16 && !distanceTrigger)
            {
                distanceTrigger = true;
            }
            else
            {
                if (distance < 14)
                {
                    if (Globals.bulbBoy.transform.position.y > -9.18f
                        && Globals.bulbBoy.transform.position.y < 8.88f)
                    {
                    	StartBurp(false);
                    }
                }
            }

            if (distance >= 16)
            {
                distanceTrigger = false;
            }
        }

        attackLarvaeTime += Time.deltaTime;
        // After 60 s, an attack starts when bulbBoy crosses y = 0 downward, on a 66 in 100 roll,
        // if the eye hole is not huge and the mine cannot be piloted.
        // AttackLarvaeSequenceCoroutine resets the timer.
        if (attackLarvaeTime > 60)
        {
            if (Globals.bulbBoy.transform.position.y < 0f &&
                oldBBPosY > 0f &&
                UnityEngine.Random.Range(0, 100) < 66 &&
                !eyeHoleHuge &&
                !GameSceneManager.mainScene.items["Mine"].GetComponent<item_3_04B_Mine>().canPressPilot)
            {
                StartLarvae();
            }
        }
        oldBBPosY = Globals.bulbBoy.transform.position.y;
    }

    void LaughShakeEvent()
    {
        scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.07f, 1f);
    }

    /// <summary>
    /// Linear scan for the first larva that is dead and not visible. It returns that larva and its
    /// index, or null with ind at -1.
    /// </summary>
    public item_3_01_Larva GetLarva(ref int ind)
    {
        ind = -1;
        for (int i = 0; i < larvaePool.Count; i++)
        {
            if (larvaePool[i].dead && !larvaePool[i].IsItemVisible())
            {
                ind = i;
                return larvaePool[i];
            }
        }
        return null;
    }
    
    public override void AwakeItem()
    {
        // Puts the saved flags back to their start values.
        eyeHoleHuge = false;
        canSpawnLarva = true;
        firstLarvaeChase = true;
        dead = false;

        this.onLogic += OnLogic;
        this.onSceneStart += OnSceneStart;

        burpPrefab = Resources.Load("Prefabs/3_04B_Earthworm/BurpAttack") as GameObject;
        
        GameObject larvae = GameObject.Find("Larvae");
        // Cleared first so a new scene load does not stack onto larvae from a previous one.
        larvaePool.Clear();
        for (int i = 0; i < 32; i++)
        {
            item_3_01_Larva larva = GameObject.Instantiate<GameObject>(larvaPrefab).GetComponent<item_3_01_Larva>();
            larva.gameObject.name += i;
            larva.transform.parent = larvae.transform;
            larva.logicEnabledOnStart = false;
            larva.chaseImmediately3_04B = true;
            // Each larva gets its own depth step of 0.01, from -6.5 down to -6.81 for the last.
            larva.z = -6.5f - i * 0.01f;
            float delta = UnityEngine.Random.Range(0.8f, 1.2f);
            larva.transform.localScale = new Vector3(delta, delta, delta);
            larva.animations.LookForSkeletonAnimation();
            float delta2 = UnityEngine.Random.Range(0.6f, 0.9f);
            larva.animations.skeletonAnimation.skeleton.r = delta2;
            larva.animations.skeletonAnimation.skeleton.g = delta2;
            larva.animations.skeletonAnimation.skeleton.b = delta2;

            larva.gameObject.AddComponent<mono_3_04B_SwarmObject>();
            if (larvaeParent != null)
            {
                larva.gameObject.transform.parent = larvaeParent.transform;
            }
            // Pooled larvae start dead and hidden, which is what GetLarva looks for.
            larva.dead = true;
            larva.HideAndDisable();
            larvaePool.Add(larva);
        }
    }

    public void OnSceneStart()
    {
        // On a first visit the worm stays hidden until StartComesAnimation shows it.
        if (this.scene.firstTime)
        {
            HideAndDisable();
        }
    }
    
    public override void RegisterItem()
    {
        Globals.bulbBoy.animations.AddEventCallback("death_larva_eye", Globals.bulbBoy.moveSystem.EventDeath);
        animations.AddEventCallback("burp_cloud", BurpCloudEvent);
        animations.AddEventCallback("add_barrel_wine", scene.items["Barrels"].GetComponent<item_3_04B_Barrels>().HideFallenBarrel);
        animations.AddEventCallback("shake", LaughShakeEvent);
        StartCoroutine(IdleLaughSequenceCoroutine());
        burpHelper = helpers["BrupHelper"];
		
		// The three clouds share burpHelper's pose and differ only in type. burpPrefab is loaded
		// in AwakeItem, which must therefore run first.
		burpParticles[0] = ((GameObject)Instantiate(burpPrefab, burpHelper.transform.position, burpHelper.transform.rotation)).GetComponent<mono_3_04B_BurpAttack>();
		burpParticles[0].type = mono_3_04B_BurpAttack.Type.Forward;
		burpParticles[1] = ((GameObject)Instantiate(burpPrefab, burpHelper.transform.position, burpHelper.transform.rotation)).GetComponent<mono_3_04B_BurpAttack>();
		burpParticles[1].type = mono_3_04B_BurpAttack.Type.DownForward;
		burpParticles[2] = ((GameObject)Instantiate(burpPrefab, burpHelper.transform.position, burpHelper.transform.rotation)).GetComponent<mono_3_04B_BurpAttack>();
		burpParticles[2].type = mono_3_04B_BurpAttack.Type.UpForward;
    }

    /// <summary>
    /// Saved property. The getter counts live pool larvae at save time, and the setter only stores
    /// into aliveLarvasCount, which RestoreGameSequenceCoroutine reads.
    /// </summary>
    [SerializeThis]
    public int AliveLarvasCount
    {
        get
        {
            if (larvaePool.Count > 0)
            {
                return larvaePool.Where(larva => !larva.dead).Count();
            }
            return 0;
        }
        set
        {
            aliveLarvasCount = value;
        }
    }

    int aliveLarvasCount;

    IEnumerator RestoreGameSequenceCoroutine()
    {
        SpeedUpAnimation();

		// Entrance begun but first attack not reached: the worm is shown and the attack re-run.
		if (started && !afterFirstAttack)
		{
            this.attackLarvaeTime = 0f;
			ShowAndEnable();
            yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
			StartLarvae();
            attackLarvaeTime = 0f;
		}

        // Respawns the saved number of live larvae at once, unless the mine can be piloted.
        if (aliveLarvasCount > 0)
        {
            yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
            if (!GameSceneManager.mainScene.items["Mine"].GetComponent<item_3_04B_Mine>().canPressPilot)
            {
                StartLarvae(aliveLarvasCount);
            }
        }
        yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
        animations.SetTimeScale(0.5f);
    }

    void OnDeserialized()
    {
        // A dead worm skips the restore entirely.
        if (!this.dead)
        {
            this.StartCoroutine(this.RestoreGameSequenceCoroutine());
        }
    }
}
