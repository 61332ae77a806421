/*
 * Runs the grandpa of scene 6_01. StartSequenceCoroutine, started by the main scene, plays the
 * intro, makes him choke, topples the chair and sets canGetDown. Clicking him walks the bulb boy
 * over and starts an effort sequence: success leads to the happy ending and a save, while failure
 * walks the bulb boy back. While the choke lasts, OnLogic counts time, and after 60 seconds the
 * death sequence runs and ends in game over. standHappy is serialized so a loaded game can restore
 * the happy pose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class npc_6_01_Grandpa : AItem {
		
		// Private variables -----------------------------------------------------
	private AnimationFollower animationsFollower;
	private mono_6_01_Bone bone;
	/// <summary>
	/// Kept so the death sequence can stop an effort attempt still running.
	/// </summary>
	private Coroutine effortCoroutine;
	/// <summary>
	/// Seconds of choking counted by OnLogic. It is reset to 0 each time the bulb boy reaches the
	/// grandpa, so every attempt gets a fresh 60 seconds.
	/// </summary>
	private float effortTime;
	
	/// <summary>
	/// Set once the grandpa starts choking and cleared on success. Only while it is true does
	/// OnLogic count effortTime.
	/// </summary>
	bool chokeInProgress;
	/// <summary>
	/// Set at the start of the death sequence so OnLogic starts it once.
	/// </summary>
	bool deathInProgress;
	
	[SerializeThis] public bool standHappy;


		
		// Private functions -----------------------------------------------------
	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	private void Successful() {
		Globals.StartCoroutineWithCursorManagement(this, SuccessfulSequenceCoroutine());
	}
	
	/// <summary>
	/// Success callback of the effort sequence. Clearing chokeInProgress first stops the death
	/// timer before the animations run.
	/// </summary>
	private IEnumerator SuccessfulSequenceCoroutine() {
		CursorManager.showCursor = false;
		
		chokeInProgress = false;
		
		animationsFollower.enabled = false;
		
		Globals.bulbBoy.animations.SetStartPose();
		
		animations.SetStartPose();
		animations.StartAnimation("stand_happy_start", false, 0, true);
		// Waits for the start animation to end before switching to the looping happy pose.
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.StartAnimation("stand_happy", true, 0, true);
		standHappy = true;
		
		Disable();
		
		// HaaaaaApppyyyyyyyyyyyy ^__^
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("dance2", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.moveSystem.ChangeMovingMode("walk", string.Empty, -1);
		
		// Saves under this name only after the dance has finished and the bulb boy is back in walk
		// mode.
		Globals.SaveGame("EpilogAfterStartSequence");
		
		// Shows the cursor a frame later, after the save call.
		yield return new WaitForEndOfFrame();
		
		CursorManager.showCursor = true;
	}
	
	/// <summary>
	/// Bound to the grandpa's "bb_walk" animation event. It walks the bulb boy to StandHelper, and
	/// on arrival he faces direction 1 and plays idle_sad.
	/// </summary>
	private void SuccessfulBBWalkEvent() {
		Action<bool> callback = delegate(bool arrived) {
			CursorManager.showCursor = true;
			Globals.bulbBoy.moveSystem.direction = 1;
			Globals.bulbBoy.animations.SetStartPose();
			Globals.bulbBoy.animations.StartAnimation("idle_sad", false, 0, true);
		};
		
		Globals.bulbBoy.StartMoveSystem(helpers["StandHelper"].transform.position, true, false, callback);
	}
	
	/// <summary>
	/// Bound to the bulb boy's "happy_all" event and also called on restore. It switches the two
	/// companions out of their fear loops.
	/// </summary>
	private void HappyAllEvent() {
		StartCoroutine(scene.npcs["Mothdog"].GetComponent<npc_6_01_Mothdog>().ReactionHappySequenceCoroutine());
		StartCoroutine(scene.npcs["Eelpout"].GetComponent<npc_6_01_Eelpout>().ReactionHappySequenceCoroutine());
	}
	
	/// <summary>
	/// Failure callback of the effort sequence. chokeInProgress stays true, so the death timer
	/// keeps running while the bulb boy walks back and the grandpa loops "wrong".
	/// </summary>
	private void Failure() {
		Action<bool> callback = delegate(bool arrived) {
			CursorManager.showCursor = true;
			Globals.bulbBoy.moveSystem.direction = 1;
		};
		
		animationsFollower.enabled = false;
		
		CursorManager.showCursor = false;
		
		Globals.bulbBoy.StartMoveSystem(helpers["StandHelper"].transform.position, true, false, callback);
		
		animations.SetStartPose();
		animations.StartAnimation("wrong", true, 0, true);
		
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("idle_sad", false, 0, true);
	}
	
	// Other functions -------------------------------------------------------
	private IEnumerator TargetSequenceCoroutine() {
		// Runs once the bulb boy reaches StandHelper2. It enables the animation follower, resets
		// the choke timer and starts the effort sequence with Successful and Failure as its
		// outcome callbacks.
		Action<bool> arrivedCallback = delegate(bool arrived) {
			CursorManager.showCursor = true;
			
			animationsFollower.enabled = true;
			
			effortTime = 0;
			
			animations.StartAnimation("effort_choke_start_0", false, 0, true);
			
			effortCoroutine = Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartEffortSequenceCoroutine(
				"effort_choke", 0.25f, 0.05f, 0.1f, 0, 2, Successful, Failure, 10, 15, true, false));
		};
		
		CursorManager.showCursor = false;
		
		Globals.bulbBoy.StartMoveSystem(helpers["StandHelper2"].transform.position, true, false, arrivedCallback);
		
		yield return null;
	}
	
	private void OnLogic() {
		// The timer only runs while no effort cursor is shown, no fade is running, no death is
		// under way and the main scene is the active sub-scene. Pauses do not reset it.
		if (chokeInProgress && !CursorManager.effortCursor && !FadeManager.FadeInProgress() && !deathInProgress
				&& GameSceneManager.mainScene == GameSceneManager.actualSubScene) {
			effortTime += Time.deltaTime;
			
			if (effortTime > 60) {
				Globals.StartCoroutineWithCursorManagement(this, GrandpaDeathSequenceCoroutine());
			}
		}
	}
	
	/// <summary>
	/// If another sub-scene is active, the main scene is forced back first and the sequence waits 6
	/// seconds for that change.
	/// </summary>
	private IEnumerator GrandpaDeathSequenceCoroutine() {
		deathInProgress = true;
		
		if (GameSceneManager.mainScene != GameSceneManager.actualSubScene) {
			// this force the scene change
			GameSceneManager.StartScene(GameSceneManager.mainScene, "drawer_reach_reverse");
			yield return new WaitForSeconds(6);
		}
		
		Disable();
		
		animationsFollower.enabled = false;
		
		// Stops any effort attempt still running so its callbacks can no longer fire.
		Globals.bulbBoy.StopEffortCoroutine(effortCoroutine);
		Globals.bulbBoy.StopMove(true);
		
		// force a delay
		
		yield return null;
		
		// StopMove is called again after a one-frame yield, so any movement that begins in between
		// is also halted.
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.animations.StartAnimation("idle_sad", false, 0, true);
		
		// Turns the bulb boy toward the grandpa: if he stands to the right (larger x), he faces
		// -1.
		if (Globals.bulbBoy.transform.position.x > transform.position.x) {
			Globals.bulbBoy.moveSystem.direction = -1;
		} else {
			Globals.bulbBoy.moveSystem.direction = 1;
		}
		
		// The "grandpa_death" event in this animation triggers GrandpaDeathEvent, where the bulb
		// boy cries and game over starts.
		animations.AddEventCallback("grandpa_death", GrandpaDeathEvent);
		animations.SetStartPose();
		animations.StartAnimation("death_start", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
	}
	
	private void GrandpaDeathEvent() {
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("cry", true, 0, true);
		
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
	}
		
		// Implementation of AItem -----------------------------------------------
	public override void AwakeItem() {
		// Looks up the bone under the main scene along Background/Mesh/spine_6_01_bone.
		// RegisterItem binds its StartBone to an animation event, so this lookup must come first.
		bone = GameSceneManager.mainScene.transform.FindChild("Background").FindChild("Mesh").
			FindChild("spine_6_01_bone").GetComponent<mono_6_01_Bone>();
		
		animationsFollower = GetComponent<AnimationFollower>();
		
		// Kept off until an effort attempt begins.
		animationsFollower.enabled = false;
	}
	
	/// <summary>
	/// Grows the uniform scale from 1 to s as progress runs from 0 to 1 over about time seconds.
	/// With s = 1.17 and progress 0.5, the scale is 1 + 0.17 × 0.5 = 1.085. The do-while applies at
	/// least one step.
	/// </summary>
	private IEnumerator ScaleGrandpaUpSequenceCoroutine(float s, float time) {
		Vector3 scale = Vector3.one;
		
		float progress = 0;
		
		do {
			Globals.IncrementProgress(ref progress, time, -1f);
			
			scale.x = scale.y = scale.z = 1 + (s - 1) * progress;
			
			transform.localScale = scale;
			
			yield return null;
		} while (progress < 1);
	}
	
	public IEnumerator StartSequenceCoroutine() {
		animations.StartAnimation("sit_happy", true, 0, true);
		
		yield return new WaitForSeconds(6);
		
		animations.StartAnimation("speak_happy", true, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.SetStartPose();
		
		// Started without waiting, so the growth plays over the "wrong_start" animation.
		StartCoroutine(ScaleGrandpaUpSequenceCoroutine(1.17f, 0.4f));
		
		animations.StartAnimation("wrong_start", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.StartAnimation("wrong", true, 0, true);
		
		// From here the death timer in OnLogic can count.
		chokeInProgress = true;
		
		// chair fall
		item_6_01_Chair chair = scene.items["Chair"].GetComponent<item_6_01_Chair>();
		
		chair.animations.StartAnimation("fall", false, 0, true);
		
		yield return new WaitForSeconds(chair.animations.DurationToAnimationEnd(0));
		
		// Once the chair has fallen, it and the grandpa are moved to fixed depths.
		chair.transform.position = Globals.Vector3WithZ(chair.transform.position, -4.75f);
	
		transform.position = Globals.Vector3WithZ(transform.position, -5.45f);
		
		StartCoroutine(scene.npcs["Mothdog"].GetComponent<npc_6_01_Mothdog>().ReactionFearSequenceCoroutine());
		StartCoroutine(scene.npcs["Eelpout"].GetComponent<npc_6_01_Eelpout>().ReactionFearSequenceCoroutine());
		
		Globals.bulbBoy.animations.StartAnimation("sit_fear", true, 0, true);

		// Lets the main scene's start sequence go on to wait for the click that gets the bulb boy
		// down.
		scene_6_01_Main.canGetDown = true;

		float time = UnityEngine.Random.Range(5f, 15f);
		while (true)
		{
			time -= Time.deltaTime;
			
			yield return null;
		}
	}
		
		// IObserver members -----------------------------------------------------
	public override void RegisterItem() {
		// Binds animation events to their handlers. The effort sequence itself is started by
		// clicking, through onTarget.
		animations.AddEventCallback("spawn_bone", bone.StartBone);
		animations.AddEventCallback("bb_walk", SuccessfulBBWalkEvent);
		
		Globals.bulbBoy.animations.AddEventCallback("happy_all", HappyAllEvent);
		
		onTarget += OnTarget;
		onLogic += OnLogic;
		
		animations.SetSkin("with_dental");
	}
	
	// Serialization -------------------------------------------------------------
	private IEnumerator RestoreSequenceCoroutine() {
		// Runs the restore animation faster, then returns to normal speed once it has ended.
		SpeedUpAnimation();
		
		if (standHappy) {
			animations.StartAnimation("stand_happy", true, 0, true);
			HappyAllEvent();
		}
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		SlowDownAnimation();
	}
	
	/// <summary>
	/// Triggers the restore after a saved game is loaded.
	/// </summary>
	private void OnDeserialized() {
		StartCoroutine(RestoreSequenceCoroutine());
	}
}
