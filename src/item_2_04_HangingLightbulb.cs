/*
 * Shaking hanging bulb controlled from outside. StartShaking runs a start animation, then a
 * looping shake until StopShaking clears shakingInProgress, then an end animation and a looping
 * idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class item_2_04_HangingLightbulb : AItem {


	bool shakingInProgress = false;





	public item_2_04_HangingLightbulb() 
	{
		
	}





	public void StartShaking()
	{
		// The flag blocks a second coroutine while one runs; it is set on the coroutine's first
		// step, which StartCoroutine runs immediately.
		if (!shakingInProgress)
			StartCoroutine(ShakingSequencecoroutine());
	}





	public void StopShaking()
	{
		shakingInProgress = false;
	}





	IEnumerator ShakingSequencecoroutine()
	{		
		shakingInProgress = true;

		animations.StartAnimation("shake_start");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());

		animations.StartAnimation("shake_loop", true);

		// The do-while waits at least one frame, so a StopShaking call during shake_start still
		// lets the loop play for a frame before shake_end.
		do {
			yield return null;
		} while(shakingInProgress);
		

		animations.StartAnimation("shake_end");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());

		animations.StartAnimation("idle", true);
	}



	// LIFECYCLE ─────────────────────────────────────────────────────────────



	public override void AwakeItem()
	{
	}



	public override void RegisterItem() 
	{


	}
}
