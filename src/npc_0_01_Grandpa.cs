/*
 * Drives the grandfather NPC as a small state machine. Each state object carries a skin name and a
 * coroutine, and the CurrentState setter starts that coroutine whenever a state is set. While he
 * sleeps with his teeth in, a click starts a timed effort sequence on the player character; it
 * either puts the teeth in the inventory or sends him back to sleep. Speaking shows a bubble whose
 * callback cycles through three speech images and then returns him to sleep. Inhale and exhale
 * animation events rescale his light.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class npc_0_01_Grandpa : AItem, ILogic
{
	[DoNotSerializePublic]
	public class GrandpaState : AExtendedEnum
	{
		public class Enum
		{
			public const int Unknown = -1;
			public const int Sleep = 1;
			public const int Speak = 2;
			public const int SleepWithoutTeeth = 3;
		}

		/// <summary>
		/// The states are static and shared, and AwakeItem fills in their Action. The two sleeping
		/// states differ only in skin: with teeth or without.
		/// </summary>
		public static readonly GrandpaState Unknown = new GrandpaState(Enum.Unknown, "Unknown", "default");

		public static readonly GrandpaState Sleep = new GrandpaState(Enum.Sleep, "Sleep", "with_dental");

		public static readonly GrandpaState Speak = new GrandpaState(Enum.Speak, "Speak", "with_dental");

		public static readonly GrandpaState SleepWithoutTeeth = new GrandpaState(Enum.SleepWithoutTeeth, "SleepWithoutTeeth", "default");
	
		private GrandpaState(int value, string name, string skinName = "default") : base(value, name)
		{
			this._skinName = skinName;
		}

		/// <summary>
		/// Lets serialization create an instance. The CurrentState setter then swaps it for the
		/// matching static state.
		/// </summary>
		public GrandpaState()
		{
		}

		private IEnumerable _action;

		private string _skinName;

		public IEnumerable Action
		{
			get
			{
				return this._action;
			}
			set
			{
				this._action = value;
			}
		}

		public string SkinName
		{
			get
			{
				return this._skinName;
			}
		}
	}

	private GrandpaState currentState;

	/// <summary>
	/// Shown in order by BubbleSpeachCoroutine, indexed by currentSpeechAnimation.
	/// </summary>
	private string[] speechAnimationsNames = new string[]
	{
		"image_0_01_speech04_monster",
		"image_0_01_speech05_kill",
		"image_0_01_speech_food2a"
	};

	private float currentSlideTime;

	/// <summary>
	/// Stays -1 until the bubble callback sets it to 0. Reaching the array length ends the slide
	/// cycle.
	/// </summary>
	public int currentSpeechAnimation = -1;

	public float speakGestureAnimationMinWait = 1f;

	public float speakGestureAnimationMaxWait = 8f;

	private GameObject currentHintGameObject;

	public float speakBubbleTime = 2.92f;

	/// <summary>
	/// Seconds each speech image stays up, and also the delay before the first swap.
	/// </summary>
	private float slideTime = 2.92f;

	public npc_0_01_Grandpa()
	{
	}

	[SerializeThis]
	public GrandpaState CurrentState
	{
		get
		{
			return this.currentState;
		}
		set
		{
			// Maps by numeric value to the static instance, so a deserialized copy gets its Action
			// and SkinName. A value with no case leaves the state unchanged.
			switch (value.Value)
			{
			case GrandpaState.Enum.Unknown:
				this.currentState = GrandpaState.Unknown;
				break;
			case GrandpaState.Enum.Sleep:
				this.currentState = GrandpaState.Sleep;
				break;
			case GrandpaState.Enum.Speak:
				this.currentState = GrandpaState.Speak;
				break;
			case GrandpaState.Enum.SleepWithoutTeeth:
				this.currentState = GrandpaState.SleepWithoutTeeth;
				break;
			}
			// Without animations the state is only stored, and its coroutine is not started.
			if (this.animations != null)
			{
				// Calling GetEnumerator on an iterator starts it from the beginning each time, so
				// re-entering a state replays its coroutine.
				base.StartCoroutine(this.currentState.Action.GetEnumerator());
			}
		}
	}

	public void OnLogic()
	{
	}

	public void OnTarget()
	{
		// Only the state with teeth reacts to clicks. After SleepWithoutTeeth is set, a click does
		// nothing.
		if (this.CurrentState == GrandpaState.Sleep)
		{
			Globals.StartCoroutineWithCursorManagement(this, this.CollectTeethSequenceCoroutine());
		}
	}

	private void OnSceneStartAfterFade()
	{
	}

	public override void AwakeItem()
	{
		// Both sleep states share one coroutine, and its SkinName read picks the right skin.
		GrandpaState.Sleep.Action = this.SleepCoroutine();
		GrandpaState.Speak.Action = this.SpeakCoroutine();
		GrandpaState.SleepWithoutTeeth.Action = this.SleepCoroutine();
	}

	/// <summary>
	/// Called from the "inhale" animation event; ExhaleEvent below handles "exhale" with different
	/// arguments.
	/// </summary>
	private void InhaleEvent()
	{
		this.lightManager.StartScale(12f, 2.4f);
	}

	private void ExhaleEvent()
	{
		this.lightManager.StartScale(8f, 1.2f);
	}

	public override void RegisterItem()
	{
		this.animations.AddEventCallback("inhale", new AnimationsFramework.DelegateOnEvent(this.InhaleEvent));
		this.animations.AddEventCallback("exhale", new AnimationsFramework.DelegateOnEvent(this.ExhaleEvent));
		this.onTarget += new AItem.DelegateOnTarget(this.OnTarget);
		this.onLogic += new AItem.DelegateOnLogic(this.OnLogic);
		this.onSceneStartAfterFade += new AItem.DelegateOnSceneStartAfterFade(this.OnSceneStartAfterFade);
		// The player character's animation event reveals the head by switching to the toothless
		// sleep.
		Globals.bulbBoy.animations.AddEventCallback("grandpa_show_head", new AnimationsFramework.DelegateOnEvent(this.ShowGrandpaHead));
	}

	public void ShowGrandpaHead()
	{
		this.CurrentState = GrandpaState.SleepWithoutTeeth;
	}

	public void AddTeethToInventory()
	{
		this.CurrentState = GrandpaState.Sleep;
	}

	private void Successful()
	{
		Globals.bulbBoy.animations.SetStartPose();
		scene_0_01_Main mainScene = (scene_0_01_Main)this.scene;
		// The teeth are collected through the Teeth item so its own inventory data is used; this
		// item is then disabled.
		item_0_01_Teeth teeth = mainScene.items["Teeth"].GetComponent<item_0_01_Teeth>();
		if (teeth != null)
		{
			teeth.OnTargetCollect();
		}
		this.Disable();
		Globals.bulbBoy.dreamHints.ForgetDream("image_0_01_hint03_remove_dental");
		Globals.SaveGame("RemoveGrandpaTeeth");
		if (Globals.bulbBoy.fakeLightManager)
		{
			Globals.bulbBoy.fakeLightManager.StartFadeOut(0.2f, iTween.EaseType.linear, 0f);
		}
	}

	private void Failure()
	{
		Globals.bulbBoy.animations.SetStartPose();
		// Returning to Sleep replays the snore and makes him clickable again for another try.
		this.CurrentState = GrandpaState.Sleep;
		if (Globals.bulbBoy.fakeLightManager)
		{
			Globals.bulbBoy.fakeLightManager.StartFadeOut(0.2f, iTween.EaseType.linear, 0f);
		}
	}

	private IEnumerator CollectTeethSequenceCoroutine()
	{
		this.animations.SetStartPose();
		this.animations.StartAnimation("effort", true, 0, true);
		// The effort sequence calls Successful or Failure when it ends. The fake light fades in
		// here, and each callback fades it out.
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartEffortSequenceCoroutine("effort_dental_take", 0.1f, 0.05f, 0.16f, 0, 2, new System.Action(this.Successful), new System.Action(this.Failure), 10f, 6, true, true));
		if (Globals.bulbBoy.fakeLightManager)
		{
			Globals.bulbBoy.fakeLightManager.StartFadeIn(0.2f, iTween.EaseType.linear, 0f);
		}
		yield return null;
	}

	public IEnumerable SleepCoroutine()
	{
		bool isSpeedUpOn = false;
		// When restoring from a save, the animation is sped up until the snore loop starts, then
		// slowed down again.
		if (LevelSerializer.IsDeserializing)
		{
		 	isSpeedUpOn = true;
			this.SpeedUpAnimation();
		}
		this.lightManager.StartFadeIn(0f, iTween.EaseType.linear, 0f);
		this.lightManager.StartFade(0.5f, 3f, iTween.EaseType.easeInOutSine, 0f);
		this.animations.SetStartPose();
		// The skin comes from the state just set, so Sleep shows the teeth and SleepWithoutTeeth
		// does not.
		this.animations.SetSkin(this.CurrentState.SkinName);
		this.animations.StartAnimation("snore_start", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.animations.StartAnimation("snore_loop", true, 0, true);
		if (isSpeedUpOn)
		{
			isSpeedUpOn = false;
			this.SlowDownAnimation();
		}
		yield return null;
	}

	public IEnumerable SpeakCoroutine()
	{
		this.animations.SetSkin(this.CurrentState.SkinName);
		this.animations.StartAnimation("speak2", true, 0, true);
		Globals.soundSystem.PlayManual("grandpa_speech", base.gameObject, 1f, false);
		// ActionHintIdle is given as the bubble callback and starts the slide cycle once the
		// bubble exists.
		Globals.bubblesManager.StartBubble("image_0_01_speech_food1", base.gameObject, BubbleManager.BubbleType.Speach, 0f, null, null, new System.Action<GameObject, GameObject>(this.ActionHintIdle), 0f, 0f);
		yield return new WaitForSeconds(2f);
		this.animations.StartAnimation("speak_gesture", false, 7, true);
	}

	public IEnumerator BubbleSpeachCoroutine(GameObject hint, GameObject parent)
	{
		// Timing with the defaults: wait 2.92 s, then each of three slides takes 0.2 s out, 0.2 s
		// in and about 2.92 s shown. That adds up to roughly 12.9 s before he goes to sleep.
		yield return(new WaitForSeconds(this.slideTime));
		FadeObject fo = this.currentHintGameObject.GetComponent<FadeObject>();
		if (this.currentSpeechAnimation >= 0)
		{
			while (this.currentSpeechAnimation < this.speechAnimationsNames.Length)
			{
				// Checked after each wait because the hint can be cleared or destroyed meanwhile;
				// the cycle then stops.
				if (this.currentHintGameObject == null)
				{
					yield break;
				}
				fo.FadeOutTime = 0.2f;
				fo.FadeOut(null);
				yield return(new WaitForSeconds(fo.FadeOutTime));
				if (this.currentHintGameObject == null)
				{
					yield break;
				}
				if (this.currentHintGameObject.GetComponent<SpriteRenderer>().sprite != Globals.bubblesManager.speachs[speechAnimationsNames[this.currentSpeechAnimation]])
				{
					this.currentHintGameObject.GetComponent<SpriteRenderer>().sprite = Globals.bubblesManager.speachs[this.speechAnimationsNames[this.currentSpeechAnimation]];
				}
				fo.FadeInTime = 0.2f;
				fo.FadeIn(null);
				yield return(new WaitForSeconds(fo.FadeInTime));
				this.currentSpeechAnimation++;
				do
				{
					// Counts frame time until the slide time is reached, then resets it for the
					// next slide.
					this.currentSlideTime += Time.deltaTime;
					yield return null;
				}
                while(this.currentSlideTime < this.slideTime);
				this.currentSlideTime = 0f;
			}
		}
		yield return(base.StartCoroutine(this.GoSleepCoroutine()));
		yield return null;
	}

	public IEnumerator GoSleepCoroutine()
	{
		if (this.currentHintGameObject == null)
		{
			yield break;
		}
		// If he is already asleep, the bubble is left alone and the state is not set again.
		if (this.CurrentState != GrandpaState.Sleep)
		{
			Globals.bubblesManager.StopBubble("image_0_01_speech_food1");
			this.currentHintGameObject = null;
			// Waits one second after stopping the bubble before switching to sleep.
			yield return(new WaitForSeconds(1f));
			this.CurrentState = GrandpaState.Sleep;
		}
		yield break;
	}

	private void ActionHintIdle(GameObject hint, GameObject parent)
	{
		// Resets the index so each new bubble starts from the first speech image.
		this.currentSpeechAnimation = 0;
		this.currentHintGameObject = hint;
		base.StartCoroutine(this.BubbleSpeachCoroutine(hint, parent));
	}

	public void OnComplete()
	{
	}
}
