/*
 * Plays an idle loop on the window from scene start. On a second track it alternates two flying
 * overlays forever, with a random pause after each.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[DoNotSerializePublic]
public class item_0_01_Window : AItem
{
	/// <summary>
	/// Picks which of the two overlays plays next. It is flipped on every pass, so they strictly
	/// alternate.
	/// </summary>
	private bool flyToRight = true;

	public float flappyFlyAnimationMinWait = 1f;
	
	public float flappyFlyAnimationMaxWait = 8f;

	public item_0_01_Window()
	{
	}

	private void OnLogic()
	{
	}

	private void OnTarget()
	{
	}

	private void OnSceneStart()
	{
		base.StartCoroutine(this.FlappyFlyCoroutine());
	}

	public override void AwakeItem()
	{
	}

	public override void RegisterItem()
	{
		this.onTarget += new AItem.DelegateOnTarget(this.OnTarget);
		this.onSceneStart += new AItem.DelegateOnSceneStart(this.OnSceneStart);
	}

	public IEnumerator FlappyFlyCoroutine()
	{
		this.animations.SetStartPose();
		// Idle runs looped on track 0, and the overlays use track 1 so they play on top of it.
		this.animations.StartAnimation("idle", true, 0, true);
		while (true)
		{
			if (this.flyToRight)
			{
				this.flyToRight = !this.flyToRight;
				this.animations.StartAnimation("flappy_random", false, 1, true);
				float duration = this.animations.DurationToAnimationEnd(1);
				// The wait covers the whole overlay plus a random extra. With a 2 s animation and
				// the default 1 and 8, the pause falls between 3 and 10 s.
				float randomTime = UnityEngine.Random.Range(duration + this.flappyFlyAnimationMinWait, duration + this.flappyFlyAnimationMaxWait);
				yield return new WaitForSeconds(randomTime);
			}
			else
			{
				this.flyToRight = !this.flyToRight;
				this.animations.StartAnimation("flappy_random2", false, 1, true);
				float duration = this.animations.DurationToAnimationEnd(1);
				float randomTime = UnityEngine.Random.Range(duration + this.flappyFlyAnimationMinWait, duration + this.flappyFlyAnimationMaxWait);
				yield return new WaitForSeconds(randomTime);
			}
		}
	}
}
