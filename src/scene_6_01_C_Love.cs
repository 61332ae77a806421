/*
 * Plays the closing love scene. On fade-in it stops the environment sounds, plays the music if
 * there is any, and starts a timed sequence. The camera passes three helper positions over 15.5 +
 * 16.5 + 12.5 = 44.5 seconds. At 40 seconds the love animation appears, and 15 seconds later the
 * game exits to the titlescreen level with a black fade.
 */
using UnityEngine;
using System.Collections;

public class scene_6_01_C_Love : SubGameScene
{
	private AnimationsFramework loveAnimations;

	void Start()
	{
		loveAnimations = transform.FindChild("Background").FindChild("spine_6_01_C_love").GetComponent<AnimationsFramework>();
		// The love mesh stays hidden from Start until LoveSequenceCoroutine reaches its 40-second
		// mark.
		loveAnimations.meshRenderer.enabled = false;
	}

	public override void BeginToFadeIn()
	{
		Globals.soundSystem.StopEnviroments(0);
		if (SoundSystem.music)
		{
			SoundSystem.music.Play();
		}
		base.BeginToFadeIn();
		Globals.StartCoroutineWithCursorManagement(this, LoveSequenceCoroutine());
	}

	/// <summary>
	/// Each wait matches its move time, so each leg starts where the previous one ended.
	/// </summary>
	IEnumerator CameraMoveSequenceCoroutine()
	{
		float time = 15.5f;
		MoveCamera(globalHelpers["CameraMoveHelper1"].transform.localPosition, time, iTween.EaseType.easeInSine, false, true);
		yield return new WaitForSeconds(time);

		time = 16.5f;
		MoveCamera(globalHelpers["CameraMoveHelper2"].transform.localPosition, time, iTween.EaseType.linear, true, true);
		yield return new WaitForSeconds(time);

		time = 12.5f;
		MoveCamera(globalHelpers["CameraMoveHelper3"].transform.localPosition, time, iTween.EaseType.easeOutSine, true, true);
		yield return new WaitForSeconds(time);
	}

	IEnumerator LoveSequenceCoroutine()
	{

		StartCoroutine(CameraMoveSequenceCoroutine());
		// The camera coroutine runs alongside this one. Its last leg starts at 32 s and is still
		// moving when appear starts at 40 s.
		yield return new WaitForSeconds(40f);

		loveAnimations.meshRenderer.enabled = true;
		loveAnimations.StartAnimation("appear", false, 0);
		yield return new WaitForSeconds(15);

		// Set before the exit so the outgoing fade goes to black.
		fadeDestinationColor2 = Color.black;
		GameSceneManager.StartExitToLevel("titlescreen");
	}

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
	}

	public override void OnRestarted()
	{
	}

	public override void Logic()
	{
	}
}
