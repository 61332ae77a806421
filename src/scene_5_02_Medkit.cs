/*
 * On fade-in this calls StartScale on the bulb boy's light with 11, 11, 0.5 and starts the paw's
 * "idle" loop through the static framework. After fade-out it calls StartScale with 11, 3, 0.5
 * before the base handling.
 */
using UnityEngine;

public class scene_5_02_Medkit : SubGameScene
{
	void Start() 
	{
	}
	public override void BeginToFadeIn()
	{
		base.BeginToFadeIn();
		Globals.bulbBoy.lightManager.StartScale(11.00f, 11.00f, 0.50f);
		
		mono_5_02_RotatinPaw.animationsFramework.StartAnimation("idle", true, TrackSectionID.MainTrack);
	}
	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();	
	}
	public override void OnRestarted()
	{
	}
	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		// Runs before the base call, so the scale change starts ahead of the rest of the fade-out
		// handling.
		Globals.bulbBoy.lightManager.StartScale(11.00f, 03.00f, 0.50f);
		base.FadeOutCompleted(nextScene);
	}
	
	public override void Logic()
	{
	}
}
