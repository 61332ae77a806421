/*
 * Controls an eelpout that, once it has arrived, electrocutes chasing larvae near it and can roast
 * a mullusk shell. AwakeItem collects the chase larvae into a static list, and RegisterItem caches
 * the electro range point and hooks the target and logic callbacks. Each logic tick checks larva
 * distances and, like a click with no pinned item, calls Electrocute. Electrocute runs the spark
 * coroutine alongside the strike coroutine, which starts a scan that kills larvae in range,
 * records them and later removes them from the shared list. electroQuit ends the spark loop, and
 * the static electrocuteInProgress blocks new strikes until the current one finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class npc_3_04B_Eelpout : AItem {

	/// <summary>
	/// Larvae already killed in the current strike. It keeps the scan from killing a larva twice,
	/// and its entries are taken out of larvaeChasing only after the strike ends.
	/// </summary>
	private List<item_3_01_Larva> larvaeToRemove = new List<item_3_01_Larva>();
		
	private GameObject eelpoutObstacle;
	private GameObject shockPrefab;

	/// <summary>
	/// The cached position of the ElectroRange helper, used as the centre for every larva distance
	/// check here.
	/// </summary>
	private Vector3 electroHelper;
	/// <summary>
	/// Static, so it is shared across instances and outlives the scene; AwakeItem clears it and
	/// refills it.
	/// </summary>
	public static List<item_3_01_Larva> larvaeChasing = new List<item_3_01_Larva>();
	
    /// <summary>
    /// Also static; AwakeItem resets it so that a true value left from an earlier load can't block
    /// strikes.
    /// </summary>
    public static bool electrocuteInProgress = false;
	/// <summary>
	/// Saved with the game; when it is true, OnDeserialized replays the arrival.
	/// </summary>
	[SerializeThis]
	private bool eelpoutComes = false; 
	/// <summary>
	/// Set to true to end the spark loop in ElectroSequenceCoroutine, which resets it to false when
	/// it starts.
	/// </summary>
	private bool electroQuit = false;
	public bool lookingForLarvaeToElectrocuteInProgress = false;
	
	void OnLogic()
	{
		// No larvae are checked before the eelpout arrives or while a strike is running.
		if (eelpoutComes && !electrocuteInProgress)
		{
	        var anyItemNear = false;
			foreach (var item in larvaeChasing)
			{
				var dist_least = Globals.Vector3DistanceXY(electroHelper, item.transform.position);
				
				var dist_bb = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, item.transform.position);
				// A strike triggers when a larva is within 6 units of the range point, or within
				// 19 units while also within 3 units of Bulbboy. A larva 10 units from the point
				// and 2 from Bulbboy triggers it; 10 and 4 does not.
				if (dist_least < 6f || (dist_least < 19f && dist_bb < 3f))
				{
					anyItemNear = true;
					break;
				}
			}				
					
			if (anyItemNear)
			{
				Electrocute();
			}
		}
	}
	
    public static bool IsAnyChaseLarvaFollowing()
    {
        // Returns false for an empty list, and true as soon as one larva is following.
        foreach (var enumerator in larvaeChasing)
        {
            if (enumerator.followInProgress)
            {
                return true;
            }
        }
        
        return false;
    }
        
    public void EelpoutComes(bool deserializing = false)
    {
        Globals.StartCoroutineWithCursorManagement(this, EelpoutComesSequenceCoroutine(deserializing));
    }
    
    IEnumerator EelpoutComesSequenceCoroutine(bool deserializing = false)
    {
        // Set first so that OnLogic starts checking larvae and any save from here on records the
        // arrival.
        eelpoutComes = true;
        
        if (deserializing)
        {
            // When restoring from a save, the arrival plays sped up and is slowed back down
            // afterwards.
            SpeedUpAnimation();
        }    
        
		ShowAndEnable();
		
		// The fin loop on track 1 runs alongside the one-shot arrival animation on the default
		// track.
		animations.StartAnimation("fin_loop", true, 1);
		animations.StartAnimation("comes");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        
        if (deserializing)
        {
            SlowDownAnimation();
        }
    
        animations.StartAnimation("idle", true);
        
        var earthworm = scene.npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
        
        // Saves a checkpoint once the eelpout is idle.
        Globals.SaveGame("EelpoutComesOut");
    }

    public void UseMulluskCanGiveShell()
    {
        Globals.StartCoroutineWithCursorManagement(this, UseMulluskCanGiveShellSequenceCoroutine());
    }
    
    IEnumerator UseMulluskCanGiveShellSequenceCoroutine()
    {
		animations.StartAnimation("electrocute_start");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        
		Globals.bulbBoy.animations.StartAnimation("snail_give");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

		animations.StartAnimation("electrocute_loop", true);

		var roastedMullusk = scene.items["RoastedMullusk"].GetComponent<item_3_04B_RoastedMullusk>();
		
        roastedMullusk.ShowAndEnable();
        roastedMullusk.animations.StartAnimation("electrocute_loop");
        
        // Sparks run for one second and then electroQuit ends them. Setting it after the start
        // works because the spark coroutine resets the flag synchronously inside StartCoroutine.
        StartCoroutine(ElectroSequenceCoroutine());
        yield return new WaitForSeconds(1f);
        
        electroQuit = true;
        
        // The raw mullusk leaves both the scene and the inventory, while the roasted one plays its
        // death animation and stays in a death loop.
        var mullusk = scene.items["Mullusk"].GetComponent<item_3_04B_Mullusk>();
        mullusk.HideAndDisable();
        mullusk.RemoveFromInventory();
        
		animations.StartAnimation("electrocute_reverse");
		
		roastedMullusk.animations.SetStartPose();
		roastedMullusk.animations.StartAnimation("death");
        yield return new WaitForSeconds(roastedMullusk.animations.DurationToAnimationEnd());
        
        roastedMullusk.animations.StartAnimation("death_loop", true);
        
        // Waits on the eelpout's reverse animation before returning to idle.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("idle", true);

        // The baking-snail dream hint is dropped once the shell has been roasted.
        Globals.bulbBoy.dreamHints.ForgetDream("image_3_04B_hint02_bake_snail");
    }

    public override GameObject GetStandHelper()
    {
        // With a pinned Mullusk, Bulbboy goes to its dedicated spot; any other pinned item gets
        // null.
        if (CursorManager.pinnedItem != null)
        {
            if (CursorManager.pinnedItem.name == "Mullusk")
            {
                return helpers["StandHelper_Mullusk"];
            }
        }
        else
        {
            // With no pinned item, the stand helper moves to Bulbboy's position, clamped to 6
            // units around RadiusStandHelper in XY. If Bulbboy stands 10 units to the right, the
            // helper is placed 6 units to the right.
            var radiusHelper = helpers["RadiusStandHelper"];
            var standHelper = helpers["StandHelper"];
            
            var dir = (Globals.bulbBoy.transform.position - radiusHelper.transform.position).normalized;
            // The z component is dropped so the helper keeps the depth of the radius helper.
            dir.z = 0;
            
            float maxDist = 6f;
             
            if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, radiusHelper.transform.position) > maxDist)
            {
                standHelper.transform.position = radiusHelper.transform.position + dir * maxDist;
            }
            else
            {
                standHelper.transform.position = Globals.bulbBoy.transform.position;
            }
            
            return standHelper;
        }

        return null;
    }
    
    void OnTarget()
    {
        if (CursorManager.pinnedItem != null)
        {
            if (CursorManager.pinnedItem.name == "Mullusk")
            {
                UseMulluskCanGiveShell();
            }
            
            // The pin is cleared for any pinned item, Mullusk or not.
            CursorManager.SetPinnedItem(null);    
        }
        else
        {
            Electrocute();
        }
    }
    
    public void Electrocute()
    {
        bool anim_death = false;
        // No strike happens while Bulbboy plays either of the larva death animations.
        if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" || Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
        {
            anim_death = true;
        }
        
        if (anim_death == false)
        {
            // Sparks run as a plain coroutine while the strike runs under cursor management; the
            // spark loop ends when the strike sets electroQuit.
            StartCoroutine(ElectroSequenceCoroutine());
            Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
        }
    }

    IEnumerator ElectroSequenceCoroutine()
    {
        // Exits at once when Bulbboy is dead or a larva is already killing him.
        if (Globals.bulbBoy.dead)
            yield break;
            
        if (item_3_01_Larva.killBBInProgress)
        {
            yield break;
        }
            
        bool anim_death = false;
        if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" || Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
        {
            anim_death = true;
        }
        
        if (Globals.bulbBoy.dead == false && anim_death == false)
        {
            Globals.bulbBoy.StopMove();
        }
        // StartCoroutine runs up to this point synchronously, so a caller that sets electroQuit
        // after starting this coroutine is not overridden by this reset.
        electroQuit = false;
        yield return new WaitForSeconds(0.2f);

        // Bulbboy's state is checked again after the wait, because he may have died or been caught
        // in the meantime.
        anim_death = false;
        if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" || Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
        {
            anim_death = true;
        }
        
        if (Globals.bulbBoy.dead)
        {
            yield break;
        }    

        if (item_3_01_Larva.killBBInProgress)
        {
            yield break;
        }
        
        if (anim_death)
        {
            yield break;
        }

        GameObject helper = null;
        int count = 0;
        bool exist = true;
        
        // Counts helpers named ElectroHelper1, ElectroHelper2 and so on up to the first missing
        // name. With helpers 1 to 4, count ends at 5, and Random.Range(1, 5) picks 1 to 4.
        do
        {
            count++;
            var _name = "ElectroHelper" + count;
            exist = helpers.ContainsKey(_name);
        } while(exist == true);
        
        while (true)
        {
            var name = "ElectroHelper" + Random.Range(1, count);
            helper = helpers[name];
            var angles = new Vector3(0, 0, Random.Range(0f, 360f));
            // Each pass places one shock at a random helper with a random Z rotation, then waits
            // 0.05–0.1 s plus a frame, until electroQuit is set.
            Instantiate(shockPrefab, helper.transform.position, Quaternion.EulerAngles(angles));
            
            yield return new WaitForSeconds(Random.RandomRange(0.05f, 0.1f));
            yield return null;
            
            if (electroQuit == true)
            {
                yield break;
            }
        }
    }
    
    IEnumerator LookForLarveaToElectrocuteSequenceCoroutine()
    {
        // TargetSequenceCoroutine clears this flag to end the scan; the record is emptied at the
        // start of each strike.
        lookingForLarvaeToElectrocuteInProgress = true;
         
        larvaeToRemove.Clear();   
        
        while (true)
        {
           
            foreach (var enumerator in larvaeChasing)
            {
                // Each chasing larva within 19 units of the range point is killed once and
                // recorded. larvaeChasing is not changed here, because removing from a List during
                // its foreach throws.
                if (Globals.Vector3DistanceXY(electroHelper, enumerator.transform.position) < 19f 
                    && larvaeToRemove.Contains(enumerator) == false)
                {
                    larvaeToRemove.Add(enumerator);
                    enumerator.DeathOfearthwormLarva(true);
                }
            }
            
            yield return new WaitForSeconds(0.1f);
            
            
            // The stop flag is checked only after each 0.1 s wait, so clearing it takes effect at
            // the end of the current wait.
            if (lookingForLarvaeToElectrocuteInProgress == false)
            {
                yield break;
            }
        }
    }
    
    
    IEnumerator TargetSequenceCoroutine()
    {
	    // Set before anything else so that OnLogic can't start a second strike while this one
	    // runs.
	    electrocuteInProgress = true;
        bool anim_death = false;
        if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" || Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
        {
            anim_death = true;
        }
        
        if (anim_death)
        {
            yield break;
        }
        
        if (Globals.bulbBoy.dead == false)
        {
		    animations.StartAnimation("electrocute_start");
		}
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());

        anim_death = false;
        if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" || Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
        {
            anim_death = true;
        }
        
        // If Bulbboy was caught during the start animation, the sparks stop and the strike ends.
        if (anim_death)
        {
            electroQuit = true;
            electrocuteInProgress = false;
            yield break;
        }


        if (Globals.bulbBoy.dead == false)
        {
		    animations.StartAnimation("electrocute_loop", true);
		}
		var electroHelper = helpers["ElectroRange"].transform.position;
		
		if (Globals.bulbBoy.dead == false)
		{
    		// Bulbboy is put into an electrocuted movement mode and animation loop, and
    		// ResetMovingMode undoes this at the end.
    		Globals.bulbBoy.moveSystem.ChangeMovingMode("electrocute_loop", "electrocute_loop");
    		Globals.bulbBoy.animations.StartAnimation("electrocute_loop", true);
		}
		
		// The scan fills larvaeToRemove while this loop reads it.
		StartCoroutine(LookForLarveaToElectrocuteSequenceCoroutine());
		
		float time = 0;
        // The loop runs while any of three things holds: fewer than 10 passes, a recorded larva
        // that has not yet had its shock, or less than 3 s elapsed. With waits of 0.1–0.2 s, 3 s
        // takes about 15 to 30 passes, and pass i shocks larva i if it exists.
        for (int i = 0; (i < 10 || i < larvaeToRemove.Count || time < 3f); ++i)
        {
			if (i < larvaeToRemove.Count)
			{
                var angles = new Vector3(0, 0, Random.Range(0f, 360f));
                Instantiate(shockPrefab, larvaeToRemove[i].transform.position, Quaternion.EulerAngles(angles));
            }
            
            var waitTime = Random.RandomRange(0.1f, 0.2f);
            yield return new WaitForSeconds(waitTime);
            time += waitTime;
        }
        
        // Ends the spark loop.
        electroQuit = true;
		if (Globals.bulbBoy.dead == false)
		{
            Globals.bulbBoy.animations.SetStartPose();
		}
		
		if (Globals.bulbBoy.dead == false)
		{
		    animations.StartAnimation("electrocute_reverse");
		    
		}
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        
        if (Globals.bulbBoy.dead == false)
        {
		    animations.StartAnimation("idle", true);
		}
        if (Globals.bulbBoy.dead == false)
        {
		    Globals.bulbBoy.moveSystem.ResetMovingMode();
        }

        yield return new WaitForSeconds(0.2f);

		// After a short pause the scan stops, and only then are the recorded larvae removed from
		// the shared list, outside any enumeration of it.
		lookingForLarvaeToElectrocuteInProgress = false;
		
	    foreach (var enumerator in larvaeToRemove)
	    {
	        larvaeChasing.Remove(enumerator);
	    }
	    
	    // Releases the block so OnLogic can trigger a strike again.
	    electrocuteInProgress = false;
        yield return null;
    }

    
    public override void AwakeItem()
    {
    	electrocuteInProgress = false;
        // The obstacle is looked up while it is still active and then deactivated.
        eelpoutObstacle = GameObject.Find("EelpoutObstacle");
        eelpoutObstacle.SetActive(false);

		shockPrefab = Resources.Load<GameObject>("Prefabs/3_01_SewersLabyrinth/spine_3_01_shock");
		
		// Collects Larva_4_03B_Chase1, Larva_4_03B_Chase2 and so on under Larvae/Group2 up to the
		// first missing index. The static list is cleared first so a reload doesn't duplicate
		// entries.
		var larvae = GameObject.Find("Larvae").transform.FindChild("Group2");
		
		Transform larva = null;
		larvaeChasing.Clear();
		int idx = 1;
		
		do
		{
			larva = larvae.FindChild("Larva_4_03B_Chase" + idx);
			++idx;
			
			if (larva != null)
			{
				larvaeChasing.Add(larva.gameObject.GetComponent<item_3_01_Larva>());
			}
		} while (larva != null);
    }
    
    public override void RegisterItem()
    {
		// The range point is cached once, and the eelpout starts hidden until EelpoutComes shows
		// it.
		electroHelper = helpers["ElectroRange"].transform.position;
        HideAndDisable();
        
        onTarget += OnTarget;

		onLogic += OnLogic;
    }
    
    void OnDeserialized()
    {
        // Restores the arrival after a load by replaying it sped up.
        if (eelpoutComes)
        {
            EelpoutComes(true);
        }
    }
}
