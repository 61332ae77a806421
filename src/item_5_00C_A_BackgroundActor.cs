/*
 * Plays the attic intro scenery. A one-shot "fly" animation runs on the main track, and looping
 * twinkle and moth layers run on tracks 1 and 2. Track 3 replays "wings_mix" each time it ends,
 * until a "wings_mix_off" event stops it. A "fade_out" event makes the owning scene load the next
 * level, so the scene must be a scene_5_00C_A_AtticIntro or the cast fails.
 */
using UnityEngine;
using System.Collections;

public class item_5_00C_A_BackgroundActor : AItem {
	
	void OnLogic()
	{
	}
	
	/// <summary>
	/// Keeps the track 3 loop in StartIntroCoroutine running; only StopWingsMix clears it.
	/// </summary>
	bool wingsMixOn = true;
	
	public override void AwakeItem() 
	{
	}
	public override void RegisterItem() 
	{
		animations.AddEventCallback("wings_mix_off", StopWingsMix);
		animations.AddEventCallback("fade_out", EndOfScene);
	}
	public void StopWingsMix()
	{
		// Clears track 3 at once; the loop then exits after its current wait, because the flag is
		// false.
		animations.StopAnimations(3);
		wingsMixOn = false;
	}
	public void EndOfScene()
	{
		((scene_5_00C_A_AtticIntro) scene).LoadNextScene();
	}
	
	public IEnumerator StartIntroCoroutine()
	{
		wingsMixOn = true;
		animations.SetStartPose();
		animations.StartAnimation("fly", false, TrackSectionID.MainTrack, true);
		animations.StartAnimation("twinkle_mix", true, 1, true);
		animations.StartAnimation("moths_mix", true, 2, true);
		
		// Waits one frame before the first wings pass is queued.
		yield return null;
		
		do 
		{
			animations.StartAnimation("wings_mix", false, 3, true);
			// Each pass waits out track 3's remaining time and then tests the flag again.
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(3));
		}
		while (wingsMixOn);
	}
}
