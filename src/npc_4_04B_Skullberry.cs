/*
 * Drives a plant-like enemy that sleeps until the player comes near, wakes with a camera cut, then
 * keeps aiming a bone at the player's head and periodically spits vomit at them until it is
 * killed. The Sleep_Enter, Awake_Enter, Idle_Enter, Attack_Enter and Dead_Enter coroutines match
 * the State values by name and hand off to one another through ChangeState. Two coroutines run
 * alongside the states: RotateSequenceCoroutine aims the head bones, and FollowSequenceCoroutine
 * shifts the head bone up and down with the player. The aiming loop also refreshes the dir field,
 * and Attack_Enter reads dir as the vomit direction. The serialized isActive flag records that the
 * wake-up sequence has already played, and OnDeserialized uses it to resume in Idle.
 */
using UnityEngine;
using System.Collections;
public class npc_4_04B_Skullberry : AItem {
	public enum State { Sleep, Awake, Idle, Attack, Dead }

	private item_4_04B_Ground ground;
	private GameObject vomitHelper;
	private npc_4_04B_Mothdog mothdog;

	private Vector3 dir = Vector3.zero;
	/// <summary>
	/// Set only at the end of Awake_Enter; once true, Awake_Enter skips the wake-up sequence and
	/// OnDeserialized resumes straight into Idle.
	/// </summary>
	[SerializeThis] private bool isActive;

	private LightManager eye1LightManager;
	private LightManager eye2LightManager;

	/// <summary>
	/// Raised at the start of Dead_Enter so that Attack_Enter abandons its sequence at the next
	/// check and Idle_Enter stops choosing Attack.
	/// </summary>
	private bool deadInProgress = false;
	
	/// <summary>
	/// Keeps FollowSequenceCoroutine to a single instance, because Idle_Enter runs again after
	/// every attack.
	/// </summary>
	private bool followInProgress = false;

	// enumerators
	private IEnumerator Sleep_Enter () {
		EyesClose();
		animations.StartAnimation("sleep",
		                          true);
		// Polls once per frame and wakes when the player is closer than 9 units in the XY plane.
		while (true) {
			if (Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, 
			                               transform.position) < 9f) {
				break;
			}
			yield return null;
		}
		ChangeState (State.Awake);
	}
	private void EyesClose () {
		eye1LightManager.StartFadeOut (0f, iTween.EaseType.linear, 0f);
		eye2LightManager.StartFadeOut (0f, iTween.EaseType.linear, 0f);
	}
	private void Eyes_Open () {
		eye1LightManager.StartFadeIn (0f, iTween.EaseType.linear, 0f);
		eye2LightManager.StartFadeIn (0f, iTween.EaseType.linear, 0f);
	}
	private IEnumerator Dead_Enter () {
		CursorManager.showCursor = false;
		deadInProgress = true;
		scene.MoveCamera (helpers["AwakeCameraHelper"].transform.position, 1f, iTween.EaseType.easeOutSine, 
		                  false, true, false);
		float progress = 0f;
		Vector3 rot = Vector3.zero;
		Vector3 rot2 = Vector3.zero;
		// Eases the head bone back to angle 0 by a deltaTime fraction each frame until
		// IncrementProgress brings progress to 1. RotateSequenceCoroutine ends once the state is
		// Dead, so the two loops do not fight over the bone.
		do {
			Globals.IncrementProgress (ref progress, 
			                           1.5f, 
			                           -1f);
			rot.z = Mathf.LerpAngle (mono_4_04B_SkullberryBoneRegister.registeredBoneRotator.transform.localRotation.eulerAngles.z, 
			                        0f,
			                        Time.deltaTime);
			mono_4_04B_SkullberryBoneRegister.registeredBoneRotator.transform.localRotation = Quaternion.Euler (rot);
			// Keeps the vomit bone mirrored to the head bone; for example, rot.z 30 gives rot2.z
			// -120.
			rot2.z = -1f * rot.z - 90f;
			mono_4_04B_SkullberryBoneRegister.registeredVomitBoneRotator.transform.localRotation = Quaternion.Euler (rot2);
			yield return null;
		} while (progress < 1f);
		Globals.soundSystem.StopEnviroments (0.5f);
		animations.StartAnimation ("death_start",
		                           false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));

		// change music & sounds
		if (SoundSystem.music) {
			SoundSystem.music.Stop ();
			SoundSystem.music.volume = 0.7f;
			SoundSystem.music.Play();
		}
		Globals.soundSystem.StopEnviroments (0.5f);

		// Death releases the Mothdog into its Free state before the camera returns to the player.
		scene.npcs["Mothdog"].GetComponent<npc_4_04B_Mothdog>().ChangeState(npc_4_04B_Mothdog.State.Free);
		scene.ReturnMoveCamera (3f, 
		                       iTween.EaseType.easeOutSine);
		yield return new WaitForEndOfFrame ();
		CursorManager.showCursor = true;
	}
	private IEnumerator Awake_Enter () {
		// After the first wake-up, or after a restore, re-entering Awake plays nothing.
		if (isActive) {
			yield break;
		}
		CursorManager.showCursor = false;
		Globals.bulbBoy.StopMove ();
		scene.MoveCamera (helpers["AwakeCameraHelper"].transform.position, 1f, iTween.EaseType.easeOutSine,
		                  false, true, false);

		yield return new WaitForSeconds (1f);

		// Each clip is started, the pose is reset and the clip is started again, so it plays from
		// its first frame.
		animations.StartAnimation ("sleep_reverse",
		                           false,
		                           0);
		animations.SetStartPose ();
		animations.StartAnimation ("sleep_reverse",
		                           false,
		                           0);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));
		animations.StartAnimation ("laugh_start",
		                           false,
		                           0);
		animations.SetStartPose ();
		animations.StartAnimation ("laugh_start",
		                           false,
		                           0);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));
		animations.StartAnimation ("laugh_reverse",
		                           false,
		                           0);
		animations.SetStartPose ();
		animations.StartAnimation ("laugh_reverse",
		                           false,
		                           0);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));
		ChangeState (State.Idle);
		// Aiming begins only after the wake-up animations have finished.
		StartCoroutine (RotateSequenceCoroutine());
		scene.ReturnMoveCamera (1f, 
		                        iTween.EaseType.easeOutSine);
		yield return new WaitForSeconds (1f);
		yield return new WaitForEndOfFrame ();
		CursorManager.showCursor = true;
		// Set last, so a save taken in the middle of the sequence still reports the enemy as not
		// yet awake.
		isActive = true;
	}
	private float RandomTimetoAttack () {
		return Random.Range (10f, 30f);
	}
	private IEnumerator RotateSequenceCoroutine () {
		Vector3 rot = Vector3.zero;
		Vector3 rot2 = Vector3.zero;
		float angle = mono_4_04B_SkullberryBoneRegister.registeredBoneRotator.transform.localRotation.eulerAngles.z;
		do {
			// The aim vector runs from the vomit spawn helper to the player's head, flattened to
			// the XY plane. Attack_Enter later uses it as the vomit direction.
			dir = Globals.bulbBoy.GetHeadHelper().transform.position - vomitHelper.transform.position;
			dir.z = 0f;
			// Adds a fixed 165 degree offset to the aim angle; for example, dir (1,1) gives 45 +
			// 165 = 210 degrees. LerpAngle then turns the bone along the shortest arc.
			rot.z = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg + 165f;
			rot.z = Mathf.LerpAngle (mono_4_04B_SkullberryBoneRegister.registeredBoneRotator.transform.localRotation.eulerAngles.z, 
			                         rot.z,
			                         Time.deltaTime);
			mono_4_04B_SkullberryBoneRegister.registeredBoneRotator.transform.localRotation = Quaternion.Euler (rot);
			rot2.z = -1f * rot.z - 90f;
			mono_4_04B_SkullberryBoneRegister.registeredVomitBoneRotator.transform.localRotation = Quaternion.Euler (rot2);
			yield return null;
		} while ((State)GetState () != State.Dead);
	}
	private IEnumerator FollowSequenceCoroutine () {
		followInProgress = true;
		// The rest position is captured once, and every later offset is measured from it.
		Vector3 startPos = mono_4_04B_SkullberryBoneRegister.registeredBonePosition.transform.position;
		Vector3 off = Vector3.zero;
		Vector3 offTarget = Vector3.zero;
		while (true) {
			// Eases the vertical offset toward 0.375 times the player's height by a deltaTime
			// fraction each frame. The loop never ends.
			offTarget.y = Globals.bulbBoy.transform.position.y * 0.375f;
			off = off + (offTarget - off) * Time.deltaTime;
			mono_4_04B_SkullberryBoneRegister.registeredBonePosition.transform.position = startPos + off;
			yield return null;
		}
	}
	private IEnumerator Idle_Enter () {

		if (!followInProgress) {
			StartCoroutine (FollowSequenceCoroutine ());
		}

		animations.SetStartPose ();
		animations.StartAnimation("idle",
		                          true);
		do {
			float time = 0f;
			float dist;
			// Waits until the player is within 8.5 units, or until 0.667 seconds per unit of
			// distance have passed; at 12 units that is about 8 seconds.
			while (true) {
				yield return null;
				time += Time.deltaTime;
				dist = Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, transform.position);
				if (dist < 8.5f) {
					break;
				}
				if (time >= 0.667f * dist) {
					break;
				}
			}
			// Attacks only if the cursor is shown, the player is dead or the Mothdog is dead, and
			// only while the main scene is the active sub-scene and no death is under way.
			// Otherwise it waits again.
			if ((CursorManager.showCursor || Globals.bulbBoy.dead || (npc_4_04B_Mothdog.State)mothdog.GetState() == npc_4_04B_Mothdog.State.Dead) && 
			    GameSceneManager.mainScene == GameSceneManager.actualSubScene && !deadInProgress) {
				ChangeState (State.Attack);
				yield break;
			}
		} while ((State)GetState () == State.Idle);
	}
	private IEnumerator Attack_Enter () {
		animations.StartAnimation ("prepare_start");
		animations.SetStartPose ();
		animations.StartAnimation ("prepare_start");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));
		if (deadInProgress) {
			yield break;
		}
		animations.StartAnimation ("prepare_loop");
		animations.SetStartPose ();
		animations.StartAnimation ("prepare_loop", 
		                           true);
		float time = 2f;
		float timeTothrill = 1f;
		bool thrilled = false;
		npc_4_04B_Mothdog mothdog = scene.npcs["Mothdog"].GetComponent<npc_4_04B_Mothdog>();
		item_4_04B_Faucet faucet = scene.items["Faucet"].GetComponent<item_4_04B_Faucet>();
		// Holds the charge for at least 2 seconds and starts one camera shake after 1 second. The
		// charge keeps going while a Mothdog conversation or a faucet action is in progress.
		do {
			time -= Time.deltaTime;
			timeTothrill -= Time.deltaTime;
			if (!thrilled && timeTothrill < 0f) {
				scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 1.25f);
				thrilled = true;
			}
			yield return null;
		} while (time > 0f || mothdog.speakWithMothdogInProgress || faucet.actionWithFaucetInProgress);
		yield return new WaitForSeconds (0.25f);
		item_4_04B_Vomit vomit = scene.items["Vomit"].GetComponent <item_4_04B_Vomit>();
		// Takes the most recent aim vector from RotateSequenceCoroutine.
		vomit.dir = dir.normalized;
		if (deadInProgress) {
			yield break;
		}
		animations.StartAnimation ("vomit_start");
		animations.SetStartPose ();
		animations.StartAnimation ("vomit_start");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));
		if (deadInProgress) {
			yield break;
		}
		// No vomit is fired while the player's watering-can animation is playing, or while another
		// sub-scene is active.
		if (GameSceneManager.mainScene == GameSceneManager.actualSubScene && Globals.bulbBoy.animations.skeletonAnimation.AnimationName != "watering_can_use") {
			vomit.ChangeState (item_4_04B_Vomit.State.FlyToTarget);
		}
		if (deadInProgress) {
			yield break;
		}
		animations.StartAnimation ("vomit_loop");		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));
		if (deadInProgress) {
			yield break;
		}
		animations.StartAnimation ("vomit_reverse");		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd (0));
		if (deadInProgress) {
			yield break;
		}
		ChangeState (State.Idle);
	}

	private void OnTarget () {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	private IEnumerator TargetSequenceCoroutine () {
		Globals.bulbBoy.animations.StartAnimation ("pot_look");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		Globals.bulbBoy.animations.SetStartPose ();
		Globals.bulbBoy.animations.StartAnimation ("idle", true);
	}

	// public methods
	public override GameObject GetStandHelper () {
		// While the player stands on the glass, the walk is handed to the ground, which postpones
		// it, and null is returned. This happens only when no other item is already postponed.
		if (ground.postponeItem == null) {
			if ((item_4_04B_Ground.State)ground.GetState () == item_4_04B_Ground.State.OnTheGlass) {
				ground.PostponeWalkFromGlassToGroundItem (this, helpers["StandHelper"].transform.position);
				return null;
			}
		}
		return helpers["StandHelper"];
	}

	// base methods
	public override void AwakeItem () {
		Initialize<State> ();
	}
	public override void RegisterItem () {
		onTarget += OnTarget;
		animations.AddEventCallback ("eyes_close", EyesClose);
		animations.AddEventCallback ("eyes_open", Eyes_Open);
		eye1LightManager = transform.FindChild("Eye1Light").GetComponent<LightManager>();
		eye2LightManager = transform.FindChild("Eye2Light").GetComponent<LightManager>();
		vomitHelper = scene.items["Vomit"].GetComponent<item_4_04B_Vomit>().helpers["TransformHelper"];
		ground = scene.items["Ground"].GetComponent<item_4_04B_Ground>();
		mothdog = scene.npcs ["Mothdog"].GetComponent<npc_4_04B_Mothdog> ();
		// Starting in Sleep means the eyes are closed and the sleep loop plays until the player
		// approaches.
		ChangeState (State.Sleep);
	}
	private IEnumerator RestoreCoroutine () {
		// Goes straight to Idle with aiming, which skips the wake-up sequence.
		ChangeState (State.Idle);
		StartCoroutine (RotateSequenceCoroutine());
		yield return null;
	}
	private void OnDeserialized () {
		if (isActive) {
			StartCoroutine (RestoreCoroutine ());
		}
	}
}
