/*
 * Runs the mothdog of scene 6_01. It loops a normal sit until the grandpa's start sequence
 * triggers ReactionFearSequenceCoroutine. That loops an anxious pose and barks at random intervals
 * until ReactionHappySequenceCoroutine clears fearInProgress and switches to a relief loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class npc_6_01_Mothdog : AItem {
		
		// Private variables -----------------------------------------------------
	private bool fearInProgress;
		
		// Private functions -----------------------------------------------------
	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
		
		// Other functions -------------------------------------------------------
	private IEnumerator TargetSequenceCoroutine() {
		yield return null;
	}
	
	private void OnLogic() {

	}
		
		// Implementation of AItem -----------------------------------------------
	public override void AwakeItem() {
	}
	
	// Sequences
	public IEnumerator ReactionHappySequenceCoroutine() {
		// Clearing the flag ends the fear coroutine's loop on its next check.
		fearInProgress = false;
		
		animations.SetStartPose();
		animations.StartAnimation("sit_relief_loop", true, 0, true);
		
		yield return null;
	}
	
	public IEnumerator ReactionFearSequenceCoroutine() {
		animations.SetStartPose();
		animations.StartAnimation("sit_anxious_start", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.SetStartPose();
		animations.StartAnimation("sit_anxious_loop", true, 0, true);
		
		fearInProgress = true;
		
		// The first bark comes after 5 to 15 seconds and each later one after 2 to 8. For example,
		// with time at 0.01 and a 0.016-second frame, time drops below 0, is redrawn and a bark
		// plays. The countdown pauses while the bark animation runs.
		float time = UnityEngine.Random.Range(5f, 15f);
		do {
			time -= Time.deltaTime;
			
			if (time < 0) {
				time = UnityEngine.Random.Range(2f, 8f);
				
				animations.SetStartPose();
				animations.StartAnimation("sit_bark", false, 0, true);
				
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				
				animations.SetStartPose();
				animations.StartAnimation("sit_anxious_loop", true, 0, true);
			}
			
			yield return null;
		} while (fearInProgress);
	}
		
		// IObserver members -----------------------------------------------------
	public override void RegisterItem() {
		animations.StartAnimation("sit_normal_loop", true, 0, true);
		
		onTarget += OnTarget;
	}
}
