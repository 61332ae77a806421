/*
 * Plays "hit" each time Hitted is called, then returns to the looping "idle" that registration
 * also starts.
 */
using UnityEngine;
using System.Collections;

public class item_4_04B_Obstacle : AItem
{
	#region Scene

	public override void AwakeItem()
	{
	}
	
	#endregion
	#region Actions
	
	public void Hitted()
	{
		// There is no guard, so a call during playback starts the hit animation again.
		StartCoroutine(HittedSequenceCoroutine());
	}
	
	#endregion
	#region Sequences
	
	private IEnumerator HittedSequenceCoroutine()
	{
		animations.StartAnimation("hit", false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("idle", true);
	}
	
	#endregion
	
	public override void RegisterItem()
	{
		animations.StartAnimation("idle", true);
	}
}
