/*
 * Controls the camera's vertical offset in the fridge sub-scene. Logic eases posY toward 0 and
 * writes it into the camera's follow offset. ObserveBagSequenceCoroutine takes over while
 * progressObserveBag is 0 or more: it moves to a target over 0.4 s, holds, then returns over 0.6
 * s. On leaving, the scene unhides the player, enables its agent and plays the fridge door's
 * open_start then open_reverse.
 */
using UnityEngine;
using System.Collections;

public class scene_1_05B_C_Fridge : SubGameScene {

	private float posY;
	
	private float startY;
	
	private bool fadeInCompleted = false;

	/// <summary>
	/// The value -1 means no observe sequence is running, and Logic drives posY.
	/// </summary>
	private float progressObserveBag = -1.0f;

	
	
	private void Start ()
	{
		
	}
	
	
	public IEnumerator ObserveBagSequenceCoroutine(float targetY, float waitTime)
	{
		startY = posY;
		progressObserveBag = 0.0f;
		do {
			// For example, at 60 fps this takes about 24 frames. On the last frame the progress
			// can pass 1 slightly.
			progressObserveBag += Time.deltaTime / 0.4f;
			posY = iTween.easeInOutSine(startY, targetY, progressObserveBag);
			yield return null;
		} while (progressObserveBag < 1.0f);
		
		yield return new WaitForSeconds(waitTime);

		startY = targetY;
		// Returns to the rest height from GetTargetPositionY, which is 0.
		targetY = GetTargetPositionY();
		progressObserveBag = 0.0f;
		do {
			progressObserveBag += Time.deltaTime / 0.6f;
			posY = iTween.easeInOutSine(startY, targetY, progressObserveBag);
			yield return null;
		} while (progressObserveBag < 1.0f);
	
		// Hands posY back to the easing in Logic.
		progressObserveBag = -1.0f;
	}
	
	
	private float GetTargetPositionY()
	{
		return 0.0f;
	}
	
	
	public override void Logic()
	{
		if (progressObserveBag < 0.0f) {
			// Moves 4.2 × deltaTime of the gap each frame, about 7% at 60 fps.
			posY += (GetTargetPositionY() - posY) * 4.2f * Time.deltaTime;	
		}
		
		cameraMovement.cameraOffsetFollowing.y = posY;
	}


	private IEnumerator CloseDoorSequenceCoroutine()
	{
		GameSceneManager.mainScene.items["Fridge"].GetComponent<item_1_05B_Fridge>().animations.StartAnimation("open_start", false, 0, true);
		yield return new WaitForSeconds(GameSceneManager.mainScene.items["Fridge"].GetComponent<item_1_05B_Fridge>().animations.DurationToAnimationEnd());

		GameSceneManager.mainScene.items["Fridge"].GetComponent<item_1_05B_Fridge>().animations.StartAnimation("open_reverse", false, 0, true);
	}


	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
		mono_1_05B_HideManager.bbHidden = false;
		Globals.bulbBoy.agent.enabled = true;
		StartCoroutine(CloseDoorSequenceCoroutine());
	}


	// overridable methods

	public override void BeginToFadeIn()
	{
		fadeInCompleted = false;
		
		base.BeginToFadeIn();
	}
	
	
	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
		fadeInCompleted = true;
	}
}
