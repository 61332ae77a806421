/*
 * Drives the mirror subroom's two animated figures. Two endless coroutines poll whether the
 * poopess renderer is enabled. While it is hidden, one plays bulb boy's idle with an occasional
 * blink. While it is shown, the other plays the scared animations. RegisterItem resolves the
 * animators from meshes and hooks the exit_mirror animation event to
 * ReturnFromMirror.OnExitScream. StartPoopessaInTheMirror resets bulb boy and, if the reflection
 * is visible, starts its animation and approach sound.
 */
using System;
using System.Collections;
using UnityEngine;

public class item_2_04A_Mirror : AItem
{
	private AnimationsFramework animationsBulbBoy;
	public Renderer rendererPoopess;
	public AnimationsFramework animationsPoopess;
	
	
	// Logic ~~
	private void OnLogic()
	{
	}
	
	
	// Events ~~
	public void OnClick()
	{
	}

	private IEnumerator IdleSequenceCoroutine()
	{
		while (true)
		{
			if (rendererPoopess.enabled == false)
			{
				animationsBulbBoy.StartAnimation("idle", false, 0, true);
				
				// Kao mugla
				yield return new WaitForSeconds(animationsBulbBoy.DurationToAnimationEnd(0));
				// After each idle cycle there is a 30 in 100 chance (values 0 to 29) to blink on
				// layer 1, on top of layer 0.
				if (UnityEngine.Random.Range(0, 100) < 30)
				{
					animationsBulbBoy.StartAnimation("blink", false, 1, true);
				}
			}
			yield return null;
		}
	}

	private IEnumerator ScaredSequenceCoroutine()
	{
		while (true)
		{
			if (rendererPoopess.enabled == true)
			{
				animationsBulbBoy.StartAnimation("scared_movement_only", false, 0, true);
				animationsBulbBoy.StartAnimation("scared_permanent_loop", false, 0, true);
				
				// Kao mugla
				yield return new WaitForSeconds(animationsBulbBoy.DurationToAnimationEnd(0));
			}
			yield return null;
		}
	}

	public void StartPoopessaInTheMirror()
	{
		animationsBulbBoy.StopAnimations(-1);
		animationsBulbBoy.SetStartPose();
		
		// Depends on the renderer having been set just before, as scene_2_04A_Mirror.BeginToFadeIn
		// does.
		if(rendererPoopess.enabled == true)
		{
			animationsPoopess.StartAnimation("animation", false, 0, true);
			Globals.soundSystem.PlayManual("Poopess_approach_mirror", null);
		}
	}
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		animationsBulbBoy = meshes["spine_2_04_A_bulbboy"].GetComponent<AnimationsFramework>();
		rendererPoopess = meshes["spine_2_04_A_poopess"].GetComponent<UnityEngine.Renderer>();
		animationsPoopess = meshes["spine_2_04_A_poopess"].GetComponent<AnimationsFramework>();

		animationsBulbBoy.LookForSkeletonAnimation();
		animationsPoopess.LookForSkeletonAnimation();
		
		// When the reflection's animation reaches exit_mirror, OnExitScream may throw the player
		// back to the main room.
		animationsPoopess.AddEventCallback("exit_mirror", scene.items["ReturnFromMirror"].GetComponent<item_2_04A_ReturnFromMirror>().OnExitScream);
		
		StartCoroutine(IdleSequenceCoroutine());
		StartCoroutine(ScaredSequenceCoroutine());
		
		/** Events */
		onClick += OnClick;
		
		/** Logic */
		onLogic += OnLogic;
	}
}
