/*
 * A sub-scene for the eating cutscene. The cursor is hidden when the fade-in begins. Once the
 * fade-in finishes, the background actor's intro is started, and the cursor is shown again after
 * the fade-out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scene_1_05B_E_eats : SubGameScene
{
	/****/
	void Start ()
	{
	}
	/****/
	private IEnumerator PlayIntroSequenceCoroutine ()
	{
		item_1_05B_E_Background bgActor = items ["BackgroundActor"].GetComponent<item_1_05B_E_Background>();
		// The intro coroutine runs on the background actor itself, so its lifetime is tied to that
		// component, not to this scene.
		bgActor.StartCoroutine( bgActor.StartIntroCoroutine() );
		yield return null;
	}
	/****/
	public override void Logic ()
	{
	}
	/****/
	protected override void FadeInCompleted ()
	{
		base.FadeInCompleted ();
		StartCoroutine( PlayIntroSequenceCoroutine() );
	}
	/****/
	public override void BeginToFadeIn ()
	{
		base.BeginToFadeIn ();
		item_1_05B_E_Background bgActor = items ["BackgroundActor"].GetComponent<item_1_05B_E_Background>();
		CursorManager.showCursor = false;
	}
	/****/
	protected override void FadeOutCompleted (SubGameScene nextScene)
	{
		base.FadeOutCompleted (nextScene);
		CursorManager.showCursor = true;
	}
}
