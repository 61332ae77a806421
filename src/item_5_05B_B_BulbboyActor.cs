/*
 * Plays a runner character that repeats its run animation until another actor sets stopRunning,
 * then raises isScared for the scene to poll. ResetFlags must run before RunCoroutine, because a
 * stale stopRunning would end the run after one cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class item_5_05B_B_BulbboyActor : AItem
{
	public bool stopRunning = false;
	public bool isScared = false;

	void OnLogic()
	{
	}
	
	public override void AwakeItem()
	{

	}
	
	public override void RegisterItem()
	{

	}

	public void ResetFlags()
	{
		stopRunning = false;
		isScared = false;
	}

	public IEnumerator ScaredCoroutine()
	{
		animations.SetStartPose();
		animations.StartAnimation("scared", true);
		yield return new WaitForSeconds(3.0f);
		animations.StartAnimation("hide_hand", false, 4);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(4));
		animations.StopAnimations(0);
		yield return null;
	}

	public IEnumerator RunCoroutine()
	{
		do
		{
			animations.SetStartPose();
			animations.StartAnimation("run", false);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		}
		while (stopRunning == false);

		isScared = true;
	}
}
