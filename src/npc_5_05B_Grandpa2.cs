/*
 * Runs a boss character through a state machine: clicking it opens a decoy or inside subroom, and
 * returning from those rooms escalates attackLevel into one of three attack patterns. Each attack
 * round starts WalkSequenceCoroutine toward a target and polls CkeckCollisions every frame. The
 * two share walkInProgress, targetPos and direction, and an arrival ends the walk and picks a
 * small suck or a fire attack by the target's height against the sucking barrier. Great sucks,
 * fire deaths and mouth kills share progress flags that block new walks and end the attack loop
 * through breakAttack before the state returns to Sleep. After a load, RestoreCoroutine rebuilds
 * the scene from the serialized fields.
 */
using UnityEngine;

using System;

using System.Collections;
using System.Collections.Generic;

public class npc_5_05B_Grandpa2 : AItem {

		/// <summary>
		/// Stages of the encounter; OnTarget reacts only in Decoy and Sleep, and
		/// MakeDecisionToAttack maps attackLevel 1 to 4 onto Sleep, Attack1, Attack2 and Attack3.
		/// </summary>
		public enum State {
		Decoy,
		TakeHeadByMothdogAfterDecoy,
		TakeHeadByMothdogAfterInside,
		MakeDecisionToAttack,
		Sleep,
		Attack1,
		Attack2,
		Attack3,
		KilledByFire,
		Exploding
	}

	/// <summary>
	/// Incremented once per MakeDecisionToAttack, so from its initial 0 the first decision yields 1
	/// and sends the character to Sleep; also appended to the save name written when returning from
	/// inside.
	/// </summary>
	[SerializeThis] public int attackLevel;
	
	/// <summary>
	/// Captured in RegisterItem; the character is put back here, with z forced to -4.9, whenever it
	/// wakes after the player returns from inside.
	/// </summary>
	Vector3 startPosition;
	/// <summary>
	/// Its local x offsets every walk target, so the mouth rather than the pivot lines up with the
	/// target.
	/// </summary>
	GameObject mouthHelper;
	/// <summary>
	/// Its world y splits arrivals: a target below it counts as a suck, one at or above it as fire,
	/// and a great suck only kills below it.
	/// </summary>
	GameObject mouthSuckingBarrierHelper;
	LightManager fireLightManager;
	
	/// <summary>
	/// Serialized, true from waking after the inside subroom until Sleep_Enter; RestoreCoroutine
	/// uses it to choose between replaying the wake-up and going straight to Sleep.
	/// </summary>
	[SerializeThis] bool isAttacking;
	
	/// <summary>
	/// When true, several sequences skip animation waits and repositioning and only apply their end
	/// state.
	/// </summary>
	bool restoring;
	/// <summary>
	/// Lower bound for the walk target's x, so the character never walks further left than this
	/// helper.
	/// </summary>
	Vector3 maxLeftGrandpaHelper;
	
	PolygonCollider2D collider;
	
	/// <summary>
	/// Defaults only; each Attack*_Enter overwrites the walk speed settings before its first round.
	/// </summary>
	float grandpaSpeedMax = 16.0f;
	float grandpaAccelerateTime = 1.0f;
	
	/// <summary>
	/// +1 walking right, -1 walking left; written by WalkSequenceCoroutine and read by
	/// CkeckCollisions to know which side counts as passing the target.
	/// </summary>
	float direction = 1.0f;
	
	/// <summary>
	/// Set by the finale and never cleared here, so blinking stops for good once exploding begins.
	/// </summary>
	bool explodingInProgress;
	
	[SerializeThis] public int attackCounter = 5;

	/// <summary>
	/// Keeps BleedingParticlesSpawning looping; Exploding_Enter clears it after the meat bursts.
	/// </summary>
	[SerializeThis] bool bleedingInProgress;

	/// <summary>
	/// Set by every death path; each attack loop checks it after a round and quits early to Sleep.
	/// </summary>
	bool breakAttack;
	/// <summary>
	/// Results of the latest CkeckCollisions call, cleared at the start of each call, read by
	/// Attack1 and Attack3 after the walk ends.
	/// </summary>
	bool checkCollisionFire;
	bool checkCollisionSuck;
	/// <summary>
	/// Handshake between a walk and its attack loop: the walk sets it and moves while it holds, and
	/// CkeckCollisions clears it on arrival, which ends both the walk and the attack's polling
	/// loop.
	/// </summary>
	bool walkInProgress;
	float grandpaSpeedStart;
	Vector3 targetPos;
	
	/// <summary>
	/// During a great suck, how long the player may keep moving before being forced to stop;
	/// Attack2 and Attack3 shrink it each round.
	/// </summary>
	float suckStopMovingTime = 1.0f;
	float suckSpeed;
	/// <summary>
	/// Player agent speed saved when a great suck starts and restored whenever the player stands
	/// still and when the suck ends.
	/// </summary>
	float defaultSpeed;
	/// <summary>
	/// The first flag is set as soon as a great suck begins, the second only once the pull actually
	/// starts; OnStartMove needs both before slowing the player.
	/// </summary>
	bool greatSuckInProgress;
	bool greatSuckInProgress2;
	bool greatSuckkilled;
	
	float firePrepareTime = 1.0f;
	float fireDurationTime = 1.0f;

	/// <summary>
	/// Stops further fire raycasts after the first hit and keeps Sleep_Enter from fading the music
	/// after a fire death.
	/// </summary>
	bool killedFromFire;

	/// <summary>
	/// Together these pick the burning animation in GetFlamesAnimation.
	/// </summary>
	bool bulbInFlames;
	bool mothInFlames;
	
	/// <summary>
	/// Records which helper the flame hit: true for the head, false for the moth.
	/// </summary>
	bool fromBulb;
	
	/// <summary>
	/// Blocks new walks and further fire attacks once a fire death has started.
	/// </summary>
	bool killedByFireInProgress;
	
	/// <summary>
	/// Set by a small suck that reaches the player; it blocks new walks, fire and great sucks and
	/// makes IsDeathsInProgress return true.
	/// </summary>
	bool instaDeathInProgress;

	/// <summary>
	/// Keeps a second volume fade from starting while one is running.
	/// </summary>
	bool music2VolDownInProgress;
	
	
	bool moustache1Tired;
	bool moustache2Tired;

	/// <summary>
	/// Registered in RegisterItem; a click starts the decoy subroom or, while sleeping, the trip
	/// inside, and does nothing in any other state.
	/// </summary>
	void OnTarget() {
		
		switch (GetState()) {
			
		case State.Decoy:
			StartDecoySubroom();

			break;
		
		case State.Sleep:
			Globals.StartCoroutineWithCursorManagement(this, GoToInsideSequenceCoroutine());

			break;
			
		default:
			break;
		}
		
	}
	
	/// <summary>
	/// Both colliders on the Collider child are turned off first, so the character can't be
	/// targeted again while the subroom runs; debugSpeedup is handed to the subroom scene before it
	/// starts.
	/// </summary>
	public void StartDecoySubroom(bool debugSpeedup = false) {
		transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = false;
		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
		
		scene_5_05B_B_Decoy roomScene = GameSceneManager.GetSceneWithName("Subroom_B_Decoy").GetComponent<scene_5_05B_B_Decoy>();
		roomScene.debugSpeedup = debugSpeedup;
		GameSceneManager.StartScene(roomScene);
		
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_05B_hint01_to_grandpa");
	}
	
	/// <summary>
	/// The player stands at a separate spot while the character is in Decoy and at the normal spot
	/// in every other state.
	/// </summary>
	public override GameObject GetStandHelper() {
		if ((State)GetState() == State.Decoy) {
			return helpers["StandHelperDecoy"];
		} else {
			return helpers["StandHelper"];
		}
	}

	/// <summary>
	/// On restore the head-drop animation is skipped and the player's animation time scale jumps to
	/// 1000 instead; both paths then set it to 0.5 before the inside subroom starts.
	/// </summary>
	IEnumerator GoToInsideSequenceCoroutine() {
		
		if (restoring) {
			Globals.bulbBoy.animations.SetTimeScale(1000.0f);
		} else {
			Globals.bulbBoy.animations.StartAnimation("drop_head", false, 0, true);
			
			yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
			
			Globals.bulbBoy.animations.StartAnimation("fly_loop", true, 0, true);
		}
		
		Globals.bulbBoy.animations.SetTimeScale(0.5f);
		
		GameSceneManager.StartSceneWithName("Subroom_A_Inside");
	}
	
	/// <summary>
	/// Finale: hides the player and cursor, locks the camera, snaps the character's x to the final
	/// helper and shakes the camera with a very long duration that is stopped explicitly after the
	/// bursts.
	/// </summary>
	IEnumerator Exploding_Enter() {
		
		GameSceneManager.mainScene.movingScene = false;
		GameSceneManager.mainScene.StartAudioListenerFollowingCamera();
		
		Globals.bulbBoy.gameObject.SetActive(false);
		
		CursorManager.showCursor = false;
		
		explodingInProgress = true;
		
		scene.cameraFollowingX.DisableFollowing();
		scene.cameraFollowingY.DisableFollowing();
		
		Vector3 pos = transform.position;
		pos.x = scene.globalHelpers["FinalGrandpaPositionHelper"].transform.position.x;
		transform.position = pos;
		
		scene.cameraMovement.cameraOffsetFollowing = scene.globalHelpers["FinalCameraPositionHelper"].transform.localPosition;

		scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.08f, 10000.0f);

		
		animations.SetStartPose();
		animations.StartAnimation("evil_explosion_loop", true, 0, true);
		
		yield return new WaitForSeconds(2.0f);
		
		StartCoroutine(BleedingParticlesSpawning());
		for (int i = 0; i < 20; i++) {
			
			Vector3 meatHelperPosition = scene.globalHelpers["MeatParticlesHelper" + UnityEngine.Random.Range(1, 9)].transform.position;
			int type = UnityEngine.Random.Range(1, 4);
			float amount = UnityEngine.Random.Range(12, 36);
			
			for (int j = 0; j < amount; j++) {
				scene.GetComponent<scene_5_05B_Main>().meatParticlesManager.StartParticle(meatHelperPosition, type);
			}

			yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.4f));
		}

		// Ends the blood loop, whose do-while then exits after its current wait.
		bleedingInProgress = false;
		
		animations.StartAnimation("evil_explosion_end", false, 0, true);


		scene.cameraThrilling.StopThrill();

		yield return new WaitForSeconds(3.0f);
		
		scene.fadeOutTime = 3.0f;
		
		// This flag is stored before leaving for the epilogue level after the 3 s fade.
		PlayerPrefs.SetInt("Scene6_01ForceRestart", 1);
		GameSceneManager.StartExitToLevel("6_01_Epilog");
	}
	
	/// <summary>
	/// A do-while, so at least one blood particle spawns even if the flag is cleared before the
	/// first pass; each one uses a random helper 1 to 6 every 0.1 to 0.2 s.
	/// </summary>
	IEnumerator BleedingParticlesSpawning() {

		bleedingInProgress = true;
		
		do {
			Vector3 pos = scene.globalHelpers["BloodParticlesHelper" + UnityEngine.Random.Range(1, 7)].transform.position;
			
			scene.GetComponent<scene_5_05B_Main>().bloodParticlesManager.StartParticle(pos);
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
			
		} while (bleedingInProgress);
	}

	void Decoy_Enter() {
		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
		animations.StartAnimation("wave_bulbboy", true, 7, true);
	}
	
	/// <summary>
	/// Wakes the character after the player returns from inside: saves under a name with the
	/// current attackLevel, moves it back to its start, and plays the reverse sleep before the
	/// scream.
	/// </summary>
	IEnumerator TakeHeadByMothdogAfterInside_Enter() {
		
		isAttacking = true;
		
		Globals.SaveGame("retrunFromInside" + attackLevel);

		transform.position = Globals.Vector3WithZ(startPosition, -4.9f);
		
		animations.StartAnimation("evil_sleep_reverse", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		StartCoroutine(GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().PlayMusic2SequenceCoroutine());

		Globals.bulbBoy.animations.SetStartPose();
		// The player's head catch and the scream start together. The shake begins 0.5 s into the
		// scream and lasts its remainder, and the later wait on the player's animation only covers
		// whatever is left of the catch.
		Globals.bulbBoy.animations.StartAnimation("catch_head", false, 0, true);
		
		animations.SetStartPose();
		animations.StartAnimation("evil_scream", false, 0, true);
		
		yield return new WaitForSeconds(0.5f);

		scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.09f, animations.DurationToAnimationEnd(0));
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

		Globals.bulbBoy.animations.StartAnimation("fly_loop_bb", true, 0, true);

		if (!restoring) {
			ChangeState(State.MakeDecisionToAttack);
		}
	}

	/// <summary>
	/// Takes one step up the escalation. For example, after the decoy attackLevel goes 0 to 1 and
	/// the character just sleeps; later returns give 2, 3 and 4 for the three attacks. Any other
	/// value leaves the state unchanged.
	/// </summary>
	void MakeDecisionToAttack_Enter() {

		attackLevel++;

		Disable();
		
		switch (attackLevel) {
			
		case 1:
			ChangeState(State.Sleep);

			break;

		case 2:
			
			ChangeState(State.Attack1);

			break;
			
		case 3:
			
			ChangeState(State.Attack2);

			break;
			
		case 4:
			
			ChangeState(State.Attack3);
			
			break;			
		}
	}
	
	/// <summary>
	/// Three rounds of chasing the player. StartCoroutine runs the walk up to its first yield, so
	/// walkInProgress is already set when polling begins, unless the walk bailed out.
	/// </summary>
	IEnumerator Attack1_Enter() {

		grandpaSpeedStart = 0.1f;
		grandpaSpeedMax = 16.0f;
		grandpaAccelerateTime = 0.8f;
		
		firePrepareTime = 1.0f;
		fireDurationTime = 1.0f;
		
		for (int i = 0; i < 3; i++) {
			
			StartCoroutine(WalkSequenceCoroutine(Globals.bulbBoy.gameObject));

			// Yields only while the walk goes on, so the frame that detects arrival moves straight
			// on to the attack without an extra frame.
			do {
				CkeckCollisions(0.5f, 6.0f);
				
				if (walkInProgress) {
					yield return null;
				}
				
			} while (walkInProgress);
			
			
			// A suck arrival takes precedence; the small suck itself still gives up if the player
			// is more than 4 units from the mouth.
			if (checkCollisionSuck && !instaDeathInProgress) {
				yield return StartCoroutine(SmallSuckSequenceCoroutine());
				
			} else if (checkCollisionFire && !killedByFireInProgress) {
				yield return StartCoroutine(FireSequenceCoroutine());
				
			}
			
			if (breakAttack) {
				break;
			}
		}
		
		ChangeState(State.Sleep);
	}
	
	/// <summary>
	/// Three rounds, each ending in a great suck wherever the walk stopped. The first walk goes to
	/// the centre helper and later ones to the player. Suck durations are 3, 4.2 and 5.4 s and the
	/// allowed move time is 1.0, 0.9 and 0.8 s.
	/// </summary>
	IEnumerator Attack2_Enter() {

		grandpaSpeedStart = 0.1f;
		grandpaSpeedMax = 16.0f;
		grandpaAccelerateTime = 0.8f;
		
		float suckDurationTime = 3.0f;
		suckStopMovingTime = 1.0f;
		
		for (int i = 0; i < 3; i++) {
			
			GameObject target = Globals.bulbBoy.gameObject;
			if (i == 0) {
				target = scene.globalHelpers["CenterPositionHelper"];
			}
			
			StartCoroutine(WalkSequenceCoroutine(target));

			do {
				CkeckCollisions(0.5f, 1.0f);
				
				if (walkInProgress) {
					yield return null;
				}
				
			} while (walkInProgress);
			
			
			if (!instaDeathInProgress && !greatSuckInProgress) {
				yield return StartCoroutine(GreatSuckSequenceCoroutine(suckDurationTime));
			}

			suckDurationTime += 1.2f;
			suckStopMovingTime -= 0.1f;
			
			if (breakAttack) {
				break;
			}
		}
		
		ChangeState(State.Sleep);
	}
	
	/// <summary>
	/// Eleven rounds of chase, each ending in a small suck or fire on arrival, with a great suck
	/// after rounds 4 and 8 (i = 3 and 7) of 4.5 and 6.5 s. By the last round max speed is 28,
	/// acceleration time 0.1 s, fire prepare 0.15 s and fire duration 0.4 s.
	/// </summary>
	IEnumerator Attack3_Enter() {

		grandpaSpeedStart = 0.2f;
		grandpaSpeedMax = 18.0f;
		grandpaAccelerateTime = 0.6f;
		
		// suckStopMovingTime is not reset here, so it keeps decreasing from whatever value it
		// currently holds.
		float suckDurationTime = 3.0f;
		
		firePrepareTime = 1.0f;
		fireDurationTime = 1.0f;
		
		for (int i = 0; i < 11; i++) {
			
			GameObject target = Globals.bulbBoy.gameObject;
			
			StartCoroutine(WalkSequenceCoroutine(target));
			
			do {
				CkeckCollisions(0.5f, 1.0f);
				
				if (walkInProgress) {
					yield return null;
				}
				
			} while (walkInProgress);
			
			
			if (checkCollisionSuck && !instaDeathInProgress) {
				
				yield return StartCoroutine(SmallSuckSequenceCoroutine());
				
			} else if (checkCollisionFire && !killedByFireInProgress) {
				
				yield return StartCoroutine(FireSequenceCoroutine());
				
			}
			
			if ((i + 1) % 4 == 0 && !instaDeathInProgress && !killedByFireInProgress && !greatSuckInProgress) {
				yield return StartCoroutine(GreatSuckSequenceCoroutine(suckDurationTime));
			}

			grandpaSpeedMax += 1.0f;
			suckDurationTime += 0.5f;
			grandpaAccelerateTime -= 0.05f;
			
			firePrepareTime -= 0.085f;
			fireDurationTime -= 0.06f;
			suckStopMovingTime -= 0.05f;
			
			if (breakAttack) {
				break;
			}
		}
		
		ChangeState(State.Sleep);
	}
	
	/// <summary>
	/// Arrival test run once per frame by the attack loops. It only acts while the walk loop
	/// animation is playing, so the walk-start phase never counts; passing targetPos in the current
	/// direction sets the suck or fire flag by the target's height and stops the walk.
	/// </summary>
	void CkeckCollisions(float fireRange, float suckRange) {
		
		checkCollisionFire = false;
		checkCollisionSuck = false;
		
		if (animations.skeletonAnimation.AnimationName != "evil_walk_loop") {
			return;
		}
		
		if (targetPos.y < mouthSuckingBarrierHelper.transform.position.y) {
			if ((direction > 0 && transform.position.x >= targetPos.x) || (direction < 0 && transform.position.x <= targetPos.x)) {
				
				checkCollisionSuck = true;
				walkInProgress = false;
			}
		} else {
			if ((direction > 0 && transform.position.x >= targetPos.x) || (direction < 0 && transform.position.x <= targetPos.x)) {
				
				checkCollisionFire = true;
				walkInProgress = false;
			}
		}
	}
	
	/// <summary>
	/// Moves the character toward a target that may move. It refuses to start during any death or
	/// great suck, and waits out an earlier walk so that two never move the character together.
	/// </summary>
	IEnumerator WalkSequenceCoroutine(GameObject target) {
		
		if (instaDeathInProgress || killedByFireInProgress || greatSuckInProgress) {
			yield break;
		}
		
		if (walkInProgress) {
			do {
				yield return null;
			} while (walkInProgress);
		}
		
		walkInProgress = true;
		
		animations.SetStartPose();
		animations.StartAnimation("evil_walk_start", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.SetStartPose();
		animations.StartAnimation("evil_walk_loop", true, 0, true);
		
		// The target is shifted by the mouth's local x, so the mouth, not the pivot, ends up over
		// the target; it is re-read every frame below to follow a moving player.
		targetPos = target.transform.position;
		targetPos.x -= mouthHelper.transform.localPosition.x;
		
		// Only pos.x changes while walking, so y and z stay where the walk began.
		Vector3 pos = transform.position;
		
		float progressSpeed = 1.0f;
		
		if (targetPos.x > transform.position.x) {
			direction = 1.0f;
		} else {
			direction = -1.0f;
		}
		
		do {
			if (walkInProgress) {
				
				targetPos = target.transform.position;
				targetPos.x -= mouthHelper.transform.localPosition.x;
				
				if (targetPos.x < maxLeftGrandpaHelper.x) {
					targetPos.x = maxLeftGrandpaHelper.x;
				}
				
				
				if (targetPos.x > transform.position.x) {
					direction = 1.0f;
				} else {
					direction = -1.0f;
				}
				
				// progressSpeed falls from 1 to 0 over grandpaAccelerateTime, and the eased speed
				// climbs from start to max. For example, with accel 0.8 s, at 0.4 s the input is
				// 0.5 and easeInSine(0.1, 16, 0.5) gives about 4.76 units per second.
				progressSpeed -= Time.deltaTime / grandpaAccelerateTime;
				if (progressSpeed < 0.0f) {
					progressSpeed = 0.0f;
				}
				
				float speed = iTween.easeInSine(grandpaSpeedStart, grandpaSpeedMax, 1.0f - progressSpeed);
				pos.x += direction * speed * Time.deltaTime;
				
				// Clamping to the target stops overshoot, so the next CkeckCollisions sees the
				// position exactly at targetPos and counts an arrival.
				if ((direction > 0.0f && pos.x > targetPos.x) || (direction < 0.0f && pos.x < targetPos.x)) {
					pos.x = targetPos.x;
				}
				
				transform.position = pos;
			}
			
			yield return null;
		} while (walkInProgress);
	}

	
	/// <summary>
	/// Pulls the player toward the mouth for at least durationTime, and it does not end while the
	/// player is within 6 units. Standing still lets the pull accelerate, while moving resets it,
	/// slows the player through UpdateSpeed and stops them after suckStopMovingTime.
	/// </summary>
	IEnumerator GreatSuckSequenceCoroutine(float durationTime) {

		greatSuckInProgress = true;		
		defaultSpeed = Globals.bulbBoy.agent.speed;

		animations.SetStartPose();
		animations.StartAnimation("evil_walk_reverse", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		greatSuckInProgress2 = true;
		
		animations.StartAnimation("evil_suck", true, 0, true);
		
		Vector3 pos = Globals.bulbBoy.transform.position;
		Vector3 dir = (Globals.bulbBoy.transform.position - mouthHelper.transform.position).normalized;
		dir.z = 0.0f;
		
		float speedStart = 3.0f;
		float speedMax = 6.0f;
		
		suckSpeed = speedStart;
		
		float time = 0.0f;
		
		float timeInOneSuck = 0.0f;
		float timeWithoutSuck = 0.0f;
		bool cursorHidden = false;
		
		
		do {
			time += Time.deltaTime;
			
			if (!Globals.bulbBoy.moveSystem.moving) {
				
				Globals.bulbBoy.agent.speed = defaultSpeed;
				
				timeInOneSuck += Time.deltaTime;
				timeWithoutSuck = 0.0f;
				
				// Pull speed eases from 3 by the time spent still, doubled, so it reaches 6 after
				// 0.5 s of standing still, and 3.375 after 0.25 s.
				suckSpeed = iTween.easeInCubic(speedStart, speedMax, timeInOneSuck * 2.0f);
				
				pos -= dir * suckSpeed * Time.deltaTime;
				Globals.bulbBoy.transform.position = new Vector3(pos.x, pos.y, Globals.bulbBoy.transform.position.z);
				
			} else {
				
				timeInOneSuck = 0.0f;
				timeWithoutSuck += Time.deltaTime;
				suckSpeed = speedStart;
				// While the player moves, the pull restarts from their new position and direction,
				// so escaping sideways changes the line they are drawn along.
				pos = Globals.bulbBoy.transform.position;
				dir = (Globals.bulbBoy.transform.position - mouthHelper.transform.position).normalized;
				
				UpdateSpeed();
				
				if (timeWithoutSuck > suckStopMovingTime) {
					Globals.bulbBoy.StopMove();
				}
				
			}
			
			if (!cursorHidden && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, mouthHelper.transform.position) < 6.0f) {
				cursorHidden = true;
				CursorManager.showCursor = false;
			}
			
			// Within 2 units of the mouth and below the barrier the player is eaten. The
			// mouth-kill animation's bulbboy_death event triggers MouthDeathEvent, and the attack
			// loop is told to stop.
			if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, mouthHelper.transform.position) < 2.0f) {
				if (Globals.bulbBoy.transform.position.y < mouthSuckingBarrierHelper.transform.position.y) {

					Globals.musicObject.transform.parent = null;

					Globals.bulbBoy.StopMove();
					
					animations.AddEventCallback("bulbboy_death", MouthDeathEvent);
					
					animations.SetStartPose();
					animations.StartAnimation("evil_mouth_kill", false, 0, true);

					yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
					
					animations.StartAnimation("evil_mouth_kill_loop", true, 0, true);
					animations.StartAnimation("evil_mouth_idle", true, 10, true);
					
					breakAttack = true;
					
					greatSuckkilled = true;

					ChangeState(State.Sleep);
					
					yield break;
				}
			}
			
			yield return null;
		} while (time < durationTime || Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, mouthHelper.transform.position) < 6.0f);
		
		// Reached only when the suck ends without a kill; it restores the agent speed and the
		// cursor and clears both suck flags.
		Globals.bulbBoy.agent.speed = defaultSpeed;

		if (cursorHidden) {
			CursorManager.showCursor = true;
		}

		greatSuckInProgress = false;
		greatSuckInProgress2 = false;
	}
	
	/// <summary>
	/// Slows the player by how closely their move heads away from the mouth. Moving straight away
	/// gives difference 0, clamped to 0.1. Moving perpendicular gives squared length 2, so 2·2·1.5
	/// = 6. Moving straight toward it gives 4, so 24, clamped to 12.
	/// </summary>
	void UpdateSpeed () {
		Vector3 pos = Globals.bulbBoy.transform.position;
		Vector3 dirGrandpa = (pos - mouthHelper.transform.position).normalized;
		Vector3 dirBulb = (Globals.bulbBoy.moveSystem.targetPosition - pos).normalized;
		float angleDiff = (dirGrandpa - dirBulb).sqrMagnitude;
		float speed = Mathf.Clamp(angleDiff * angleDiff * 1.5f, 0.1f, 12.0f);
		
		Globals.bulbBoy.agent.speed = speed;
	}
	
	/// <summary>
	/// Hook consulted when the player starts moving; it always allows the move and only adjusts
	/// speed once a great suck's pull has begun.
	/// </summary>
	public bool OnStartMove() {
		if (greatSuckInProgress && greatSuckInProgress2) {
			UpdateSpeed();
		}
		
		return true;
	}
		
	/// <summary>
	/// Backs up, holds the fire pose for firePrepareTime, then breathes fire for fireDurationTime.
	/// Each frame it probes 0.5 units right then left of the player's head and moth helpers against
	/// layer 27 only, and any hit starts KilledByFire.
	/// </summary>
	IEnumerator FireSequenceCoroutine() {
		
		animations.SetStartPose();
		animations.StartAnimation("evil_walk_reverse", false, 0, true);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.SetStartPose();
		animations.StartAnimation("evil_fire", true, 0, true);
		
		yield return new WaitForSeconds(firePrepareTime);
		
		animations.SetStartPose();
		animations.StartAnimation("evil_attack", true, 0, true);

		fireLightManager.StartFadeIn(0.0f);
		
		GameObject headHelper = Globals.bulbBoy.GetHeadHelper();
		GameObject mothHelper = Globals.bulbBoy.transform.FindChild("Helpers").FindChild("MothHelper").gameObject;
		
		float time = fireDurationTime;
		
		do {
			time -= Time.deltaTime;
			
			if (!killedFromFire) {
				
				RaycastHit2D hitBB = Physics2D.Raycast(headHelper.transform.position, Vector2.right, 0.5f, 1 << 27);
				
				if (hitBB.collider == null) {
					hitBB = Physics2D.Raycast(headHelper.transform.position, Vector2.left, 0.5f, 1 << 27);
				}
				
				if (hitBB.collider != null) {
					fromBulb = true;
					ChangeState(State.KilledByFire);
					killedFromFire = true;
				}
				
				RaycastHit2D hitMoth = Physics2D.Raycast(mothHelper.transform.position, Vector2.right, 0.5f, 1 << 27);
				
				if (hitMoth.collider == null) {
					hitMoth = Physics2D.Raycast(mothHelper.transform.position, Vector2.left, 0.5f, 1 << 27);
				}
				
				// The moth probe runs after the head probe in the same frame, so if both hit,
				// fromBulb ends up false.
				if (hitMoth.collider != null) {
					fromBulb = false;
					ChangeState(State.KilledByFire);
					killedFromFire = true;
				}
			}
			
			yield return null;
		} while (time > 0.0f);
		
		fireLightManager.StartFadeOut(0.0f);
	}
	
	/// <summary>
	/// KilledByFire_Enter sets both flags before calling this, so in the shown code it picks the
	/// combined moth and bulb flames.
	/// </summary>
	string GetFlamesAnimation() {
		if (bulbInFlames && mothInFlames) {
			return "death_flame_m+b"; 
		} else if (bulbInFlames) {
			return "death_flame_bulb"; 
		} else if (mothInFlames) {
			return "death_flame_moth"; 
		}
		return "error!!!"; 
	}
	
	/// <summary>
	/// The early return stops a second entry once flames are set, since the fire loop can request
	/// this state twice in one frame. After 2 s of burning the player is stopped, the game-over
	/// sequence starts and the body eases down to the ground helper's y.
	/// </summary>
	public IEnumerator KilledByFire_Enter() {
		
		if (bulbInFlames || bulbInFlames) {
			yield break;
		}

		killedByFireInProgress = true;
		breakAttack = true;
		
		mothInFlames = true;
		bulbInFlames = true;
		
		Globals.bulbBoy.animations.StartAnimation(GetFlamesAnimation(), true, 0, true);
		Globals.bulbBoy.moveSystem.ChangeMovingMode(GetFlamesAnimation(), GetFlamesAnimation());
		
		// If a mouth kill is already under way, the player only shows the flames and the rest of
		// the fire death is skipped.
		if (IsDeathsInProgress()) {
			yield break;
		}

		yield return new WaitForSeconds(2.0f);

		Globals.bulbBoy.StopMove();
		Globals.bulbBoy.animations.StartAnimation(GetFlamesAnimation(), true, 0, true);

		scene.GetComponent<scene_5_05B_Main>().SetBulbBoyFireballDeath();

		float progress = 0.0f;
		Vector3 startPos = Globals.bulbBoy.transform.position;
		Vector3 offset = Vector3.zero;
		
		offset.y = scene.globalHelpers["FireballDeathGroundHelper"].transform.position.y - startPos.y;
		
		Globals.bulbBoy.animations.SetStartPose();
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
		
		Globals.bulbBoy.animations.StartAnimation("death_ash_start", false, 0, true);
		Globals.bulbBoy.animations.StartAnimation("death_ash_loop", true, 0, true);
		
		if (!restoring) {
			do {
				
				Globals.IncrementProgress(ref progress, Mathf.Abs(offset.y) * 0.1f);
				
				Globals.bulbBoy.transform.position = startPos + offset * iTween.easeInSine(0.0f, 1.0f, progress);
				
				yield return null;
			} while (progress < 1.0f);
		}

		Globals.musicObject.transform.parent = null;
	}
	
	/// <summary>
	/// Only a small-suck kill counts here; fire deaths and great-suck kills are tracked by their
	/// own flags.
	/// </summary>
	bool IsDeathsInProgress() {
		
		if (instaDeathInProgress) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Kills the player with the mouth after a suck arrival, but only if no insta death is already
	/// running and the player is within 4 units. The player is turned to face away from the mouth
	/// and drawn in until within 1.2 units.
	/// </summary>
	IEnumerator SmallSuckSequenceCoroutine() {
		
		if (IsDeathsInProgress()) {
			yield break;
		}
		
		if (Globals.Vector3DistanceXY(mouthHelper.transform.position, Globals.bulbBoy.transform.position) > 4.0f) {
			yield break;
		}
		
		breakAttack = true;
		
		CursorManager.showCursor = false;
		
		instaDeathInProgress = true;
		
		animations.AddEventCallback("bulbboy_death", MouthDeathEvent);
		
		Globals.bulbBoy.StopMove();
		
		Globals.bulbBoy.animations.StartAnimation("fear_loop", true, 0, true);
		
		if (Globals.bulbBoy.transform.position.x > mouthHelper.transform.position.x) {
			Globals.bulbBoy.moveSystem.direction = 1;
		} else {
			Globals.bulbBoy.moveSystem.direction = -1;
		}
		
		animations.SetStartPose();
		animations.StartAnimation("evil_walk_reverse", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.StartAnimation("evil_mouth_suck", true, 0, true);
		
		Vector3 pos = Globals.bulbBoy.transform.position;
		Vector3 dir = (Globals.bulbBoy.transform.position - mouthHelper.transform.position).normalized;
		dir.z = 0.0f;
		
		float speedStart = 1.0f;
		float speedMax = 3.0f;
		
		float speed = speedStart;
		
		float timeInSuck = 0.0f;
		
		do {
			timeInSuck += Time.deltaTime;
			
			suckSpeed = iTween.easeInCubic(speedStart, speedMax, timeInSuck * 2.0f);
			
			pos -= dir * suckSpeed * Time.deltaTime;
			Globals.bulbBoy.transform.position = pos;
			
			yield return null;
		} while (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, mouthHelper.transform.position) > 1.2f);
		
		scene.GetComponent<scene_5_05B_Main>().bloodParticlesManager.StartParticle(mouthHelper.transform.position);
		
		animations.SetStartPose();
		animations.StartAnimation("evil_mouth_kill", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.StartAnimation("evil_mouth_kill_loop", true, 0, true);
		animations.StartAnimation("evil_mouth_idle", true, 10, true);
		
		// Waiting for the end of the frame delays showing the cursor until after the kill
		// animations have been applied.
		yield return new WaitForEndOfFrame();
		
		CursorManager.showCursor = true;

		Globals.musicObject.transform.parent = null;

		ChangeState(State.Sleep);
	}
	
	/// <summary>
	/// Both suck kills register this for the mouth-kill animation's bulbboy_death event. Hiding the
	/// player's mesh doubles as a once-only guard, so repeated events start the game-over sequence
	/// a single time.
	/// </summary>
	void MouthDeathEvent() {
		
		if (!Globals.bulbBoy.animations.meshRenderer.enabled) {
			return;
		}
		
		Globals.bulbBoy.animations.meshRenderer.enabled = false;
		
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
	}
	
	/// <summary>
	/// Plays the character catching the player's head after the decoy subroom. Control passes from
	/// the main player to the moth-dog, and the light moves to the mouth bone. It finishes by
	/// asking for an attack decision and saving.
	/// </summary>
	IEnumerator TakeHeadByMothdogAfterDecoy_Enter() {
		
		CursorManager.showCursor = false;
		
		collider.enabled = true;
		
		BulbBoy mothdog = scene.GetComponent<scene_5_05B_Main>().mothdogMain;
		mothdog.animations.StartAnimation("fly_loop", true, 0, true);
		Globals.bulbBoy.animations.SetSkin("default");
		Globals.bulbBoy.animations.SetStartPose();
		transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = false;
		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
		
		if (!restoring) {
			Globals.bulbBoy.transform.position = scene.globalHelpers["PlaceBulbBoyAfterDecoy"].transform.position;
		}
		
		if (!restoring) {
			mothdog.transform.position = scene.globalHelpers["HeadToTakeMothdogHelper"].transform.position;
		}
		
		animations.SetStartPose();
		
		if (!restoring) {
			animations.StartAnimation("evil_scream", false, 0, true);

			// The player's fear starts 0.9 s before the scream ends, so the two overlap for the
			// last 0.9 s.
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0) - 0.9f);
			
			Globals.bulbBoy.animations.StartAnimation("fear", false, 0, true);
			
			yield return new WaitForSeconds(0.9f);
		}
		
		animations.StartAnimation("evil_idle", true, 0, true);
		animations.StartAnimation("evil_mouth_close", false, 10, true);
		
		// Camera following is paused while control switches to the moth-dog and is re-enabled once
		// the head catch has played.
		scene.cameraFollowingX.DisableFollowing();
		scene.cameraFollowingY.DisableFollowing();

		yield return null;
		
		float oldBBTimeScale = Globals.bulbBoy.animations.GetTimeScale();
		
		Globals.bulbBoy.animations.SetStartPose();
		
		Globals.bulbBoy.GetComponent<mono_5_05B_NoHeadRun>().StartNoHeadRunning();
		
		scene.GetComponent<scene_5_05B_Main>().SetMothdogMain();

		// Moves the light onto the character's mouth bone, then fades it out, scales it up and
		// fades it back in with a 0.4 s delay while the player catches the head.
		if (!restoring) {
			Globals.bulbBoy.animations.SetStartPose();
			Globals.bulbBoy.animations.StartAnimation("catch_head", false, 0, true);
			
			BoneFollower bf = lightManager.GetComponent<BoneFollower>();
			bf.boneName = "mouth";
			bf.Reset();
			
			lightManager.StartFadeOut(0.0f);
			lightManager.StartScale(12.0f, 1.0f);
			lightManager.StartFadeIn(0.4f, iTween.EaseType.easeInOutSine, 1.4f);
			Globals.bulbBoy.lightManager.gameObject.SetActive(true);
			
			Globals.bulbBoy.UpdateHeadHelper();
			
			yield return new WaitForSeconds(0.4f);
			
			yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		}
		
		scene.cameraFollowingX.EnableFollowing();
		scene.cameraFollowingY.EnableFollowing();

		if (!restoring) {
			Globals.bulbBoy.animations.StartAnimation("fly_loop_bb", true, 0, true);
			
			Globals.bulbBoy.moveSystem.ChangeMovingMode("fly_loop_bb", "fly_loop_bb", 6.4f);
			
			ChangeState(State.MakeDecisionToAttack);

			yield return new WaitForSeconds(0.1f);
		} else {
			scene.cameraFollowingX.ResetFollowing();
			scene.cameraFollowingY.ResetFollowing();
		}

		yield return new WaitForEndOfFrame();

		CursorManager.showCursor = true;

		// Moves the highlight to the geometry centre helper before saving.
		highlightScript.gameObject.transform.position = helpers["GeometryCenter"].transform.position;

		Globals.SaveGame("ReturnFromDecoy");
	}
	
	/// <summary>
	/// Fades music2 from its current volume to zero as progress rises, and sets it exactly to zero
	/// at the end.
	/// </summary>
	IEnumerator Music2VolumeDownSequenceCoroutine(float time) {
		
		if (music2VolDownInProgress) {
			yield break;
		}
		music2VolDownInProgress = true;
		
		float startVol = SoundSystem.music2.volume;
		
		float progress = 0.0f;
		
		do {
			Globals.IncrementProgress(ref progress, time);

			yield return null;
			
			SoundSystem.music2.volume = startVol * (1.0f - progress);
			
		} while (progress < 1.0f);
		
		SoundSystem.music2.volume = 0.0f;
		
		music2VolDownInProgress = false;
	}

	/// <summary>
	/// Puts the character to sleep and makes the knob usable. The music fade runs only when this
	/// scene is the active subscene and no death happened, so deaths keep the music; the fade is
	/// requested before and after the sleep-start animation.
	/// </summary>
	IEnumerator Sleep_Enter() {
		
		if (scene == GameSceneManager.actualSubScene && !killedFromFire && !instaDeathInProgress && !greatSuckkilled) {
			
			Globals.soundSystem.ChangeMusicVolume("Subroom_Main", 0.0f, 0.0f);
			StartCoroutine(Music2VolumeDownSequenceCoroutine(0.2f));
		}
		
		isAttacking = false;
		
		animations.StartAnimation("evil_fire_off", false, 0, true);
		animations.StartAnimation("evil_sleep_start", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		if (scene == GameSceneManager.actualSubScene && !killedFromFire && !instaDeathInProgress && !greatSuckkilled) {
			Globals.soundSystem.ChangeMusicVolume("Subroom_Main", 0.0f, 0.0f);
			StartCoroutine(Music2VolumeDownSequenceCoroutine(0.2f));
		}
		
		animations.StartAnimation("evil_sleep", true, 0, true);
		animations.StartAnimation("evil_mouth_sleep_open", true, 10, true);
		
		SetSleepCollider();

		if (!restoring) {
			scene.items["GrandpaKnob"].GetComponent<item_5_05B_GrandpaKnob>().ChangeState(item_5_05B_GrandpaKnob.State.TurnOn);
		}

		// Stays alive through the whole sleep; once the state changes, a player still heading for
		// the knob or the character is stopped.
		do {
			yield return null;
		} while ((State)GetState() == State.Sleep);

		if (Globals.bulbBoy.moveSystem.targetItem != null) {
			if (Globals.bulbBoy.moveSystem.targetItem.name == "GrandpaKnob" || Globals.bulbBoy.moveSystem.targetItem.name == "Grandpa") {
				Globals.bulbBoy.StopMove();
			}
		}
	}
	
	
	/// <summary>
	/// Three collider setups on the Collider child. The knob is enabled only by the sleep setup,
	/// and the two others disable it.
	/// </summary>
	public void SetDecoyCollider() {
		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
		transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = true;
		
		scene.items["GrandpaKnob"].GetComponent<item_5_05B_GrandpaKnob>().Disable();
	}
	
	public void SetSleepCollider() {
		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
		transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = false;
		
		scene.items["GrandpaKnob"].GetComponent<item_5_05B_GrandpaKnob>().Enable();
	}
	
	public void SetAfterKnobUsageCollider() {
		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = true;
		transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = false;
		
		scene.items["GrandpaKnob"].GetComponent<item_5_05B_GrandpaKnob>().Disable();
	}
	
	void OnLogic() {
	}
	
	/// <summary>
	/// Runs for the object's lifetime and plays a blink every 2 to 5 s on track 9, so it layers
	/// over the current animation. It is skipped while exploding, sleeping or in Decoy.
	/// </summary>
	IEnumerator BlinkSequenceCoroutine() {
		
		while (true) {
			
			if (!explodingInProgress && (State)GetState() != State.Sleep && (State)GetState() != State.Decoy) {
				animations.StartAnimation("evil_blink", false, 9, true);
			}
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 5.0f));
		}
		
	}
	
	void Moustache1TiredEvent() {
		moustache1Tired = true;
	}
	
	void Moustache1TiredReverseEvent() {
		moustache1Tired = false;
	}
	
	void Moustache2TiredEvent() {
		moustache2Tired = true;
	}
	
	void Moustache2TiredReverseEvent() {
		moustache2Tired = false;
	}

	/// <summary>
	/// The polygon collider starts disabled and is turned on only when the head is taken after the
	/// decoy.
	/// </summary>
	public override void AwakeItem() {
		Initialize<State>();

		fireLightManager = transform.FindChild("FireLight").GetComponent<LightManager>();
		
		collider = transform.FindChild("Collider2DVLS").GetComponent<PolygonCollider2D>();
		collider.enabled = false;
	}
	
	/// <summary>
	/// Helpers are looked up here rather than in AwakeItem because they come from helpers and
	/// scene.globalHelpers. Then the fire light is hidden, the Decoy state set, the blink loop
	/// started and the handlers subscribed.
	/// </summary>
	public override void RegisterItem() {
		startPosition = transform.position;
		
		mouthHelper = helpers["MouthHelper"];
		mouthSuckingBarrierHelper = scene.globalHelpers["MouthSuckingBarrierHelper"];
		
		maxLeftGrandpaHelper = scene.globalHelpers["MaxLeftGrandpaHelper"].transform.position;
		
		fireLightManager.StartFadeOut(0.0f);
		
		ChangeState(State.Decoy);

		StartCoroutine(BlinkSequenceCoroutine());

		onTarget += OnTarget;
		onLogic += OnLogic;
		onSceneStart += OnSceneStart;
	}
	
	public void OnSceneStart() {
	}
	
	void OnDeserialized() {
		StartCoroutine(RestoreCoroutine());
	}
	
	/// <summary>
	/// Rebuilds the scene after a load. It replays the moth-dog takeover without waits or
	/// repositioning, then either replays the wake-up and asks for an attack (if isAttacking was
	/// saved) or sleeps.
	/// </summary>
	IEnumerator RestoreCoroutine() {
		
		scene.GetComponent<scene_5_05B_Main>().SetBulbBoyMain();
		
		BulbBoy mothdog = scene.GetComponent<scene_5_05B_Main>().mothdogMain;
		mothdog.animations.StartAnimation("fly_loop", true, 0, true);
		Globals.bulbBoy.animations.SetSkin("default");
		Globals.bulbBoy.animations.SetStartPose();
		transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = false;
		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
		
		animations.SetStartPose();
		animations.StartAnimation("evil_idle", true, 0, true);
		animations.StartAnimation("evil_mouth_close", false, 10, true);
		
		scene.cameraFollowingX.DisableFollowing();
		scene.cameraFollowingY.DisableFollowing();
		
		yield return null;
		
		float oldBBTimeScale = Globals.bulbBoy.animations.GetTimeScale();
		
		Globals.bulbBoy.animations.SetStartPose();
		
		Globals.bulbBoy.GetComponent<mono_5_05B_NoHeadRun>().StartNoHeadRunning();
		
		scene.GetComponent<scene_5_05B_Main>().SetMothdogMain();

		yield return null;
		
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("catch_head", false, 0, true);
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		
		scene.cameraFollowingX.EnableFollowing();
		scene.cameraFollowingY.EnableFollowing();
		
		scene.cameraFollowingX.ResetFollowing();
		scene.cameraFollowingY.ResetFollowing();
		
		Globals.bulbBoy.animations.StartAnimation("fly_loop_bb", true, 0, true);
		
		Globals.bulbBoy.moveSystem.ChangeMovingMode("fly_loop_bb", "fly_loop_bb", 6.4f);

		if (isAttacking) {
			FadeManager.blockFadeManager = false;

			transform.position = Globals.Vector3WithZ(startPosition, -4.9f);
			
			animations.StartAnimation("evil_sleep_reverse", false, 0, true);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

			StartCoroutine(GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().PlayMusic2SequenceCoroutine());

			animations.SetStartPose();
			animations.StartAnimation("evil_scream", false, 0, true);
			
			yield return new WaitForSeconds(0.5f);
			
			scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.09f, animations.DurationToAnimationEnd(0));
			
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
			
			yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
			
			Globals.bulbBoy.animations.StartAnimation("fly_loop_bb", true, 0, true);

			ChangeState(State.MakeDecisionToAttack);
		} else {
			ChangeState(State.Sleep);
			
			// A player saved inside subroom A or C is sent back there after the active subscene is
			// cleared; subroom A also gets needToSetBulbBoyInside set first.
			if (scene.GetComponent<scene_5_05B_Main>().insideSubsceneA) {
				FadeManager.ResetManager();
				
				GameSceneManager.actualSubScene = null;
				scene.GetComponent<scene_5_05B_Main>().needToSetBulbBoyInside = true;
				StartCoroutine(GoToInsideSequenceCoroutine());
			} else if (scene.GetComponent<scene_5_05B_Main>().insideSubsceneC) {
				FadeManager.ResetManager();
				
				GameSceneManager.actualSubScene = null;
				GameSceneManager.StartSceneWithName("Subroom_C_Tongue");
			}

			FadeManager.blockFadeManager = false;
		}
	}
}
