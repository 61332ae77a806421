/*
 * Runs the mirror subroom. Each Logic tick computes waterProgress from the valve, pipe and cutout
 * and passes it to the meter. WaterSplash returns to the main room and resets the puzzle two
 * seconds later. Before each fade-in, the reflection's skin and visibility are copied from the
 * main scene's poopess. The static water fields are shared with the tap.
 */
using System.Collections;
using UnityEngine;

public class scene_2_04A_Mirror : SubGameScene
{
	public static bool water = false;
	public static float waterProgress;
	
	public item_2_04A_Valve valve;
	public item_2_04A_Pipe pipe;
	public item_2_04A_Cutout cutout;
	
	public void WaterSplash()
	{
		// water guards against a second splash starting another reset.
		if (water == false)
		{
			water = true;
			Globals.StartCoroutineWithCursorManagement(this, ResetSequenceCoroutine());


			Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint8_use_tap");
		}
	}

	private IEnumerator ResetSequenceCoroutine()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main");

		yield return new WaitForSeconds(2f);
		// Runs two seconds after the switch to the main room, while this subroom is out of view.
		ResetPipes();
	}
	
	// Subroom_Mirror
	void Start()
	{
		// Logic relies on these references, so Start must run before it.
		pipe = items["Pipe"].GetComponent<item_2_04A_Pipe>();
		cutout = items["Cutout"].GetComponent<item_2_04A_Cutout>();
		valve = items["Valve"].GetComponent<item_2_04A_Valve>();
	}

	public override void AwakeScene()
	{
		water = false;
		waterProgress = 0;
	}

	public override void Logic()
	{
		// Three shares of 0.34, e.g. valve open but pipe not at 3 gives 0.68; a closed cutout
		// forces 0.
		waterProgress = 0.34f;
		if (valve.state == item_2_04A_Valve.State.Open)
		{
			waterProgress += 0.34f;
		}
		
		if (pipe.state == 3)
		{
			waterProgress += 0.34f;
		}

		if (cutout.state == item_2_04A_Cutout.State.Close)
		{
			waterProgress = 0;
		}

		if (waterProgress > 1)
		{
			Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint7_fix_pipes");
		}
		
		mono_2_04A_Meter.SetProgress(waterProgress);
	}
	
	public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
	{
		// Stops the reflection's animation before the base fade-out begins.
		items["Mirror"].GetComponent<item_2_04A_Mirror>().animationsPoopess.StopAnimations();
		base.BeginToFadeOut(nextScene, bbReverseAnim);
	}
	
	private void ResetPipes()
	{
		water = false;
		waterProgress = 0f;

		cutout.GetComponent<item_2_04A_Cutout>().Reset();
		valve.GetComponent<item_2_04A_Valve>().Reset();
		pipe.GetComponent<item_2_04A_Pipe>().Reset();
	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
		
		Globals.soundSystem.StopManual("Poopess_approach_mirror");
	}
	
	// Zeby patrzec na Poopess przycisk 'step back' musi zostac wlaczony
	// Czyli wiemy sie gdzie ona stoi, i ma dobra animacje startowa (spokojna)
	public override void BeginToFadeIn()
	{
		var poopess = GameSceneManager.mainScene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>();
		items["Mirror"].GetComponent<item_2_04A_Mirror>().meshes["spine_2_04_A_poopess"].GetComponent<AnimationsFramework>()
			.SetSkin(poopess.animations.skeletonAnimation.initialSkinName);
		
		// Sprawddzam czy pokazaliemy poopess wczesniej
		if (poopess.showed)
		{
			// The reflection is visible only if the poopess has already shown herself.
			items["Mirror"].GetComponent<item_2_04A_Mirror>().rendererPoopess.enabled = true;
		}
		else
		{
			items["Mirror"].GetComponent<item_2_04A_Mirror>().rendererPoopess.enabled = false;
		}
		// Must follow the renderer update, because this call checks that renderer.
		items["Mirror"].GetComponent<item_2_04A_Mirror>().StartPoopessaInTheMirror();
		base.BeginToFadeIn();
	}
}
