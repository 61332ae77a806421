/*
 * An NPC item whose registration starts an endless loop that plays idle and turns the registered
 * bone toward the player every frame. ReactionHappySequenceCoroutine sets happyInProgress. From
 * then on, OnLogic adds or removes the love skin as the player crosses the LoveHelper's x
 * position. Both flags are serialized, and OnDeserialized restarts the happy sequence if it had
 * begun.
 */
using UnityEngine;
using System.Collections;

public class npc_6_01_Eelpout : AItem
{
	[SerializeThis]
	private bool loveOn = false;

	[SerializeThis]
	private bool happyInProgress = false;

	private void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}

	private IEnumerator TargetSequenceCoroutine()
	{
		yield return null;
	}

	private void OnLogic()
	{
		if (happyInProgress)
		{
			// loveOn makes each skin change happen once per crossing rather than on every frame
			// while the player stays on one side.
			if (Globals.bulbBoy.transform.position.x > helpers["LoveHelper"].transform.position.x)
			{
				if (!loveOn)
				{
					animations.SetSkin("love");
					animations.StartAnimation("happy", true, 0);
					// Updating the skeleton with zero delta applies the new skin and restarted
					// pose in the same frame.
					animations.skeletonAnimation.Update(0);
					loveOn = true;
				}
			}
			else
			{
				if (loveOn)
				{
					animations.SetSkin(string.Empty);
					animations.StartAnimation("happy", true, 0);
					animations.skeletonAnimation.Update(0);
					loveOn = false;
				}
			}
		}
	}

	public override void AwakeItem()
	{
	}

	public IEnumerator ReactionFearSequenceCoroutine()
	{

		animations.SetStartPose();
		animations.StartAnimation("worried", true, 0);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
	}

	public IEnumerator ReactionHappySequenceCoroutine()
	{
		// Set before the first yield so OnLogic's skin tracking starts at once and a save taken
		// during happy_start restores the sequence.
		happyInProgress = true;
		animations.StartAnimation("happy_start", false, 0);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		animations.StartAnimation("happy", true, 0);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
	}

	private IEnumerator LoopSequenceCoroutine()
	{
		animations.StartAnimation("idle", true, 0);

		// rotate starts from the bone's local Euler angles, and only its z component changes
		// afterwards. mono_6_01_EelpoutBone.registeredBone must already be set here, because it is
		// read before the first yield.
		var rotate = mono_6_01_EelpoutBone.registeredBone.transform.localRotation.eulerAngles;
		float time = Random.Range(5f, 15f);
		while (true)
		{
			time -= Time.deltaTime;
			if (time < 0)
				time = Random.Range(5f, 15f);

			Vector3 dir = mono_6_01_EelpoutBone.registeredBone.transform.position - Globals.bulbBoy.transform.position;
			// Atan2 gives the direction from the player to the bone in radians, from -π to π.
			// Negative results are shifted into 0 to 2π before conversion to degrees.
			float target = Mathf.Atan2(dir.y, dir.x);
			if (target < 0)
				target += (float)System.Math.PI * 2;
			if (target > (float)System.Math.PI * 2)
				target -= (float)System.Math.PI * 2;

			target *= (180 / (float)System.Math.PI);

			var targetRotate = Vector3.zero;
			// Example: with the bone directly right of the player, the angle is 0° and the target
			// is 0+180-10 = 170. With the bone directly above, it is 90+170 = 260, clamped to 238.
			targetRotate.z = (target + 180) - 10;
			if (targetRotate.z > 238)
				targetRotate.z = 238;
			// LerpAngle takes the shorter way around. At 60 fps the factor 1/60/0.9 ≈ 0.0185
			// closes about 1.85% of the remaining angle each frame.
			rotate.z = Mathf.LerpAngle(rotate.z, targetRotate.z, Time.deltaTime / 0.9f);

			mono_6_01_EelpoutBone.registeredBone.transform.rotation = Quaternion.Euler(rotate);
			yield return null;
		}
	}

	public override void RegisterItem()
	{
		StartCoroutine(LoopSequenceCoroutine());

		onTarget += OnTarget;
		onLogic += OnLogic;
	}

	void OnDeserialized()
	{
		if (happyInProgress)
		{
			StartCoroutine(ReactionHappySequenceCoroutine());
		}
	}
}
