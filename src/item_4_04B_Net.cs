/*
 * Plays "vomit" on the first Hitted call, then disables the item. The serialized hitted flag makes
 * a loaded game replay this at higher speed and disable it again.
 */
using UnityEngine;
using System.Collections;

public class item_4_04B_Net : AItem
{
	[SerializeThis]
	private bool hitted = false;

	#region Scene

	public override void AwakeItem()
	{
	}

	#endregion
	#region Actions

	public void Hitted()
	{
		if(!hitted)
		{
			StartCoroutine(HittedSequenceCoroutine());
		}
	}

	#endregion
	#region Sequences

	private IEnumerator HittedSequenceCoroutine()
	{
		// Set before the animation, so a second Hitted during playback does not start another run.
		hitted = true;
		animations.StartAnimation("vomit", false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		Disable();
	}
	
	#endregion

	public override void RegisterItem()
	{
		animations.StartAnimation("idle", true);
	}

	#region Event

	private IEnumerator RestoreCoroutine()
	{
		// Speeds the replay up and restores the normal speed before disabling.
		SpeedUpAnimation();
		animations.StartAnimation("vomit", false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		SlowDownAnimation();
		Disable();
	}
	
	private void OnDeserialized()
	{
		if(hitted)
		{
			StartCoroutine(RestoreCoroutine());
		}
	}

	#endregion
}
