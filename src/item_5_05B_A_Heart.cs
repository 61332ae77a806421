/*
 * Animates the heart from registration on. A light shock starts, a beat repeats every few seconds
 * over a looping idle, and blinks come at random intervals. Clicking it plays the bulb boy's
 * attack animation and starts the Tongue subroom.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_A_Heart : AItem
{
	scene_5_05B_A_Inside sceneInside;

	void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	IEnumerator TargetSequenceCoroutine ()
	{
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.transform.localRotation = Quaternion.identity;
		Globals.bulbBoy.animations.StartAnimation("evil_attack_start", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.StartAnimation("evil_attack_loop", true, 0, true);

		GameSceneManager.StartSceneWithName("Subroom_C_Tongue", string.Empty);
	}

	IEnumerator StartBeatingSequenceCoroutine ()
	{
		// The idle loop runs on track 3, the beat on track 1 and blinks on track 2, so they play
		// together.
		animations.StartAnimation("idle_mix", true, 3, true);
		animations.StartAnimation("beat", false, 1, true);

		while (true)
		{
			// Each cycle waits 4 seconds, stops the idle track, plays one beat to its end and then
			// resumes idle.
			yield return new WaitForSeconds(4);
			animations.StopAnimations(3);
			animations.StartAnimation("beat", false, 1, true);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
			animations.StartAnimation("idle_mix", true, 3, true);
		}
	}

	IEnumerator StartBlinkingSequenceCoroutine ()
	{
		while (true)
		{
			// Blinks are skipped during the first-time-inside intro, but the random 2 to 12 second
			// wait still runs.
			if (sceneInside.firstTimeInsideInProgress == false)
			{
				animations.StartAnimation("blink", false, 2, true);
			}
			yield return new WaitForSeconds(Random.RandomRange(2f, 12f));
		}
	}

	public override void AwakeItem ()
	{
		
	}
	
	public override void RegisterItem ()
	{
		sceneInside = GameSceneManager.GetSceneWithName("Subroom_A_Inside").GetComponent<scene_5_05B_A_Inside>();
		lightManager.StartShock(0.8f, 1.1f, 0);
		StartCoroutine(StartBlinkingSequenceCoroutine());
		StartCoroutine(StartBeatingSequenceCoroutine());
		onTarget += OnTarget;
	}
} //class end
