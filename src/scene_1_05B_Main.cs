/*
 * Controls the main room's scene: on start it opens the Subroom_Main sub-scene and blocks the fade
 * manager. On the first fade-in it either restores a loaded game or plays an intro in which
 * bulbBoy climbs out of a hole.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_1_05B_Main : SubGameScene
{
	private void Start()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
		// The block is lifted in BeginToFadeIn, unless a game is being loaded.
		FadeManager.blockFadeManager = true;
	}

	public override void Logic()
	{
	}

	private IEnumerator LightSequenceCoroutine()
	{
		Globals.bulbBoy.lightManager.StartFadeOut(0f, iTween.EaseType.linear, 0f);
		yield return new WaitForSeconds(2f);
		Globals.bulbBoy.lightManager.StartFadeIn(1f, iTween.EaseType.easeInSine, 0f);
		yield break;
	}

	private IEnumerator StartSequenceCoroutine()
	{
		Globals.bulbBoy.gameObject.SetActive(false);
		yield return new WaitForSeconds(3f);
		base.StartCoroutine(this.LightSequenceCoroutine());
		mono_1_05B_FloorMask.registeredGameObject.SetActive(true);
		// The mesh renderer is turned off before the object is re-enabled two seconds later. This
		// keeps the first frames of the comes_hole animation from showing an unposed mesh.
		Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_1_05B_bulbboy").GetComponent<MeshRenderer>().enabled = false;
		yield return new WaitForSeconds(2f);
		Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_1_05B_bulbboy").GetComponent<MeshRenderer>().enabled = true;
		Globals.bulbBoy.gameObject.SetActive(true);
		Globals.bulbBoy.animations.StartAnimation("comes_hole", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.SetStartPose();
		mono_1_05B_FloorMask.registeredGameObject.SetActive(false);
		yield break;
	}

	public override void BeginToFadeIn()
	{
		if (this.firstTime)
		{
			Debug.Log("FIRST TIME LOADING");
			Globals.bulbBoy.lightManager.StartFadeOut(0f, iTween.EaseType.linear, 0f);
			// When a save loads, the fade colour is black, the quake list is re-initialised and
			// isLoadingGame keeps the fade manager blocked.
			if (Globals.LoadGame())
			{
				FadeManager.SetFadeColor(Color.black);
				this.isLoadingGame = true;
				mono_1_05B_QuakeManager.InitQuakeList();
			}
		}
		if (!this.isLoadingGame)
		{
			FadeManager.blockFadeManager = false;
		}
		// The floor mask is hidden on each fade-in; only the intro shows it, while bulbBoy comes
		// out of the hole.
		mono_1_05B_FloorMask.registeredGameObject.SetActive(false);
		base.BeginToFadeIn();
		if (this.firstTime && !this.isLoadingGame)
		{
			Globals.StartCoroutineWithCursorManagement(this, this.StartSequenceCoroutine());
		}
		else
		{
			// Without the intro, bulbBoy's light fades back in at once, undoing the zero-time
			// fade-out from the first load.
			Globals.bulbBoy.lightManager.StartFadeIn(0f, iTween.EaseType.linear, 0f);
		}
	}

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
		// Set after the base completion logic, so later fades use black as their second
		// destination colour.
		this.fadeDestinationColor2 = Color.black;
	}
}
