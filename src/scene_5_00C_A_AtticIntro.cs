/*
 * Runs the attic intro. The fade-in is delayed 2 s, then the base fade-in plays and the background
 * actor's intro coroutine starts. The actor's "fade_out" event calls LoadNextScene, which exits to
 * "5_02_SnottyBunny".
 */
using UnityEngine;
using System.Collections;

public class scene_5_00C_A_AtticIntro : SubGameScene
{
	void Start () 
	{
	}
	
	public void LoadNextScene()
	{
		GameSceneManager.StartExitToLevel("5_02_SnottyBunny");
	}
	
	IEnumerator PlayIntroSequenceCoroutine()
	{
		yield return new WaitForSeconds(2);
		
		// The override below replaces the base call, so the base fade-in is invoked from here
		// after the delay.
		base.BeginToFadeIn();
		item_5_00C_A_BackgroundActor bgActor = items["BackgroundActor"].GetComponent<item_5_00C_A_BackgroundActor>();
		// Runs on the actor, so the wings loop lives on that object.
		bgActor.StartCoroutine(bgActor.StartIntroCoroutine());
		
		yield return null;
	}
	
	public override void Logic()
	{
	}
	
	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
	}
	public override void BeginToFadeIn()
	{
		StartCoroutine(PlayIntroSequenceCoroutine());
	}
}
