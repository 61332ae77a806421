/*
 * Makes the title-screen bulb boy blink by looping random picks from 0 to 99. Below 10 it waits
 * for any left or right blink plus 3 seconds, then blinks both eyes on track 3. From 10 to 14 it
 * blinks the left eye on track 1, and from 15 to 19 the right eye on track 2. Each blink is
 * followed by a wait of its duration plus 3 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_Titlescreen_BulbBoyStandee : AItem {
	
	// Private functions -----------------------------------------------------	
	// Other functions -------------------------------------------------------
	private void OnLogic() {
		
	}

	private void OnTarget() {
	}
	
	private void OnSceneStart(){
		StartCoroutine (BlinkEyesCoroutine());
	}

	// Implementation of AItem -----------------------------------------------
	public override void AwakeItem() {
	}
	
	public override void RegisterItem() {
		onTarget += OnTarget;
		// The blink loop starts when the scene starts, not on awake.
		onSceneStart += OnSceneStart;
	}

	// Blink eyes regularly
	public IEnumerator BlinkEyesCoroutine()
	{
		bool exit = false;
		while(!exit)
		{
			int random = UnityEngine.Random.Range(0, 100);
			float randomTime = 3f;

			if(random < 10)
			{
				//blink both eyes, 10%
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(1)+animations.DurationToAnimationEnd(2)+randomTime);
				
				animations.StartAnimation("eyes_blink", false, 3, true);
				
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(3)+randomTime);
			}

			
			else if(random < 15)
			{
				//left eye blink only, 5%
				animations.StartAnimation("Leye_blink", false, 1, true);
				
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(1)+randomTime);
			}

			else if(random < 20)
			{
				//right eye blink only, 5%
				animations.StartAnimation("Reye_blink", false, 2, true);
				
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(2)+randomTime);
			}


		}

	}

}
