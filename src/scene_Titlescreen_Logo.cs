/*
 * Animates the title logo: from scene start it loops, picking "flicker" or "flicker2" at random on
 * track 1 and waiting that animation's length plus 4 to 8 seconds. Outside the demo build, the
 * Mesh/lite child is hidden on awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_Titlescreen_Logo : AItem {
		
	// Private functions -----------------------------------------------------	
	// Other functions -------------------------------------------------------
	private void OnLogic() {
		
	}

	private void OnTarget() {
	}
	
	private void OnSceneStart() {
		StartCoroutine (BulbCoroutine ());
	}
	
	// Implementation of AItem -----------------------------------------------
	public override void AwakeItem() {
		if(!Globals.IsDemo())
		{
			transform.FindChild("Mesh").FindChild("lite").gameObject.SetActive(false);
		}
	}
	
	public override void RegisterItem() {
		onTarget += OnTarget;
		onSceneStart += OnSceneStart;
	}

	public IEnumerator BulbCoroutine() {

		while (true) {
		
			// The integer Range excludes its upper bound, so the pick is 0 or 1.
			int random = UnityEngine.Random.Range(0, 2);
			float randomTime = UnityEngine.Random.Range (4f, 8f);

			switch(random) {
				case 0:
					animations.StartAnimation("flicker", false, 1, true);
				
					yield return new WaitForSeconds(animations.DurationToAnimationEnd(1)+randomTime);
				break;
				
				case 1:
					animations.StartAnimation("flicker2", false, 1, true);
				
					yield return new WaitForSeconds(animations.DurationToAnimationEnd(1)+randomTime);
				break;

			}
		}
	}
}
