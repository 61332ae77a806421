/*
 * Shelf that breaks in five stages. Each BreakSequenceCoroutine call advances the serialized state
 * by one, up to 5, and plays "{state}break" on track 2 at half time scale. Stage 4 adds a looping
 * idle, and stage 5 forgets a dream hint and disables the item. Targeting the shelf below stage 5,
 * with nothing pinned to the cursor, makes the hero reach, pans the camera and hands over to
 * Poopess's shelf defence. After loading, OnDeserialized replays the saved stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_2_04_Shelf : AItem  
{
	[SerializeThis]
	int state  =  0;
	[SerializeThis]
	bool idle = true;

	/// <summary>
	/// Set only while restoring stage 5, to skip one show_elbow_pipe event.
	/// </summary>
	bool isDeserializing = false;

	public item_2_04_Shelf() 
	{
		
	}


	void OnLogic()
	{
		

	}

	public override void AwakeItem()
	{
		
    }

	void SetSpeed()
	{
		
	}

	public void PoopessScreamStart()
	{
		// The scream runs looped on track 1, apart from the break animations on track 2, so
		// stopping it leaves the breaks alone.
		animations.StartAnimation("scream_mix", true, 1);
	}

	public void PoopessScreamStop()
	{
		animations.StopAnimations(1);
	}

	public IEnumerator BreakSequenceCoroutine()
	{
		// Calls at stage 5 do nothing, so the shelf cannot break further.
		if (state < 5)
		{
			idle = false;
			state++;
			if (state == 5)
			{
				Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint5_scream_shelf");
				Disable();
			}
			// Example: the third break plays "3break".
			string anim = $"{state}break";
			animations.SetTimeScale(0.5f);
			animations.StartAnimation(anim, false, 2);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd());
			SetSpeed();
			// Only stage 4 gets a looping idle after its break; other stages stay on their last
			// frame.
			if (state == 4) 
			{
				anim = $"{state}break_idle";
				animations.StartAnimation(anim, true, 2);
			}
			idle = true;
		}
	}


	IEnumerator IdleSequenceCoroutine()
	{
		while(true)
		{
			if (idle)
			{
				SetSpeed();
			}
			yield return null;			
		}
	}



	public void ShowElbowPipe()
	{
		// The flag skips the one event fired while replaying stage 5, then resets so later events
		// show the pipe again.
		if (!isDeserializing) {
			scene.items["Pipe"].GetComponent<item_2_04_Pipe>().ShowAndEnable();
		}
		isDeserializing = false;
	}


	public void OnTarget()
	{
		if (state < 5 && CursorManager.pinnedItem == null)
			Globals.StartCoroutineWithCursorManagement(this, ReachShelfSequenceCoroutine());
	}


	IEnumerator ReachShelfSequenceCoroutine() {

		Globals.bulbBoy.StopMove(true);

		// Turns the hero toward the shelf: FlipX(1) when the shelf is to the right.
		if (transform.position.x > Globals.bulbBoy.transform.position.x)
			Globals.bulbBoy.moveSystem.FlipX(1);
		else
			Globals.bulbBoy.moveSystem.FlipX(-1);

		Globals.bulbBoy.animations.StartAnimation("reach");

		// The camera pans to the shelf view for 1 s, then eases back over 0.8 s; Poopess's defence
		// starts 0.4 s into the return.
		scene.MoveCamera(scene.globalHelpers["ShelfCameraViewHelper"].transform.position, 1f, iTween.EaseType.easeInOutSine);

		yield return new WaitForSeconds(1f);

		scene.ReturnMoveCamera(0.8f, iTween.EaseType.easeOutSine);

		yield return new WaitForSeconds(0.4f);

		Globals.StartCoroutineWithCursorManagement(this, scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>().ShelfDefenseSequenceCoroutine());
	}



	public override void RegisterItem() {

		// Animation
		animations.AddEventCallback("show_elbow_pipe", ShowElbowPipe);

		// The shelf's starting time scale is taken from the fan switch's speed.
		animations.SetTimeScale(scene.items["FanSwitch"].GetComponent<item_2_04_FanSwitch>().GetSpeed());

		StartCoroutine(IdleSequenceCoroutine());

		onTarget += OnTarget;
	}

	public IEnumerator RestoreBreakSequenceCoroutine()
	{
		// State 0 means never broken, so nothing is replayed.
		if (state > 0 && state <= 5)
		{
			if (state == 5) {
				// Set before the replay so the show_elbow_pipe event from "5break" does not show
				// the pipe again.
				isDeserializing = true; 
			}
			animations.SetStartPose();
			SpeedUpAnimation();
			string anim = $"{state}break";
			animations.StartAnimation(anim, false, 2);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd());
			if (state == 4) 
			{
				anim = $"{state}break_idle";
				// Restore puts the loop on track 2, as a live break does.
				animations.StartAnimation(anim, true, 2);
			}
			SlowDownAnimation();
		}
	}

	void OnDeserialized()
	{	
		StartCoroutine(RestoreBreakSequenceCoroutine());
	}
}
