/*
 * Counts how far the player walks and raises a tummy-ache level at set distances. While the state
 * is Active, OnLogic adds each tick's absolute horizontal movement to infinityDistanceGlobal. Each
 * threshold crossing starts a level-up coroutine that plays escalating animations; the eighth
 * level plays the death animations. The player's "death" animation event then starts game over and
 * sets an achievement. Leaving for Disactivated restores the default skin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class item_1_05B_FartingManager : AItem
{
	public enum State
	{
		Active,
		Disactivated
	};

	/// <summary>
	/// Fields marked SerializeThis keep the level and distance progress in saved games.
	/// </summary>
	[SerializeThis]
	private int						fartLevel				= 0;
	[SerializeThis]
	private float					infinityDistanceGlobal	= 0;
	[SerializeThis]
	private float					BulbBoyPosXOld			= 0;
	[SerializeThis]
	private bool					fixedUpdate				= false;
	[SerializeThis]
	private bool					once					= false;
	
	private bool					levelUpInProgress	= false;
	private float					interval			= 8;
	private float					startInterval		= 16;
	private float					barrier				= 40;

	/****/
	public void OnLogic ()
	{
		// STATE ACTIVE
		if ((State)GetState () == State.Active) 
		{
			// Adds the absolute change in x, so walking back and forth both count toward the
			// total.
			infinityDistanceGlobal += Mathf.Abs(Globals.bulbBoy.transform.position.x - BulbBoyPosXOld);
			BulbBoyPosXOld = Globals.bulbBoy.transform.position.x;

			// The first level fires once the distance passes 16 + 8 = 24. startInterval then moves
			// to the current total, so the next one fires 8 units later, for example after 32.5 if
			// it fired at 24.5.
			if (infinityDistanceGlobal > startInterval + interval)
			{
				startInterval = infinityDistanceGlobal;
				Globals.StartCoroutineWithCursorManagement (this, FartLevelUpSequenceCoroutine ());
			}
		}
	}
	/****/
	private void Disactivated_Enter ()
	{
		Globals.bulbBoy.animations.SetSkin ("default");
	}
	/****/
	public IEnumerator FartLevelUpSequenceCoroutine ()
	{
		levelUpInProgress = true;
		fartLevel++;
		// Level 1 plays a one-time animation and switches to the tummy_ache skin, which the
		// Disactivated entry resets to default.
		if (fartLevel == 1) {
			Globals.bulbBoy.StopMove(true);
			Globals.bulbBoy.animations.StartAnimation ("tummy_ache_first_time", false, 0);
			yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
			Globals.bulbBoy.animations.SetStartPose ();
			Globals.bulbBoy.animations.SetSkin ("tummy_ache");
		} else if (fartLevel < 8) {
			Globals.bulbBoy.StopMove(true);
			// Random.Range(1, 5) picks one of tummy_ache1 to tummy_ache4.
			Globals.bulbBoy.animations.StartAnimation ("tummy_ache" + UnityEngine.Random.Range(1, 5), false, 0);
			yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
			Globals.bulbBoy.animations.SetStartPose ();
		} else {
			Globals.bulbBoy.StopMove(true);
			Globals.bulbBoy.animations.StartAnimation ("tummy_death_start", false, 0);
			yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
			Globals.bulbBoy.animations.StartAnimation ("tummy_death_loop", true, 0);
		}
		levelUpInProgress = false;
	}
	/****/
	private void EventDeath ()
	{
		// Runs when the player's skeleton raises its "death" animation event.
		Globals.StartCoroutineWithCursorManagement (this, Globals.bulbBoy.StartGameOverSequenceCoroutine ());

		Globals.SetAchievement ("ACHIEVEMENT_6_NICE_TO_POO");
	}
	/****/
	public void OnStartMove ()
	{
	}
	/****/
	private void Active_Enter ()
	{
		fartLevel				= 0;
		infinityDistanceGlobal	= 0;
		// Resets the last x to the current position so the first tick after activation adds no
		// jump in distance.
		BulbBoyPosXOld			= Globals.bulbBoy.transform.position.x;
	}
	/****/
	public override void AwakeItem ()
	{
		Initialize<State>();
	}
	/****/
	public override void RegisterItem ()
	{
		Globals.bulbBoy.animations.AddEventCallback ("death", EventDeath);
		ChangeState (State.Disactivated);
		onLogic += OnLogic;
	}

}
