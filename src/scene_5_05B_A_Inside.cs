/*
 * Runs the inside sub-scene. Torches, teeth, the acid collider and the animated items are cached
 * on awake and start, and each fade in reddens the camera and resets camera following. The first
 * visit plays an introduction that pans the camera over the heart, acid lake, gas and blower,
 * lighting a torch at each stop and ending by starting the teeth. Loaded saves taken after that
 * introduction restore the lit torches and running effects directly. The main scene is told
 * whether the bulb boy is inside, and music is adjusted on fade in and fade out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_5_05B_A_Inside : SubGameScene
{
	[SerializeThis]
	public bool fromEar;
	CC_HueSaturationValue hsv;

	[SerializeThis]
	public bool firstTimeInsideShowHeart = true;

	public PolygonCollider2D rollingVomitAcidCollider;

	public List<mono_5_05B_A_Torch> torches = new List<mono_5_05B_A_Torch> ();

	mono_5_05B_A_Teeth teeth;

	item_5_05B_A_Heart heart;
	AnimationsFramework lakeAnimations;
	item_5_05B_A_IntestineSmall intestineSmall;
	AnimationsFramework farterAnimations;
	AnimationsFramework blowerAnimations;
	item_5_05B_A_Heartgate heartgate;
	
	public override void AwakeScene ()
	{
		// Later code uses list indices, not child names: torches[0] is Torch5 and torches[9] is
		// Torch8a.
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch5" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch4" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch3" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch1" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch2" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch6" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch7" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch8" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch0" ).GetComponent<mono_5_05B_A_Torch> () );
		torches.Add ( transform.FindChild ( "Background" ).FindChild ( "Torch8a" ).GetComponent<mono_5_05B_A_Torch> () );

		teeth = GameObject.Find("Teeth").GetComponent<mono_5_05B_A_Teeth>(); 

		rollingVomitAcidCollider = GameObject.Find ("RollColliderVomitAcid").GetComponent<PolygonCollider2D> ();
		rollingVomitAcidCollider.enabled = false;

		hsv = Globals.GetCameraHSV();;
	}

	/// <summary>
	/// Unity calls Start after AwakeScene. It resolves the item components that the intro and
	/// restore sequences drive, then plays their begin_level clips.
	/// </summary>
	void Start()
	{
		heart = items ["Heart"].GetComponent<item_5_05B_A_Heart>();
		lakeAnimations = items["AcidLake"].GetComponent<item_5_05B_A_AcidLake>().meshes ["spine_5_05B_A_acid_pond"].GetComponent<AnimationsFramework> ();
		intestineSmall = items["IntestineSmall"].GetComponent<item_5_05B_A_IntestineSmall>();
		farterAnimations = intestineSmall.meshes ["spine_5_05B_A_farter"].GetComponent<AnimationsFramework> ();
		blowerAnimations = items["ChamberBlower"].GetComponent<item_5_05B_A_ChamberBlower>().GetComponent<AnimationsFramework>();
		heartgate = items ["Heartgate"].GetComponent<item_5_05B_A_Heartgate>();

		farterAnimations.StartAnimation ( "begin_level", false );
		blowerAnimations.StartAnimation ( "begin_level", false );
		lakeAnimations.StartAnimation ( "begin_level", false );
	}

	public override void BeginToFadeIn()
	{
		afterFadeIn = false;
		AudioListener.pause = false;

		Globals.SetCameraRed(hsv);
		
		cameraMovement.ResetFollowing ();
		cameraMovement.ResetMoving ();
		cameraFollowingX.EnableFollowing ();
		cameraFollowingY.EnableFollowing ();

		// fromEar is used once per entry: it goes to the main scene, skips the bulb boy's reset
		// pose when true, and is then cleared.
		GameSceneManager.mainScene.GetComponent<scene_5_05B_Main> ().SetBulbBoyInside(fromEar);
		base.BeginToFadeIn();
		
		if (fromEar == false)
		{
			Globals.bulbBoy.animations.StartAnimation("reset");
			Globals.bulbBoy.animations.SetStartPose();
		}

		fromEar = false;

		if (firstTimeInsideShowHeart == true)
		{
			Globals.StartCoroutineWithCursorManagement(this, FirstTimeInsideSequenceCoroutine());
		}

		// Secondary music is muted, main music is restarted if it has stopped, and it fades in
		// over the fade time when it is quieter than 0.25.
		SoundSystem.music2.volume = 0;
		if (SoundSystem.music && !SoundSystem.music.isPlaying)
		{
			Globals.soundSystem.PlayMusic();
		}

		if (SoundSystem.music && SoundSystem.music.volume < 0.25f)
		{
			Globals.soundSystem.ChangeMusicVolume(name, FadeManager.fadeInTime, -1);
		}
	}

	public bool firstTimeInsideInProgress = false;

	/// <summary>
	/// Waits until the bulb boy is no longer falling faster than 0.5 units per second, then levels
	/// him, sets his direction to 1 and halts him before the first camera pan.
	/// </summary>
	IEnumerator FirstTimeInsideSequenceCoroutine()
	{
		firstTimeInsideInProgress = true;

		Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;

		yield return null;

		do
		{
			yield return null;
		}
		while (Globals.bulbBoy.GetComponent<Rigidbody2D>().velocity.y < -0.5f);

		Globals.bulbBoy.transform.localRotation = Quaternion.identity;
		Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;

		Globals.bulbBoy.moveSystem.direction = 1;
		Globals.bulbBoy.StopMove(true);

		MoveCamera(globalHelpers["FirstTimeShowHeartCameraHelper"].transform.position, 2.0f, iTween.EaseType.easeInOutSine, false, true, false, false);
		yield return new WaitForSeconds(2.0f);

		heart.animations.StopAnimations(1);
		heart.animations.StopAnimations(3);

		heart.animations.StartAnimation("introduce", false, 2);
		yield return new WaitForSeconds(heart.animations.DurationToAnimationEnd(2));

		MoveCamera(globalHelpers["CameraViewLakeSmallHelper"].transform.position, 1.0f, iTween.EaseType.easeInOutSine, true, true, false, false);
		float torchTime = 0.2f;
		yield return new WaitForSeconds(1.0f);
		// Each area's torch is lit one second after the 1-second pan toward it begins, so it
		// lights as the camera arrives.
		torches[0].StartTorch(torchTime);
		heartgate.lightManager.StartFadeIn(torchTime, iTween.EaseType.linear, 0.0f);

		yield return new WaitForSeconds(1.0f);
		lakeAnimations.StartAnimation("introduce", false);

		yield return new WaitForSeconds(2.0f);
		MoveCamera(globalHelpers["CameraViewGasHelper"].transform.position, 1.0f, iTween.EaseType.easeInOutSine, true, true, false, false);
		
		yield return new WaitForSeconds(1.0f);
		torches[1].StartTorch ( torchTime );
		intestineSmall.gasSmallManager.StartGasParticleManager();
		yield return new WaitForSeconds(1.0f);
		farterAnimations.StartAnimation ( "introduce", false );
		intestineSmall.gasManager.StartGasParticleManager();
		
		yield return new WaitForSeconds(2.0f);
		MoveCamera(globalHelpers["CameraViewLungBarrierHelper"].transform.position, 1.0f, iTween.EaseType.easeInOutSine, true, true, false, false);
		yield return new WaitForSeconds(1.0f);
		torches [2].StartTorch ( torchTime );
		yield return new WaitForSeconds(1.0f);
		blowerAnimations.StartAnimation ( "introduce", false );
		// The heart gate is introduced only after the blower clip has finished.
		yield return new WaitForSeconds(blowerAnimations.DurationToAnimationEnd (0));

		yield return new WaitForSeconds(1.0f);
		heartgate.ChangeState(item_5_05B_A_Heartgate.State.Introduction);

		yield return new WaitForSeconds(0.5f);
		ReturnMoveCamera(2.0f, iTween.EaseType.easeInOutSine);

		yield return new WaitForSeconds(2.0f);
		teeth.StartTeeth();
		torches[9].StartTorch(torchTime);
		torches[7].StartTorch(torchTime);
		// The flags are cleared at the very end, so a save taken mid-intro still has
		// firstTimeInsideShowHeart set and plays the intro again.
		firstTimeInsideInProgress = false;
		firstTimeInsideShowHeart = false;
		heartgate.lightManager.StartFadeOut(1.0f, iTween.EaseType.linear, 0.0f);
	}

	/// <summary>
	/// Together these pass the teeth start from a restore that runs before the fade completes on to
	/// FadeInCompleted.
	/// </summary>
	bool afterFadeIn  = false;
	bool shouldStartTeeth  = false;

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();

		// BeginToFadeOut clears this flag again when the scene is left.
		GameSceneManager.GetSceneWithName ( "Subroom_Main" ).GetComponent<scene_5_05B_Main>().insideSubsceneA = true;

		if ( shouldStartTeeth == true )
			teeth.StartTeeth ();

		afterFadeIn = true;

	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
		ReturnMoveCamera(0.0f, iTween.EaseType.easeOutSine);
	}

	public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
	{
		GameSceneManager.GetSceneWithName ( "Subroom_Main" ).GetComponent<scene_5_05B_Main>().insideSubsceneA = false;

		base.BeginToFadeOut(nextScene, bbReverseAnim);

		if ( Globals.bulbBoy.dead == false && ( nextScene is scene_5_05B_E_Ear ) == false )
		{
			Globals.soundSystem.ChangeMusicVolume("Subroom_A_Inside", 0.0f, 0.0f);
		}
	}

	public override void OnRestarted ()
	{

	}

	public override void Logic()
	{
	}

	/// <summary>
	/// Only saves taken after the intro restore torches and effects; earlier saves let
	/// BeginToFadeIn replay the intro instead.
	/// </summary>
	void OnDeserialized()
	{
		if (firstTimeInsideShowHeart == false)
		{
			StartCoroutine(RestoreSequenceCoroutine());
		}
	}

	IEnumerator RestoreSequenceCoroutine()
	{
		// Skipped when the last save is named InsideTongueSubscene. Otherwise torches 0, 1, 2, 9
		// and 7 and the lake, gas and farter effects are set to their post-intro state with a 0.1
		// torch time.
		if (Globals.lastSaveName != "InsideTongueSubscene")
		{
			float torchTime = 0.1f;

			torches[0].RestoreStartTorch(torchTime);
			lakeAnimations.StartAnimation("introduce", false);

			torches[1].RestoreStartTorch (torchTime);
			intestineSmall.gasSmallManager.StartGasParticleManager();
			farterAnimations.StartAnimation("introduce", false);
			intestineSmall.gasManager.StartGasParticleManager();
		
			torches[2].RestoreStartTorch(torchTime);
		
			torches[9].RestoreStartTorch(torchTime);
			torches[7].RestoreStartTorch(torchTime);

			// Before the fade in completes, the teeth start is deferred to FadeInCompleted.
			if (afterFadeIn == false)
				shouldStartTeeth = true;
			else
				teeth.StartTeeth();
		}

		yield return null;
	}
}
