/*
 * Drives a background character through three animation phases that the decoy scene runs in order:
 * a happy loop that ends by telling the runner actor to stop, a one-shot transform, and a
 * three-second evil loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class item_5_05B_B_BackgroundActor : AItem {

	void OnLogic()
	{
	}

	public override void AwakeItem()
	{

	}

	public override void RegisterItem()
	{

	}


	public IEnumerator FirstPhaseCoroutine()
	{
		animations.SetStartPose();
		animations.StartAnimation("happy_forward_mix", false, 1);

		float dTime = 0.0f;

		do
		{
			animations.StartAnimation("happy_loop", false, 0);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
			dTime += Time.deltaTime;
		}
		while (dTime < animations.DurationToAnimationEnd(1) + 1.0f);
		
		// Ends the runner's do-while in RunCoroutine, which then sets isScared so the scene can go
		// on.
		scene.items["BulbboyActor"].GetComponent<item_5_05B_B_BulbboyActor>().stopRunning = true;
	}

	public IEnumerator SecondPhaseCoroutine()
	{
		animations.StartAnimation("transform", false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
	}

	public IEnumerator ThirdPhaseCoroutine()
	{
		animations.StartAnimation("evil_loop", true);
		yield return new WaitForSeconds(3.0f);
	}
}
