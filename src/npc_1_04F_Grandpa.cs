/*
 * Grandpa holds the mothdog, idles, blinks, talks about the ball, and throws the mothdog after the
 * player throws the ball. canIdle gates the idle and blink loops, and showBallBubbleInProgress
 * keeps talk sequences from overlapping. The loops start after a three-fold opening idle on the
 * first scene start, or after deserialization. Nest, flappy and well state choose the throw
 * outcome.
 */
using UnityEngine;
using System.Collections;

public class npc_1_04F_Grandpa : AItem, ILogic, ITalkable {
	float progress;
	[SerializeThis]
	bool canIdle = true;
	bool showBallBubbleInProgress;
	
	#region Events
	public void OnSceneStart() {
		if (scene.firstTime) {
			StartCoroutine(FirstIdleSequenceCoroutine());
			StartCoroutine(BlinkingSequenceCoroutine());
		}
	}

	public void OnLogic() {
	}
	
	public void OnTalk() {
		if (!showBallBubbleInProgress) {
			StartCoroutine(TalkSequenceCoroutine());
		}
	}
	#endregion

	#region Action Sequences
	IEnumerator TalkSequenceCoroutine() {
		showBallBubbleInProgress = true;
		canIdle = false;
		npc_1_04F_Mothdog mothdog = scene.npcs["Mothdog"].GetComponent<npc_1_04F_Mothdog>();
		ShowBallBubble(mothdog, 3.5f);
		yield return new WaitForSeconds(3.5f);
		animations.StartAnimation("dog_hold_idle", false, 0);
		mothdog.animations.StartAnimation("hold", false, 0);
		canIdle = true;
		showBallBubbleInProgress = false;
	}

	public void StartIdle() {
		StartCoroutine(IdleSequenceCoroutine());
		StartCoroutine(BlinkingSequenceCoroutine());
	}

	IEnumerator BlinkingSequenceCoroutine() {
		while (true) {
			// Blinks on track 1 only over "dog_hold_idle" on track 0, then waits a random 2 to 10
			// seconds; otherwise it checks again each frame.
			if (canIdle && animations.skeletonAnimation.AnimationName == "dog_hold_idle") {
				animations.StartAnimation("blink", false, 1);
				float randomTime = Random.RandomRange(2.0f, 10.0f);
				yield return new WaitForSeconds(randomTime);
			}
			yield return null;
		}
	}
	
	void ShowBallBubble(npc_1_04F_Mothdog mothdog, float time) {
		// The bubble starts only if it is not already showing, but the speak and hold animations
		// restart either way.
		if (!Globals.bubblesManager.IsBubbleInProgress("image_1_04F_ball")) {
			Globals.bubblesManager.StartBubble("image_1_04F_ball", gameObject, BubbleManager.BubbleType.Speach, time);
		}
		animations.StartAnimation("speak", false, 0);
		mothdog.animations.StartAnimation("hold", false, 0);
	}

	IEnumerator FirstIdleSequenceCoroutine() {
		npc_1_04F_Mothdog mothdog = scene.npcs["Mothdog"].GetComponent<npc_1_04F_Mothdog>();
		CursorManager.showCursor = false;
		// The cursor stays hidden while "dog_hold_idle" plays three times; the mothdog's "hold"
		// starts one frame after each start.
		for (int i = 0; i < 3; ++i) {
			animations.StartAnimation("dog_hold_idle", false, 0);
			yield return null;
			mothdog.animations.StartAnimation("hold", false, 0);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		}
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		ShowBallBubble(mothdog, 3.5f);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		// Hands over to the endless idle loop, so this coroutine never finishes.
		yield return StartCoroutine(IdleSequenceCoroutine());
	}

	IEnumerator IdleSequenceCoroutine() {
		npc_1_04F_Mothdog mothdog = scene.npcs["Mothdog"].GetComponent<npc_1_04F_Mothdog>();
		while (true) {
			if(canIdle && animations.skeletonAnimation.AnimationName == null) {
				// With int arguments RandomRange gives 0 to 99, so about 12 in 100 idle turns show
				// the ball bubble, and only while the cursor is visible.
				if (CursorManager.showCursor && Random.RandomRange(0, 100) < 12) {
					ShowBallBubble(mothdog, 2.5f);
					yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				}
				else {
					animations.StartAnimation("dog_hold_idle", false, 0);
					mothdog.animations.StartAnimation("hold", false, 0);
					yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				}
			}
			yield return null;
		}
	}
	#endregion

	#region Scene Action Sequences
	public void StartHappyAndAngry() {
		Globals.StartCoroutineWithCursorManagement(this, HappyAndAngrySequenceCoroutine());
	}

	IEnumerator HappyAndAngrySequenceCoroutine() {
		// Each stage resets the pose first: 8.2 s happy, 2.1 s surprised, then angry keeps looping
		// with its movement-only animation on track 1.
		animations.SetStartPose();
		animations.StartAnimation("happy", true, 0);
		yield return new WaitForSeconds(8.2f);
		animations.SetStartPose();
		animations.StartAnimation("suprised", true, 0);
		yield return new WaitForSeconds(2.1f);
		animations.SetStartPose();
		animations.StartAnimation("angry", true, 0);
		animations.StartAnimation("angry_movement_only", false, 1);
		yield return null;
	}

	public void StartThrowMothdog() {
		Globals.StartCoroutineWithCursorManagement(this, MothdogThrowSequenceCoroutine());
	}

	IEnumerator MothdogThrowSequenceCoroutine() {
		item_1_04F_Nest nest = scene.items["Nest"].GetComponent<item_1_04F_Nest>();
		npc_1_04F_Flappy flappy = scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>();
		npc_1_04F_Mothdog mothdog = scene.npcs["Mothdog"].GetComponent<npc_1_04F_Mothdog>();
		item_1_04F_Ball ball = scene.items["Ball"].GetComponent<item_1_04F_Ball>();
		item_1_04F_Well well = scene.items["Well"].GetComponent<item_1_04F_Well>();
		
		
		// The mothdog flies well only if the nest holds the egg, flappy shows "on_nest" and the
		// well is disabled; otherwise skills keeps its value.
		if (nest.nestState == item_1_04F_Nest.NestState.Egg && 
		    flappy.animations.skeletonAnimation.AnimationName == "on_nest" &&
			!well.IsItemEnabled()) {
			mothdog.skills = npc_1_04F_Mothdog.Skills.High;
		}
		Globals.bulbBoy.animations.StartAnimation("ball_throw", false, 0);
		yield return new WaitForSeconds(0.4f);
		animations.SetStartPose();
		animations.StartAnimation("dog_throw", false, 0);
		if (mothdog.skills == npc_1_04F_Mothdog.Skills.High) {
			// canIdle is not set back on this path, so grandpa's idling and blinking stay stopped.
			canIdle = false;
			scene.npcs["Mothdog"].GetComponent<npc_1_04F_Mothdog>().StartHappyFly();
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
			Globals.bulbBoy.animations.StartAnimation("laugh", true, 0);
		}
		else {
			scene.npcs["Mothdog"].GetComponent<npc_1_04F_Mothdog>().StartWrongFly();
		}
		yield return null;
	}
	#endregion
	
	#region Base Methods
	public override void AwakeItem() {
	}
	
	public override void RegisterItem() {
		onLogic += OnLogic;
		onTarget += OnTalk;
		onSceneStart += OnSceneStart;
	}
	#endregion

	void OnDeserialized() {
		// After loading, the idle and blink loops are restarted here, since the opening sequence
		// only runs on a first scene start.
		StartIdle();
	}
}
