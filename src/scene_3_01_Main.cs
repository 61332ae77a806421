/*
 * Runs this scene's opening. Bulb boy starts dead, and unless a save loads, an eelpout arrives
 * after the fade and shocks him back to life. Start hides the eelpout and fish mesh and starts the
 * Subroom_Main sub-scene. BeginToFadeIn picks, on the first visit, between loading a save and
 * staging a death pose under a red camera. FadeInCompleted then runs StartSequenceCoroutine, or
 * only restores the camera and revives bulb boy. The static startInProgress flag stays true until
 * the intro ends or is skipped.
 */
using UnityEngine;
using System.Collections;

public class scene_3_01_Main : SubGameScene {
	
	private CC_HueSaturationValue hsv;
	
	private npc_3_01_Eelpout eelpout;
	private GameObject shockPrefab;
	
	/// <summary>
	/// Static and public. Set in BeginToFadeIn, and cleared when a save loads, on later visits, or
	/// once the intro ends.
	/// </summary>
	public static bool startInProgress = false;
	
	/// <summary>
	/// Bulb boy is marked dead so that anemones ignore him until the intro or a loaded save revives
	/// him. FadeManager stays blocked unless BeginToFadeIn starts a new game.
	/// </summary>
	private void Start() {

		FadeManager.blockFadeManager = true;
		
		restarted = true;		
		
		Globals.bulbBoy.dead = true;
		
		hsv = Globals.GetCameraHSV();
		
		
		eelpout = npcs["Eelpout"].GetComponent<npc_3_01_Eelpout>();
		
		eelpout.Hide();
		
		shockPrefab = Resources.Load<GameObject>("Prefabs/3_01_SewersLabyrinth/spine_3_01_shock");
		
		Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_fish2").gameObject.SetActive(false);
		
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
	}
	
	/// <summary>
	/// Each step waits for the eelpout's lower-track animation to finish before the next begins, so
	/// the order of steps sets the pacing.
	/// </summary>
	private IEnumerator StartSequenceCoroutine() {
		
		yield return new WaitForSeconds(6.0f);
		
		eelpout.Show();
		eelpout.transform.FindChild("Eye1Light").GetComponent<LightManager>().StartFadeIn(0.5f, iTween.EaseType.linear, 0.0f);
		eelpout.transform.FindChild("Eye2Light").GetComponent<LightManager>().StartFadeIn(0.5f, iTween.EaseType.linear, 0.0f);
		
		eelpout.animations.StartAnimation("fin_loop", true, AnimationsFramework.TrackIndexSound, true);
		
		eelpout.animations.StartAnimation("comes", false, AnimationsFramework.TrackIndexLower, true);
		yield return new WaitForSeconds(eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower));
		
		eelpout.animations.StartAnimation("love_begin", false, AnimationsFramework.TrackIndexLower, true);
		yield return new WaitForSeconds(eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower));
		
		eelpout.animations.StartAnimation("love_loop", true, AnimationsFramework.TrackIndexLower, true);
		yield return new WaitForSeconds(eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower) * 2);		
		
		
		
		eelpout.animations.StartAnimation("electrocute_start", false, AnimationsFramework.TrackIndexLower, true);
		yield return new WaitForSeconds(eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower));
		
		Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
		Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("electrocute_loop", true, AnimationsFramework.TrackIndexLower, true);
		
		eelpout.animations.StartAnimation("electrocute_loop", true, AnimationsFramework.TrackIndexLower, true);
		
		// Shocks last for six electrocute_loop lengths.
		float waitTime = eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower) * 6;
		
		// Each pass spawns one shock at ShockHelper1 to ShockHelper8, since the int Random.Range
		// excludes 9, with up to 0.2 units of jitter and a random rotation. It then flashes the
		// camera green or red. The game time elapsed since passStart, at least 0.09 s, is
		// subtracted, so a 3 s budget yields about 30 shocks.
		do {
			
			float passStart = Time.time;
			
			Vector3 shockRotation = new Vector3(0, 0, Random.Range(0.0f, 360.0f));

			Vector3 shockPosition = globalHelpers["ShockHelper" + Random.Range(1, 9)].transform.position;
			
			shockPosition.x += Random.Range(-0.2f, 0.2f);
			shockPosition.y += Random.Range(-0.2f, 0.2f);
			
			Instantiate(shockPrefab, shockPosition, Quaternion.EulerAngles(shockRotation));
			
			yield return new WaitForSeconds(0.09f);
			
			if (Random.Range(0, 2) == 0) {
				Globals.SetCameraGreen(hsv);
			} else {
				Globals.SetCameraRed(hsv);
			}
			yield return null;
			waitTime -= Time.time - passStart;
		} while (waitTime > 0.0f);
		
		
		Globals.SetCameraGreen(hsv);
		Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
		Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("idle", false, AnimationsFramework.TrackIndexLower, true);
		// Reviving bulb boy here makes ShouldAttackBB in the anemones able to return true again.
		Globals.bulbBoy.dead = false;
		
		eelpout.animations.StartAnimation("electrocute_reverse", false, AnimationsFramework.TrackIndexLower, true);
		yield return new WaitForSeconds(eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower));
		
		eelpout.animations.StartAnimation("love_loop", true, AnimationsFramework.TrackIndexLower, true);
		yield return new WaitForSeconds(eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower));
		
		
		// Three camera shakes of growing amplitude, 0.03, 0.05 and 0.08, each followed by its
		// wait.
		cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.03f, 1.0f);
		
		yield return new WaitForSeconds(1.0f);

		eelpout.animations.StartAnimation("suprised", false, AnimationsFramework.TrackIndexLower, true);
		cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 1.0f);
		
		yield return new WaitForSeconds(1.0f);
		
		cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.08f, 1.0f);
		
		yield return new WaitForSeconds(2.5f);
		
		eelpout.transform.FindChild("Eye1Light").GetComponent<LightManager>().StartFadeOut(0.5f, iTween.EaseType.linear, 0.0f);
		eelpout.transform.FindChild("Eye2Light").GetComponent<LightManager>().StartFadeOut(0.5f, iTween.EaseType.linear, 0.0f);
		
		yield return new WaitForSeconds(eelpout.animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower));

		eelpout.HideAndDisable();
		
		Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("idle", false, AnimationsFramework.TrackIndexLower, true);
		
		startInProgress = false;
		
		// The game is saved only after bulb boy is revived, the eelpout is gone and
		// startInProgress is cleared.
		Globals.SaveGame("AfterStart");
	}

	
	/// <summary>
	/// Only the first visit does anything special. A successful Globals.LoadGame skips the intro;
	/// otherwise the fade manager is unblocked and bulb boy plays death under a red camera. In both
	/// cases the eye lights are switched off instantly.
	/// </summary>
	public override void BeginToFadeIn() {
		startInProgress = true;
		
		if (firstTime == true) {
			
			if (Globals.LoadGame() == true) {
				isLoadingGame = true;
				
				eelpout.transform.FindChild("Eye1Light").GetComponent<LightManager>().StartFadeOut(0.0f, iTween.EaseType.linear, 0.0f);
				eelpout.transform.FindChild("Eye2Light").GetComponent<LightManager>().StartFadeOut(0.0f, iTween.EaseType.linear, 0.0f);
				
				startInProgress = false;
				
			} else {
				
				FadeManager.blockFadeManager = false;
				
				eelpout.transform.FindChild("Eye1Light").GetComponent<LightManager>().StartFadeOut(0.0f, iTween.EaseType.linear, 0.0f);
				eelpout.transform.FindChild("Eye2Light").GetComponent<LightManager>().StartFadeOut(0.0f, iTween.EaseType.linear, 0.0f);
				
				Globals.SetCameraRed(hsv);
				Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("death", false, AnimationsFramework.TrackIndexLower, true);
			}
		
		} else {
			startInProgress = false;
		}
		
		base.BeginToFadeIn();
	}
	
	/// <summary>
	/// isLoadingGame, set in BeginToFadeIn, chooses between playing the intro and just reviving
	/// bulb boy under a green camera.
	/// </summary>
	protected override void FadeInCompleted() {
		
		if (isLoadingGame == false) {
			Globals.StartCoroutineWithCursorManagement(this, StartSequenceCoroutine());
		} else {
			Globals.SetCameraGreen(hsv);
			Globals.bulbBoy.dead = false;
		}
		
		base.FadeInCompleted();
	}

	/// <summary>
	/// Calls item_3_01_Larva.Reset on restart, as each anemone also does when it registers.
	/// </summary>
	public override void OnRestarted() {
		item_3_01_Larva.Reset();
	}
	
	public override void Logic() {
	}
}
