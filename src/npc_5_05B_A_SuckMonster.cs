/*
 * A monster that swallows the bulb boy once he comes within 0.8 units of its stand helper. It
 * plays suck on track 1 while pulling him to the helper over that clip's length, hides his
 * renderer and pins him to the monster's glowka bone, then plays kill and kill_loop. The
 * red_screen animation event forwards to the bulb boy's death handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class npc_5_05B_A_SuckMonster : AItem {

	GameObject standHelper;
	
	void OnTarget()
	{
	}

	/// <summary>
	/// Set when the sequence starts and never cleared in this class, so the swallow happens once.
	/// </summary>
	bool suckInProgress = false;

	void OnLogic()
	{
		if (suckInProgress == false)
		{
			float d = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, standHelper.transform.position);
			
			if (d < 0.8f)
				Globals.StartCoroutineWithCursorManagement(this, SuckSequenceCoroutine());
		}
	}

	IEnumerator SuckSequenceCoroutine()
	{
		suckInProgress = true;

		animations.StartAnimation("suck", false, 1, true);

		Vector3 start = Globals.bulbBoy.transform.position;
		float waitTime = animations.DurationToAnimationEnd(1);
		float time = 0.0f;
		Vector3 p;

		do
		{
			time += Time.deltaTime;
			// A linear pull: when time is half of waitTime he is halfway from his start to the
			// helper. His own z is kept, so his depth does not change.
			p = start + (time / waitTime) * (standHelper.transform.position - start);
			p.z = Globals.bulbBoy.transform.position.z;
			Globals.bulbBoy.transform.position = p;

			yield return null;
		}
		while (time < waitTime);

		Globals.bulbBoy.animations.meshRenderer.enabled = false;
		BoneFollower bf = Globals.bulbBoy.gameObject.AddComponent<BoneFollower>();
		bf.followBoneRotation = false;
		bf.followZPosition = false;
		bf.enabled = true;
		bf.boneName = "glowka";
		bf.skeletonRenderer = animations.meshRenderer.GetComponent<SkeletonAnimation>();
		bf.DoUpdate();
		
		animations.StartAnimation("kill", false, 1, true);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
		
		animations.StartAnimation("kill_loop", false, 1, true);
	}

	void EventDeath()
	{
		Globals.bulbBoy.moveSystem.EventDeath();
	}
	
	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		standHelper = helpers["StandHelper"];

		animations.AddEventCallback("red_screen", new AnimationsFramework.DelegateOnEvent(EventDeath));
		animations.StartAnimation("idle", true);

		onTarget += new DelegateOnTarget(OnTarget);	
		onLogic += new DelegateOnLogic(OnLogic);
	}

}
