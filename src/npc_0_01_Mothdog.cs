/*
 * Runs the dog-moth NPC as a state machine; its state objects carry optional coroutines that the
 * CurrentState setter starts. It sleeps until clicked, then scratches briefly with the player
 * character and goes back to sleep. StartMoving runs a scripted sequence: wake up, walk a named
 * path, scratch, then fly a second path. Two thirds into the flight it makes the scene's door item
 * go through. The walk and fly loops keep going only while CurrentState stays Walk or Fly.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class npc_0_01_Mothdog : AItem, ILogic
{
	public class MothdogState : AExtendedEnum
	{
		public class Enum
		{
			public const int Unknown = -1;
			public const int Sleep = 1;
			public const int Scratch = 2;
            public const int Walk = 3;
			public const int Fly = 4;
		}

		/// <summary>
		/// Only Sleep and Scratch get an Action in AwakeItem. Setting Walk, Fly or Unknown changes
		/// the state without starting anything.
		/// </summary>
		public static readonly MothdogState Unknown = new MothdogState(Enum.Unknown);

		public static readonly MothdogState Sleep = new MothdogState(Enum.Sleep);

		public static readonly MothdogState Scratch = new MothdogState(Enum.Scratch);

		public static readonly MothdogState Walk = new MothdogState(Enum.Walk);

		public static readonly MothdogState Fly = new MothdogState(Enum.Fly);
	
		private MothdogState(int value) : base(value, string.Empty)
		{
		}

		private IEnumerable _action;

		public IEnumerable Action
		{
			get
			{
				return _action;
			}
			set
			{
				_action = value;
			}
		}
	
		public int ZValue
		{
			get
			{
				return this.Value;
			}
		}
	}

	private MothdogState currentState;

	public float blinkAnimationMinWait = 1f;

	public float blinkAnimationMaxWait = 8f;

	public float wingsIdleAnimationMinWait = 1f;

	public float wingsIdleAnimationMaxWait = 8f;

	/// <summary>
	/// Seconds for the fly path. The door is triggered after two thirds of it, 10 s with the
	/// default 15.
	/// </summary>
	public float flyTime = 15f;

	/// <summary>
	/// Seconds for the walk path, and also how long the sequence waits before the scratch that
	/// follows.
	/// </summary>
	public float walkTime = 4f;

	public npc_0_01_Mothdog()
	{
	}

	public MothdogState CurrentState
	{
		get
		{
			return this.currentState;
		}
		set
		{
			this.currentState = value;
			// Setting a state again reruns its coroutine from the start, since each GetEnumerator
			// call on an iterator begins anew.
			if (this.currentState.Action != null)
			{
				Globals.StartCoroutineWithCursorManagement(this, this.currentState.Action.GetEnumerator());
			}
		}
	}

	public void OnLogic()
	{
	}

	public void OnTarget()
	{
		// Clicks are ignored outside Sleep, including during the scratch.
		if (this.CurrentState == MothdogState.Sleep)
		{
			this.CurrentState = MothdogState.Scratch;
		}
	}

	private void OnSceneStartAfterFade()
	{
		this.CurrentState = MothdogState.Sleep;
	}
	
	public override void AwakeItem()
	{
		MothdogState.Sleep.Action = this.SleepCoroutine();
		MothdogState.Scratch.Action = this.ScratchCoroutine();
		// Assigned to the field, not the property, so no coroutine starts before the fade.
		// OnSceneStartAfterFade later sets Sleep through the setter.
		this.currentState = MothdogState.Sleep;
	}

	public override void RegisterItem()
	{
		this.onTarget += new AItem.DelegateOnTarget(this.OnTarget);
		this.onLogic += new AItem.DelegateOnLogic(this.OnLogic);
		this.onSceneStartAfterFade += new AItem.DelegateOnSceneStartAfterFade(this.OnSceneStartAfterFade);
	}

	public IEnumerable SleepCoroutine()
	{
		// The child named "Collider" is the click target. It is enabled only here, while sleeping,
		// and disabled by the scratch, walk and fly coroutines.
		Transform t = base.gameObject.transform.FindChild("Collider");
		GameObject go = t.gameObject;
		BoxCollider sleepCollider = go.GetComponent<BoxCollider>();
		sleepCollider.enabled = true;
		this.animations.StartAnimation("snore_loop", true, 0, true);
		yield return null;
	}

	public IEnumerable ScratchCoroutine()
	{
		Transform t = base.gameObject.transform.FindChild("Collider");
		GameObject go = t.gameObject;
		BoxCollider sleepCollider = go.GetComponent<BoxCollider>();
		sleepCollider.enabled = false;
		Globals.bulbBoy.animations.StartAnimation("scratch_mothdog", false, 0, true);
		// The player's scratch animation starts first, and the dog-moth reacts 0.2 s later.
		yield return new WaitForSeconds(0.2f);
		this.animations.StartAnimation("snore_scratch", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		// Going back to Sleep re-enables the collider and restarts the snore loop.
		this.CurrentState = MothdogState.Sleep;
	}
	
	public IEnumerable WalkCoroutine()
	{
		Transform t = base.gameObject.transform.FindChild("Collider");
		GameObject go = t.gameObject;
		BoxCollider sleepCollider = go.GetComponent<BoxCollider>();
		sleepCollider.enabled = false;
		this.animations.SetStartPose();
		this.animations.StartAnimation("walk_loop", true, 0, true);
		base.transform.FindChild("Collider2DVLS_2").gameObject.SetActive(true);
		do 
		{
			// The integer Range excludes its max, so this picks 0 or 1: a blink on track 1 or a
			// wing idle on track 2.
			int randomAnimation = UnityEngine.Random.Range(0, 2);
				
			switch (randomAnimation)
			{
			case 0:
				this.animations.StartAnimation("blink", false, 1, true);
				float duration = this.animations.DurationToAnimationEnd(1);
				float randomTime = UnityEngine.Random.Range(duration + this.blinkAnimationMinWait, duration + this.blinkAnimationMaxWait);
				yield return new WaitForSeconds(randomTime);
				break;
			case 1:
				this.animations.StartAnimation("idle_wings", false, 2, true);
				float wingsDuration = this.animations.DurationToAnimationEnd(2);
				float randomTime2 = UnityEngine.Random.Range(wingsDuration + this.wingsIdleAnimationMinWait, wingsDuration + this.wingsIdleAnimationMaxWait);
				yield return new WaitForSeconds(randomTime2);
				break;
			}
		}
		while (this.CurrentState == MothdogState.Walk);
		yield return null;
	}

	public IEnumerable StartMovingCoroutine()
	{
		this.animations.StartAnimation("wake_up", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.animations.SetStartPose();
		yield return new WaitForSeconds(0.3f);
		// Setting Walk starts nothing by itself. WalkCoroutine is started below, alongside the
		// path tween.
		this.CurrentState = MothdogState.Walk;
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"path", 
			iTweenPath.GetPath("MothdogWalkPath"), 
			"time", 
			this.walkTime, 
			"easetype", 
			iTween.EaseType.linear, 
			"oncomplete", 
			"OnComplete", 
			"oncompletetarget", 
			base.gameObject
		}));
		Globals.StartCoroutineWithCursorManagement(this, this.WalkCoroutine().GetEnumerator());
		// With the defaults: walk 4 s, pause 0.5 s, scratch 2 s, pause 0.5 s, then fly. The door
		// call comes 10 s into the 15 s flight.
		yield return new WaitForSeconds(this.walkTime);
		this.animations.SetStartPose();
		yield return new WaitForSeconds(0.5f);
		this.animations.StartAnimation("scratch_himself_loop", true, 0, true);
		yield return new WaitForSeconds(2f);
		this.animations.SetStartPose();
		yield return new WaitForSeconds(0.5f);
		// Switching to Fly also lets the walk loop end after its current wait.
		this.CurrentState = MothdogState.Fly;
		
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"path", 
			iTweenPath.GetPath("MothdogFlyPath"), 
			"time", 
			this.flyTime, 
			"easetype", 
			iTween.EaseType.easeInOutSine, 
			"oncomplete", 
			"OnComplete", 
			"oncompletetarget", 
			base.gameObject
		}));
		Globals.StartCoroutineWithCursorManagement(this, this.FlyCoroutine().GetEnumerator());
		yield return new WaitForSeconds(flyTime * 2f / 3f);

		scene_0_01_Main mainScene = (scene_0_01_Main)this.scene;
		// The door item is looked up by name in the scene's items dictionary.
		item_0_01_Door door = mainScene.items["Door"].GetComponent<item_0_01_Door>();
		door.GoThroughDoor();
		yield return null;
	}
	
	public IEnumerable FlyCoroutine()
	{
		Transform t = base.gameObject.transform.FindChild("Collider");
		GameObject go = t.gameObject;
		BoxCollider sleepCollider = go.GetComponent<BoxCollider>();
		sleepCollider.enabled = false;
		this.animations.SetStartPose();
		this.animations.StartAnimation("fly_loop", true, 0, true);
		do
		{
			this.animations.StartAnimation("blink", false, 1, true);
			float duration = this.animations.DurationToAnimationEnd(1);
			float randomTime = UnityEngine.Random.Range(duration + this.blinkAnimationMinWait, duration + this.blinkAnimationMaxWait);
			yield return new WaitForSeconds(randomTime);
		}
		while (this.CurrentState == MothdogState.Fly);
		yield return null;
	}

	public void OnComplete()
	{
	}

	/// <summary>
	/// Entry point for the move sequence, run with cursor management like the state coroutines.
	/// </summary>
	public void StartMoving()
	{
		Globals.StartCoroutineWithCursorManagement(this, this.StartMovingCoroutine().GetEnumerator());
	}
}
