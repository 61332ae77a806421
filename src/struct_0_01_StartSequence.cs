/*
 * Scripts the opening of the main scene. Grandpa talks while the bulb boy watches TV and blinks;
 * then the boy looks at grandpa and asks a question. After that, a click or stick push low enough
 * on screen starts him climbing down and walking. The state property copies each change into the
 * scene's startSequenceState. As a walk blocker, the sequence holds the bulb boy still until
 * Walking. Start is skipped while the scene is being deserialized, and Update must run each frame
 * to catch the click.
 */
using UnityEngine;
using System.Collections;

[DoNotSerializePublic]
public class struct_0_01_StartSequence : IWalkObserverBlocker
{
	scene_0_01_Main scene;

	/// <summary>
	/// The state setter writes through scene, so scene has to be assigned before state is set here.
	/// </summary>
	public struct_0_01_StartSequence(scene_0_01_Main scene)
	{
		this.scene = scene;
		grandpa = scene.npcs["Grandpa"].GetComponent<npc_0_01_Grandpa>();

		state = State.WatchTV;
	}

	public enum State
	{
		WatchTV,
		AskGrandpa,
		StartWalk,
		Walking,
	}

	State _state;
	npc_0_01_Grandpa grandpa;

	public State state
	{
		get
		{
			return _state;
		}

		set
		{
			_state = value;

			// synchronize with the scene's startSequenceState
			scene.startSequenceState = (int)_state;
		}
	}

	public void Start()
	{
		// When loading a save, the saved state is kept, and no coroutines or blocker are set up
		// here.
		if(SerializationHelper.IsDeserializing(scene.gameObject))
			return;

		Globals.bulbBoy.dreamHints.SetDreamEnabled(false);

		// init vars
		state = State.WatchTV;

		grandpa.CurrentState = npc_0_01_Grandpa.GrandpaState.Speak;
		Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = false;

		Globals.StartCoroutineWithCursorManagement(scene, BulbBoyListenCoroutine());
		Globals.StartCoroutineWithCursorManagement(scene, BulbBoyWatchCoroutine());

		Globals.bulbBoy.AddBlocker(this);
	}

	public void Update()
	{
		// A stick tilt over 0.3 counts as a click. Input acts only in AskGrandpa and only while
		// mousePosition3D.y is under 5.85.
		var click = InputManager.clickDown;
		if(InputManager.analogStick.magnitude > 0.3f)
			click = true;

		if(click && state == State.AskGrandpa && InputManager.mousePosition3D.y < 5.85f)
		{
			Globals.bulbBoy.dreamHints.SetDreamEnabled(true);
			BulbBoyMove();
		}
	}

	public void BulbBoyMove()
	{
		Globals.StartCoroutineWithCursorManagement(scene, BulbBoyGetDownCoroutine());

		Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = true;
		state = State.StartWalk;
	}

	public bool Blocking()
	{
		// Blocks walking in every state except Walking, which is set only at the end of
		// BulbBoyGetDownCoroutine.
		return state != State.Walking;
	}

	public IEnumerator BulbBoyListenCoroutine()
	{
		// Waits until grandpa leaves Speak, then 1.5 s more, and stops early if state is already
		// AskGrandpa.
		do
			yield return null;
		while(grandpa.CurrentState == npc_0_01_Grandpa.GrandpaState.Speak);

		yield return new WaitForSeconds(1.5f);

		if(state == State.AskGrandpa)
			yield break;

		Globals.bulbBoy.animations.StartAnimation("watch_tv_idle", true);
		Globals.bulbBoy.animations.StartAnimation("watch_tv_look_at_grandpa", false);

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() + 1.5f);
		Globals.bulbBoy.animations.StartAnimation("watch_tv_look_at_grandpa_reverse", false);

		// The 0.1 s pad plus the next 1.0 s gives a 1.1 s pause between looking back and speaking.
		// The speech bubble then lasts 1 s beyond the speech animation.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() + 0.1f);

		yield return new WaitForSeconds(1.0f);

		Globals.bulbBoy.animations.StartAnimation("watch_tv_speak", false);

		var speakDuration = Globals.bulbBoy.animations.DurationToAnimationEnd();
		Globals.bubblesManager.StartBubble("image_0_01_speech_question_knight", Globals.bulbBoy.gameObject,
			BubbleManager.BubbleType.Speach, speakDuration + 1.0f);

		yield return new WaitForSeconds(speakDuration);

		Globals.bulbBoy.animations.SetStartPose();
		state = State.AskGrandpa;

		// This restarts the blink loop, which repeats only while state is AskGrandpa.
		scene.StartCoroutine(BulbBoyWatchCoroutine());

		CursorManager.ResetCursorReferenceCount();

		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}

	public IEnumerator BulbBoyWatchCoroutine()
	{
		Globals.bulbBoy.moveSystem.enabled = false;

		Globals.bulbBoy.animations.StartAnimation("watch_tv_idle", true);

		do
		{
			Globals.bulbBoy.animations.StartAnimation("watch_tv_blink", false, 1);
			var duration = Globals.bulbBoy.animations.DurationToAnimationEnd(1);
			// The next blink comes after the blink's own length plus 2 to 8 s; for a 0.4 s blink,
			// that is 2.4 to 8.4 s.
			var randomTime = Random.Range(duration + 2.0f, duration + 8.0f);
			yield return new WaitForSeconds(randomTime);
		}
		while(state == State.AskGrandpa);

		yield return null;
	}

	public IEnumerator BulbBoyGetDownCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("watch_tv_get_down", false);
		var waittime = Globals.bulbBoy.animations.DurationToAnimationEnd();
		var time = 0.0f;
		const float offgain = 0.5f;

		// lightManager.off rises linearly from 1 to 1.5 over the get-down animation, reaching 1.25
		// halfway. time is capped, so the last frame lands exactly on waittime.
		do
		{
			time += Time.deltaTime;
			if(time > waittime)
				time = waittime;
			Globals.bulbBoy.lightManager.off = 1.0f + offgain * (time / waittime);
			yield return null;
		}
		while(time < waittime);

		// After the climb, movement is re-enabled and the light switches to the walking material.
		// The Walking state then lifts the walk block before the game saves.
		Globals.bulbBoy.moveSystem.enabled = true;
		Globals.bulbBoy.lightManager.off = 1.0f + offgain;
		Globals.bulbBoy.lightManager.lightSprite.Material = GameSceneManager.mainScene.GetComponent<scene_0_01_Main>().bbLightWalkMaterial;
		state = State.Walking;

		CursorManager.ResetCursorReferenceCount();

		Globals.SaveGame("StartPlaying");
	}
}
