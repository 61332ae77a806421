/*
 * Runs a cutscene. Start darkens both lights and fades the player light back in. On fade-in, the
 * cursor is hidden and the background loops eye_mix and idle. Once fade-in completes, peekaboo
 * plays while the grandpa light fades in, then peekaboo_loop plays. After that the kiss sequence
 * grants an achievement, waits, and loads Subroom_Main. Fade-out stops the animations, hides the
 * background mesh and shows the cursor again.
 */
using UnityEngine;
using System.Collections;

public class scene_5_05B_D_Final : SubGameScene
{
	/// <summary>
	/// Fetched in AwakeScene from the camera's HSV effect.
	/// </summary>
	CC_HueSaturationValue hsv;

	private AnimationsFramework animations;
	private LightManager grandpaLight;
	private LightManager bbLight;

	public override void AwakeScene()
	{
		hsv = Globals.GetCameraHSV();
		animations = transform.FindChild("Background").FindChild("spine_5_05B_D_bg").GetComponent<AnimationsFramework>();

		grandpaLight = transform.FindChild("GrandpaLight").GetComponent<LightManager>();
		bbLight = transform.FindChild("BBLight").GetComponent<LightManager>();
	}

	public void OnKissStart()
	{
		// Can start the kiss sequence directly. This path does not use the cursor-managed start
		// used by StartSequenceCoroutine.
		StartCoroutine(KissSequenceCoroutine());
	}

	private void Start()
	{
		// Both lights are faded out first so that only the player light fades back in here. The
		// grandpa light stays dark until StartSequenceCoroutine.
		bbLight.StartFadeOut(0, iTween.EaseType.linear, 0);
		grandpaLight.StartFadeOut(0, iTween.EaseType.linear, 0);

		bbLight.StartFadeIn(8.5f, iTween.EaseType.linear, 0.5f);
	}

	private IEnumerator FadeInAnimationsSequenceCoroutine()
	{
		animations.SetStartPose();
		animations.StartAnimation("eye_mix", true, 0);
		// eye_mix and idle sit on tracks 0 and 1, so they play together.
		animations.StartAnimation("idle", true, 1);
		yield return null;
	}

	private IEnumerator StartSequenceCoroutine()
	{
		// Track 1, which carries idle, is stopped before peekaboo plays on track 5.
		animations.StopAnimations(1);
		animations.StartAnimation("peekaboo", false, 5);
		grandpaLight.StartFadeIn(0.2f, iTween.EaseType.linear, 1.8f);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(5));
		animations.StartAnimation("peekaboo_loop", true, 4);
		yield return new WaitForSeconds(2f);
		// Yielding on the kiss coroutine makes the start sequence last until the scene switch is
		// requested.
		yield return StartCoroutine(KissSequenceCoroutine());
	}

	private IEnumerator KissSequenceCoroutine()
	{
		Globals.SetAchievement("ACHIEVEMENT_4_ETERNAL_LIGHT");
		yield return null;

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));

		yield return new WaitForSeconds(5);

		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
	}

	public override void BeginToFadeIn()
	{
		Globals.StartCoroutineWithCursorManagement(this, FadeInAnimationsSequenceCoroutine());

		base.BeginToFadeIn();
		// Set after the base call. It stays hidden for the whole cutscene until FadeOutCompleted
		// shows it again.
		CursorManager.showCursor = false;
	}

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
		Globals.StartCoroutineWithCursorManagement(this, StartSequenceCoroutine());
	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
		animations.StopAnimations();
		animations.meshRenderer.enabled = false;
		CursorManager.showCursor = true;
	}

	public override void OnRestarted()
	{
	}

	public override void Logic()
	{
	}
}
