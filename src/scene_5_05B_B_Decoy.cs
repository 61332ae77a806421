/*
 * Plays a decoy cutscene on each fade in. The runner loops its run while the background actor's
 * first phase plays, and that phase ends the run. Once the runner reports being scared, its scared
 * animation runs alongside the background's transform. The main scene is then told to return from
 * the decoy, at most once per scene instance. Music plays on fade in and fades on fade out, and
 * when the fade out completes the main scene's grandpa knob is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_5_05B_B_Decoy : SubGameScene {

	CC_HueSaturationValue hsv;

	/// <summary>
	/// When set, Time.timeScale becomes 100 both at fade in and at fade in completion.
	/// </summary>
	public bool debugSpeedup = false;
	bool returnToMain = false;

	public override void AwakeScene()
	{
		hsv = Globals.GetCameraHSV();;
	}

	void Start()
	{

	}

	IEnumerator DecoySequenceCoroutine()
	{
		item_5_05B_B_BackgroundActor bgActor = items["BackgroundActor"].GetComponent<item_5_05B_B_BackgroundActor>();
		item_5_05B_B_BulbboyActor bbActor = items["BulbboyActor"].GetComponent<item_5_05B_B_BulbboyActor>();

		bbActor.ResetFlags();
		bbActor.StartCoroutine(bbActor.RunCoroutine());

		yield return bgActor.StartCoroutine(bgActor.FirstPhaseCoroutine());

		do
		{
			yield return null;
		}
		while (bbActor.isScared == false);
	
		bbActor.StartCoroutine(bbActor.ScaredCoroutine());

		yield return bgActor.StartCoroutine(bgActor.SecondPhaseCoroutine());
		
		if (returnToMain == false)
		{
			GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().ReturnFromDecoy();
			returnToMain = true;
		}

		yield return new WaitForSeconds(3.5f);
	}

	public override void BeginToFadeIn()
	{
		base.BeginToFadeIn();

		if (debugSpeedup == true)
			Time.timeScale = 100;
		
		Globals.StartCoroutineWithCursorManagement(this, DecoySequenceCoroutine());

		Globals.soundSystem.PlayMusic();
		Globals.soundSystem.ChangeMusicVolume("Subroom_B_Decoy", 1, 0.2f);
	}

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();

		if (debugSpeedup == true)
			Time.timeScale = 100;
	}

	public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
	{
		base.BeginToFadeOut(nextScene, bbReverseAnim);

		Globals.soundSystem.ChangeMusicVolume("Subroom_B_Decoy", 1, 0.55f);
	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
		GameSceneManager.mainScene.items["GrandpaKnob"].GetComponent<item_5_05B_GrandpaKnob>().ChangeState(item_5_05B_GrandpaKnob.State.Disabled);
	}

	public override void OnRestarted ()
	{

	}

	public override void Logic()
	{
	}
}
