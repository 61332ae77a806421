/*
 * A snail item that walks back and forth between two scene helper points, hides in its shell while
 * the player character is within 4 units, and can be collected and then used on the Blobfish or
 * Eelpout. RegisterItem reads the walk endpoints, hooks the callbacks and starts the endless idle
 * loop. OnLogic compares this tick's range against the last tick's and starts the hide or unhide
 * coroutine only on a change. The `idle` flag links them: hiding clears it and pauses MoveTo, so
 * the idle loop stops its random animations and walks until unhiding sets it again.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class item_3_04B_Mullusk : AItem, ICollectable
{
	
	GameObject eyeHoleHelper;
	MoveTo moveTo;
	Vector3 walkHelperPosition1;
	Vector3 walkHelperPosition2;
	
	bool inRange = false;
	bool inRangeOld = false;
	bool idle = true;
	
	public override void AwakeItem ()
	{
		moveTo = GetComponent<MoveTo>();
	}
	
	public void OnTargetCollect ()
	{
		Globals.StartCoroutineWithCursorManagement (this, TargetCollectSequenceCoroutine());
	}
	IEnumerator TargetCollectSequenceCoroutine ()
	{
		// The character's take animation fires the "shell_show" and "add_inventory_snail" events
		// registered in RegisterItem, which hide this item and put it in the inventory.
		Globals.bulbBoy.animations.StartAnimation ("snail_take", false);
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd ());
		
		// If the character died during the take animation, its pose is left alone so the death
		// animation is not replaced.
		if (!Globals.bulbBoy.dead)
			Globals.bulbBoy.animations.SetStartPose ();

		// EVIDENCE
		Globals.bulbBoy.dreamHints.ForgetDream ("image_3_04B_hint01_take_snail");
		
		Globals.SaveGame ("TakeSnail");
	}
	
	public bool OnUse (AItem targetItem)
	{	
		// The call goes to the scene's NPC registered under that name, not to targetItem itself;
		// any other target returns false.
		if (targetItem is npc_3_04B_Blobfish) {
			scene.npcs["Blobfish"].GetComponent<npc_3_04B_Blobfish>().UseMulluskOnMe ();
			return true;
		} else if (targetItem is npc_3_04B_Eelpout) {
			scene.npcs["Eelpout"].GetComponent<npc_3_04B_Eelpout>().UseMulluskCanGiveShell ();
			return true;
		}
		
		return false;
	}
	
	IEnumerator LoopIdleSequenceCoroutine ()
	{
		// Walk time is 1.5 seconds per unit of XY distance, so endpoints 6 units apart give a
		// 9-second walk; the same value drives MoveTo and the wait that follows.
		float moveTime = Globals.Vector3DistanceXY (walkHelperPosition1, walkHelperPosition2) * 1.5f;
		animations.StartAnimation ("idle", true);
		
		bool first = true;
		while (true)
		{
			// Each round spends a random 5–15 second budget in 3–5 second gaps. The budget is
			// checked only after a gap, so at least one gap always runs and the total can
			// overshoot: a budget of 7 with gaps of 4 and 4 runs two gaps.
			float waittime = Random.Range (5f, 15f);
			do
			{
				float gaptime = Random.Range (3f, 5f);
				waittime -= gaptime;
				yield return new WaitForSeconds (gaptime);
				
				if (idle)
				{
					// Integer Random.Range excludes its upper bound, so the cases 0, 1 and 2 are
					// equally likely.
					switch (Random.Range (0, 3))
					{
					case 0:
						animations.StartAnimation ("idle_blink", false, 1);
						break;
					case 1:
						animations.StartAnimation ("idle_hide_eyes", false, 1);
						break;
					case 2:
						animations.StartAnimation ("idle_look_around", false, 1);
						break;
					}
				}
				// This wait runs even while hidden, so the budget keeps being spent while the
				// snail is in its shell.
				yield return new WaitForSeconds (animations.DurationToAnimationEnd ());
		
			} while (waittime > 0);
			
			if (idle)
			{
				// The first walk uses the mesh's starting facing. Every later walk mirrors the
				// mesh first, because the endpoints were swapped after the previous walk.
				if (!first)
				{
					Vector3 iScale = meshes["spine_3_04B_snail"].transform.localScale;
					iScale.x *= -1f;
					meshes["spine_3_04B_snail"].transform.localScale = iScale;
				}
				
				moveTo.StartMove (walkHelperPosition2, moveTime);
				animations.StartAnimation ("walk", true);
				yield return new WaitForSeconds (moveTime);
				
				animations.StartAnimation ("idle", true);
			
				// Swapping the endpoints makes the next walk return to where this one started.
				Vector3 tmp = walkHelperPosition1;
				walkHelperPosition1 = walkHelperPosition2;
				walkHelperPosition2 = tmp;
			}
			
			first = false;
		}
	}
	
	/// <summary>
	/// Returns a stand helper based on the snail's position. If the item is mirrored (negative x
	/// scale), left and right are swapped first. The right one is returned when the snail is left
	/// of MulluskTakeOrientationHelper. For example, an unmirrored snail at x=2 with the helper at
	/// x=5 returns StandHelperRight.
	/// </summary>
	public override GameObject GetStandHelper ()
	{
		GameObject l = helpers["StandHelperLeft"];
		GameObject r = helpers["StandHelperRight"];
		
		if (transform.localScale.x < 0)
		{
			GameObject swap = l;
			l = r;
			r = swap;
		}
		
		if (transform.position.x < scene.globalHelpers["MulluskTakeOrientationHelper"].transform.position.x)
			return r;
		
		return l;
	}
	
	IEnumerator HiddenStartSequenceCoroutine ()
	{
		// Clearing idle first stops the idle loop from starting random animations or a new walk,
		// and the pause halts any walk already in progress.
		idle = false;
		moveTo.Pause ();
		
		animations.SetStartPose ();
		animations.StartAnimation ("hidden_start", false);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd ());
		animations.StartAnimation ("hidden_loop", true);
	}
	
	IEnumerator HiddenReverseSequenceCoroutine ()
	{
		// The 2-second delay is the pause before the snail comes out. Because idle stays false
		// until this sequence ends, re-entering range meanwhile starts no new hide.
		yield return new WaitForSeconds (2f);
		
		animations.StartAnimation ("hidden_reverse", false);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd ());
		animations.StartAnimation ("idle", true);
		
		moveTo.Resume ();
		idle = true;
	}
	
	void OnLogic ()
	{
		/////////////////////
		// Hide and restore //
		/////////////////////
		
		inRange = false;
		// The snail counts as in range within 4 units of the character in XY.
		if (Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, transform.position) < 4f)
			inRange = true;
		
		// Only changes in range start a coroutine; staying in or out of range does nothing.
		if (idle && inRange && !inRangeOld)
			StartCoroutine (HiddenStartSequenceCoroutine ());
		
		if (!idle && !inRange && inRangeOld)
			StartCoroutine (HiddenReverseSequenceCoroutine ());
		
		inRangeOld = inRange;
		
	}
	
	public override void RegisterItem ()
	{
		// The right helper is the first endpoint, so the first walk heads to
		// MulluskWalkHelperLeft.
		walkHelperPosition1 = scene.globalHelpers["MulluskWalkHelperRight"].transform.position;
		walkHelperPosition2 = scene.globalHelpers["MulluskWalkHelperLeft"].transform.position;
		
		Globals.bulbBoy.animations.AddEventCallback ("shell_show", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback ("add_inventory_snail", AddToInventory);
		
		StartCoroutine (LoopIdleSequenceCoroutine ());
		
		onTarget += OnTargetCollect;
		inventoryItemData.onUse += OnUse;
		onLogic += OnLogic;
	}
}
