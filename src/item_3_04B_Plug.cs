/*
 * A bath plug pulled out through an effort sequence on the character. Success unplugs it, summons
 * the Eelpout, moves the character to UnpluggedHelper and plays a laugh; failure returns
 * everything to idle. The serialized `opened` flag is restored in OnDeserialized so a loaded game
 * shows the plug already out.
 */
using System.Collections;
using UnityEngine;

public class item_3_04B_Plug : AItem
{
	
	[SerializeThis]
	bool opened = false;
	AnimationFollower animationsFollower;
	
	public override void AwakeItem ()
	{
	 	animationsFollower = GetComponent<AnimationFollower>();
	}
	
	public void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine ());
	}
	
	IEnumerator TargetSequenceCoroutine ()
	{
		// Lets the plug's current animation finish before the effort starts.
		yield return new WaitForSeconds (animations.DurationToAnimationEnd ());
		
		// The follower is enabled only during the effort; both Successful and Failure disable it
		// again.
		animationsFollower.enabled = true;
		// Successful and Failure are passed in as the two outcome callbacks of the effort
		// sequence.
		Globals.StartCoroutineWithCursorManagement (this, Globals.bulbBoy.StartEffortSequenceCoroutine ("effort_bath_plug", 0.1f, 0.08f, 0.18f, 0, 3, Successful, Failure, 10f, 15));
	}
	
	void Successful ()
	{
		// The light effect is turned back on only at the end of SuccessfulSequenceCoroutine, and
		// only if no larva death animation is playing.
		Globals.bulbBoy.lightManager.enabled2DVLS = false;
		animationsFollower.enabled = false;
		Globals.StartCoroutineWithCursorManagement (this, SuccessfulSequenceCoroutine ());
	}
	
	IEnumerator SuccessfulSequenceCoroutine ()
	{
		Disable ();
		animations.StartAnimation ("unplugged_loop", true);
		
		scene.npcs["Eelpout"].GetComponent<npc_3_04B_Eelpout>().EelpoutComes (false);
		Globals.bulbBoy.animations.SetStartPose ();
		// Updating by zero time applies the start pose at once, before the character is moved to
		// UnpluggedHelper.
		Globals.bulbBoy.animations.skeletonAnimation.Update (0f);
		Globals.bulbBoy.transform.position = scene.globalHelpers["UnpluggedHelper"].transform.position;
		Globals.bulbBoy.moveSystem.direction = 1;

		// The larva death check runs both before and after the laugh. Either hit ends the sequence
		// with `opened` still false.
		bool anim_death = false;
		if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" ||
			Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
			anim_death = true;

		if (anim_death)
			yield break;

		Globals.bulbBoy.animations.StartAnimation ("laugh", false);
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd ());
		
		anim_death = false;
		if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" ||
			Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
			anim_death = true;
		
		if (anim_death)
			yield break;

		Globals.bulbBoy.animations.SetStartPose ();
		opened = true;
		Globals.bulbBoy.lightManager.enabled2DVLS = true;
	}
	
	void Failure ()
	{
		animationsFollower.enabled = false;
		Globals.bulbBoy.animations.SetStartPose ();
		animations.StartAnimation ("idle", true);
	}
	
	public override void RegisterItem ()
	{
		animations.StartAnimation ("idle", true);
		onTarget += OnTarget;
	}
	
	void OnDeserialized ()
	{
		// Restores the unplugged look after loading; otherwise RegisterItem's idle animation
		// stays.
		if (opened)
			animations.StartAnimation ("unplugged_loop", true);
	}
}
