/*
 * Runs a shelf box that moves through three saved states. It starts at "idle_on_shelf", changes to
 * "fall_from_shelf" when FallFromShelf is called, and changes to "music_box" when the mothdog's
 * animation fires "box_hit". Targeting the box plays the mothdog's box_use, then a fear loop, then
 * fly_happy, and disables the box. The saved animation name is replayed when a game is loaded.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Box : AItem {
	
	/// <summary>
	/// Saved with the game so OnDeserialized can restore the box's visual state.
	/// </summary>
	[SerializeThis]
	public string currentAnimationName = "idle_on_shelf";
	
	void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	IEnumerator TargetSequenceCoroutine()
	{
		Globals.mothdog.animations.StartAnimation("box_use", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd(0));
		
		Globals.mothdog.animations.SetStartPose();
		Globals.mothdog.animations.StartAnimation("fear_loop", true, TrackSectionID.MainTrack);
		// Waits ten times the fear loop's reported duration; for example, 0.8 s gives about 8 s of
		// fear.
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd(0) * 10);
		
		Globals.mothdog.animations.SetStartPose();
		Globals.mothdog.animations.StartAnimation("fly_happy", true, TrackSectionID.MainTrack);
		
		Disable();
		
		yield return null;
	}
	
	public void FallFromShelf()
	{
		currentAnimationName = "fall_from_shelf";
		animations.StartAnimation("fall_from_shelf", false, TrackSectionID.MainTrack);
	}
	void BoxHitEvent()
	{
		currentAnimationName = "music_box";
		animations.StartAnimation(currentAnimationName, false, TrackSectionID.MainTrack);
	}
	void OnLogic()
	{
	}
	public override void AwakeItem() 
	{
	}
	
	void BoxInFrontEvent()
	{
		// Sets z to -3.20 when the box animation fires "box_in_front".
		transform.position = Globals.Vector3WithZ(transform.position, -3.20f);
	}
	public override void RegisterItem() 
	{
		animations.AddEventCallback("box_in_front", BoxInFrontEvent);
		// Registered on the mothdog's animations, not on the box's own, so the mothdog's animation
		// triggers the music box.
		Globals.mothdog.animations.AddEventCallback("box_hit", BoxHitEvent);
		onTarget += OnTarget;
	}
	
	void OnDeserialized()
	{
		// Replays whichever animation name was saved, bracketed by SpeedUpAnimation and
		// SlowDownAnimation.
		SpeedUpAnimation();
		animations.StartAnimation(currentAnimationName, false, TrackSectionID.MainTrack);
		SlowDownAnimation();
	}
}
