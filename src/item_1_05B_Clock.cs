/*
 * Runs a clock item that swings its pendulum all the time and plays strikes each time the hour
 * value read from mono_1_01_ClockH changes. OnLogic is hooked up in RegisterItem and compares that
 * value with the one seen on the last tick. It then starts one of two coroutines, and the shared
 * strikeInProgress flag stops a new strike from starting while one is running. When the system
 * clock's hour is 0, the ghost sequence plays instead of the ordinary strike.
 */
using UnityEngine;
using System.Collections;
using System;

public class item_1_05B_Clock : AItem
{
	private float				hourOld			= 0;
	private bool				first			= true;
	private AnimationsFramework	ghostAnimations;
	private bool				strikeInProgress= false;
	/****/
	public override void AwakeItem ()
	{
		Transform lightTransform = gameObject.transform.FindChild ("Light");

		// The ghost mesh is hidden in RegisterItem and is shown only during the midnight sequence.
		ghostAnimations = meshes ["spine_1_05B_ghost"].GetComponent<AnimationsFramework> ();
	}
	/****/
	public override void RegisterItem ()
	{
		// The pendulum loops on track 1, so strikes started on track 2 play on a separate track.
		animations.StartAnimation ("pendulum", true, 1);
		// The light starts faded out; the light_start and light_end animation events below fade it
		// in and out.
		lightManager.StartFadeOut (0, iTween.EaseType.linear, 0); 

		animations.AddEventCallback ("light_start", LightStartEvent);
		animations.AddEventCallback ("light_end", LightEndEvent);

		ghostAnimations.LookForSkeletonAnimation ();
		ghostAnimations.meshRenderer.enabled = false;

		onLogic += OnLogic;
	}
	/****/
	private void LightStartEvent ()
	{
		lightManager.StartFadeIn (0, iTween.EaseType.linear, 0);
	}
	/****/
	private void LightEndEvent ()
	{
		lightManager.StartFadeOut (0, iTween.EaseType.linear, 0); 
	}
	/****/
	private IEnumerator StrikeSequenceCoroutine ()
	{
		strikeInProgress = true;

		// Strikes once per hour value and waits for each strike to finish before the next. For
		// example, an hour of 3 gives three strikes and 0 gives none.
		for(int i = 0; i < mono_1_01_ClockH.hour; i+= 1)
		{
			animations.StartAnimation( "strike", false, 2 );
			yield return new WaitForSeconds (animations.DurationToAnimationEnd (2));
		}

		strikeInProgress = false;
	}
	/****/
	private IEnumerator GhostSequenceCoroutine ()
	{
		strikeInProgress = true;

		bool unhide = false;

		// The hidden flag is cleared at the end only if this coroutine set it, so a player who was
		// already hidden stays hidden.
		if (mono_1_05B_HideManager.bbHidden == false) {
			mono_1_05B_HideManager.bbHidden = true;
			unhide = true;
		}

		// If a sub-scene is active, the main scene is started first and the sequence waits 2
		// seconds before moving the camera there.
		if (GameSceneManager.actualSubScene != GameSceneManager.mainScene)
		{
			GameSceneManager.StartScene (GameSceneManager.mainScene);
			Globals.bulbBoy.animations.SetStartPose ();
			yield return new WaitForSeconds (2);
		}
		Globals.soundSystem.ChangeMusicVolume ("Subroom_Main", 1, 0.2f);
		Globals.bulbBoy.StopMove (true);

		npc_1_05B_Chicken chicken	= scene.npcs ["Chicken"].GetComponent<npc_1_05B_Chicken>();
		Vector3 camPos				= Camera.main.transform.position;
		// Only the camera's x is moved to the ghost; y and z keep their current values.
		camPos.x					= ghostAnimations.transform.position.x;
		GameSceneManager.mainScene.MoveCamera (camPos, 1, iTween.EaseType.easeInOutSine, false, true, false, false);
		yield return new WaitForSeconds (1);

		for (int i = 0; i < 12; ++i)
		{
			animations.StartAnimation( "strike", false, 2 );
			yield return new WaitForSeconds (animations.DurationToAnimationEnd (2));
		}

		ghostAnimations.meshRenderer.enabled = true;
		ghostAnimations.SetStartPose();
		ghostAnimations.StartAnimation ("oscilation_mix", true, 2);
		ghostAnimations.StartAnimation ("happy_loop", true, 1);

		float progress = 0;
		do 
		{
			Globals.IncrementProgress(ref progress, 1, -1);
			// Alpha is sin(progress·π/2), which rises from 0 to 1; at progress 0.5 it is about
			// 0.71.
			ghostAnimations.skeletonAnimation.skeleton.a = Mathf.Sin(progress * Globals.PI * 0.5f);		
		 	yield return null;
		} while (progress < 1);

		yield return new WaitForSeconds (8);

		ghostAnimations.StartAnimation ("scared_loop", true, 1);
		yield return new WaitForSeconds (4);

		 progress = 0;
		do 
		{
			Globals.IncrementProgress(ref progress, 0.5f, -1);
			// Shifting the sine by π/2 makes alpha fall from 1 to 0 as progress goes from 0 to 1,
			// which fades the ghost back out.
			ghostAnimations.skeletonAnimation.skeleton.a = Mathf.Sin(Globals.PI / 2 + progress * Globals.PI * 0.5f);		
			yield return null;
		} while (progress < 1);

		ghostAnimations.meshRenderer.enabled = false;
		Globals.soundSystem.ChangeMusicVolume ("Subroom_Main", 1, -1);
		GameSceneManager.mainScene.ReturnMoveCamera (1, iTween.EaseType.easeOutSine);
		yield return new WaitForSeconds (1);

		if (unhide == true)
			mono_1_05B_HideManager.bbHidden = false;

		strikeInProgress = false;

		Globals.SetAchievement ("ACHIEVEMENT_11_MOTHER_I_MISS_YOU");
	}
	/****/
	private void OnLogic ()
	{
		// The first tick only records the current hour, so the clock does not strike on its first
		// logic update.
		if (first == true)
		{
			first = false;			
			hourOld = mono_1_01_ClockH.hour;
		}

		if (strikeInProgress == false)
		if (mono_1_01_ClockH.hour != hourOld) {
			// The flag is set before the coroutine starts, so the next tick cannot launch a second
			// sequence.
			strikeInProgress = true;
			// The real system time, not the in-game hour value, decides whether the midnight
			// sequence plays.
			if (DateTime.Now.Hour == 0) {
				Globals.StartCoroutineWithCursorManagement (this, GhostSequenceCoroutine ());
			} else {
				StartCoroutine (StrikeSequenceCoroutine ());
			}
		}

		hourOld = mono_1_01_ClockH.hour;
	}
}
