/*
 * Runs a spider that wanders along a ledge and eats the player when they share its level, unless
 * the player drops onto it from above. In that case the player takes over the spider's body.
 * IdleWalk_Enter is the main loop: it plays random blink and mouth overlays, walks between random
 * points, and checks each frame which of the two encounters applies. EatBulbBoy_Enter runs the
 * spider up to the player, kills them and returns to IdleWalk. Death_Enter and
 * ChangeBulbBoyToSpider swap the global player for the spider body and save. The walk fields are
 * shared by both walking loops. The serialized killedByBulbboy flag makes OnDeserialized rebuild
 * the swapped body through RestoreCoroutine instead of wandering again.
 */
using UnityEngine;
using System.Collections;
public class npc_4_04B_Spider : AItem {
	public enum State { IdleWalk, EatBulbBoy, Death }
	
	// enumerators
	private IEnumerator EatBulbBoy_Enter () {
		Globals.bulbBoy.StopMove ();
		Globals.bulbBoy.animations.StartAnimation ("fear_of_spider",
		                                           true);
		CursorManager.showCursor = false;
		// The run starts from the last walk position. walkProgress is reset here, so an
		// interrupted walk does not carry over.
		walkProgress = 0f;
		startPosition = position;
		position = transform.position;
		// The spider faces the player by flipping its X scale.
		if (Globals.bulbBoy.transform.position.x > position.x) {
			scale.x = 1f;
		} else {
			scale.x = -1f;
		}
		transform.localScale = scale;
		// The run stops 2.8 units short of the player on the side the spider comes from.
		if (transform.localScale.x < 0) {
			targetPosition.x = Globals.bulbBoy.transform.position.x + 2.8f;
		} else {
			targetPosition.x = Globals.bulbBoy.transform.position.x - 2.8f;
		}
		// The duration is 0.1 per unit of distance, so a 14 unit run gives a walkTime of 1.4,
		// which half the idle-walk rate for the same distance.
		walkTime = 0.1f * Globals.Vector3DistanceXY(targetPosition, startPosition);
		animations.SetStartPose ();
		animations.StartAnimation ("hiss", false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd ());
		animations.SetStartPose ();
		animations.SetTimeScale (0.75f);
		animations.StartAnimation ("run", 
		                           true);
		do {
			Globals.IncrementProgress (ref walkProgress, walkTime, -1f);
			position = startPosition + (targetPosition - startPosition) * walkProgress;
			transform.position = position;
			yield return null;
		} while (walkProgress < 1f);

		// Hides the player's head mesh. The idle-walk checks test this renderer, so neither
		// encounter can trigger again until it is re-enabled.
		meshRendererBulbBoy.enabled = false;
		scene.npcs["Mothdog"].GetComponent <npc_4_04B_Mothdog>().ChangeState (npc_4_04B_Mothdog.State.Fear);
		Globals.bulbBoy.UpdateHeadHelper (helpers["HeadHelper"]);
		animations.SetStartPose ();
		animations.SetTimeScale (0.5f);
		animations.StartAnimation ("kill_bulbboy",
		                           false);
		// The tongue clip loops on track 1 on top of the kill clip, and it is stopped once the
		// kill clip ends.
		animations.StartAnimation ("kill_bulbboy_tongue_mix",
		                           true,
		                           1);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd ());
		animations.StopAnimations (1);
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine ());
		animations.SetStartPose ();
		animations.StartAnimation ("devour", 
		                           true);
		// The devour clip plays for eight times the current clip's remaining duration.
		yield return new WaitForSeconds(animations.DurationToAnimationEnd () * 8f);
		animations.SetStartPose ();
		animations.StartAnimation ("idle",
		                           true);
		yield return new WaitForSeconds (0.6f);
		animations.SetStartPose ();
		animations.StartAnimation ("swallow",
		                           false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd ());
		animations.SetStartPose ();
		yield return new WaitForEndOfFrame ();
		CursorManager.showCursor = true;
		// Once the sequence finishes, the spider goes back to wandering.
		ChangeState (State.IdleWalk);
	}

	private Vector3 RandomTarget () {
		GameObject spiderfallPointHelper = scene.globalHelpers ["SpiderFallPointHelper"]; 

		Vector3 position = transform.position;
		// Picks a random X between the left and right helpers and keeps the current Y and Z.
		position.x = Random.Range (left.x, right.x);
		// Targets within 2.1 units of the fall point snap onto it; for example, with the fall
		// point at x 3, a random x of 4.5 becomes 3.
		if (Mathf.Abs(position.x - spiderfallPointHelper.transform.position.x) < 2.1f) {
			position.x = spiderfallPointHelper.transform.position.x;
		}
		return position;
	}	
	public float SpiderScallingMethod (float x) {
		const float startScalling = 1.3f;
		const float endScalling = 0.9f;
		
		// Falls linearly with x: x -7 gives 1.3, x 0 gives 0.9 and x 7 gives 0.5. The walk
		// component uses it as its scaling method while the player is the spider.
		return startScalling - (startScalling - endScalling) * (x + 7f) / 7f;
	}

	private IEnumerator RestoreCoroutine () {

		// Rebuilds the state left by Death_Enter after a load. It repeats the body swap of
		// ChangeBulbBoyToSpider but keeps the player where they are and leaves the Ground state
		// alone. It also shows the blood stain directly instead of waiting for the blood_stain
		// animation event. OnDeserialized copies the lights before this runs.
		Disable ();
		meshes["spine_4_04B_spider_eyes"].SetActive (false);
		meshes["spine_4_04B_spider"].SetActive (false);
		
		BulbBoy rollBulbBoy = Globals.bulbBoy;
		spiderBulbBoy.gameObject.SetActive (true);

		rollBulbBoy.gameObject.SetActive (false);
		rollBulbBoy.tag = "Untagged";
		
		Globals.bulbBoy = spiderBulbBoy;
		spiderBulbBoy.tag = "BulbBoy";
		spiderBulbBoy.GetComponent<DreamHintManager> ().enabled = true;
		spiderBulbBoy.GetComponent<CustomPolyNavAgent> ().enabled = true;
		spiderBulbBoy.enabled = true;
		MoveWalkComponent walkComponent = (MoveWalkComponent)(spiderBulbBoy.moveSystem);
		walkComponent.scallingOffsetY = 10.6f;
		
		Globals.bulbBoy.UpdateHeadHelper (null);
		Globals.soundSystem.SetAudioListenerToFollowBulbBoy ();
		
		walkComponent.currentScallingMethod = SpiderScallingMethod;
		scene.items["Faucet"].GetComponent<item_4_04B_Faucet>().bulbBoyToInteract = Globals.bulbBoy;
		scene.npcs["Skullberry"].GetComponent<npc_4_04B_Skullberry>().bulbBoyToInteract = Globals.bulbBoy;
		scene.GetComponent<scene_4_04B_Skullberry> ().rollColliders.SetActive (false);
		scene.GetComponent<scene_4_04B_Skullberry> ().jumpColliders.SetActive (true);
		scene.cameraFollowingY.bottomMargin = 9.2f;
		scene.cameraFollowingX.rightMargin = 7.25f;
	
		SpeedUpAnimation ();
		Globals.bulbBoy.animations.SetStartPose ();
		meshes["krew_plama"].SetActive (true);
		Globals.bulbBoy.moveSystem.ChangeMovingMode ("walk", "idle", Globals.bulbBoy.moveSystem.defaultSpeed);
		Globals.bulbBoy.moveSystem.SetMoveSound ("Spider_body_walk_ground");
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd ());
		SlowDownAnimation ();
		Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy (false, "");
		Globals.bulbBoy.animations.StartAnimation ("idle", 
		                                            true);
	}
	
	private IEnumerator Death_Enter () {
		// After a load, RestoreCoroutine handles an already-killed spider, so this sequence does
		// not replay.
		if (killedByBulbboy) {
			yield break;
		}
		CursorManager.showCursor = false;
		// The swap waits until the player is alive, visible and within 1.2 units of the spider
		// vertically, meaning they have landed on it.
		while (true) {
			if (!Globals.bulbBoy.dead && meshRendererBulbBoy.enabled) {
				if (Mathf.Abs (Globals.bulbBoy.transform.position.y - transform.position.y) < 1.2f) {
					break;
				}
			}
			yield return null;
		}
		Disable ();
		meshes["spine_4_04B_spider_eyes"].SetActive (false);
		meshes["spine_4_04B_spider"].SetActive (false);
		ChangeBulbBoyToSpider ();
		Globals.bulbBoy.animations.SetStartPose ();
		Globals.bulbBoy.animations.StartAnimation ("spider_get_inside");
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd ());
		Globals.bulbBoy.animations.StartAnimation ("idle", true);
		Globals.bulbBoy.moveSystem.ChangeMovingMode ("walk", "idle", Globals.bulbBoy.moveSystem.defaultSpeed);
		Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy (false, "");
		killedByBulbboy = true;
		Globals.bulbBoy.dreamHints.ForgetDream ("image_4_04B_hint01_kill_spider");
		// Saves right after the flag is set, so the swapped body is what gets restored.
		Globals.SaveGame ("SpiderKilledByBulbboy");
		yield return new WaitForEndOfFrame ();
		CursorManager.showCursor = true;
	}
	private void ChangeBulbBoyToSpider () {
		BulbBoy rollBulbBoy = Globals.bulbBoy;
		// The spider body is activated before the old body is deactivated. The player tag and
		// Globals.bulbBoy move over first, so the head helper reset and the audio listener act on
		// the new body.
		spiderBulbBoy.gameObject.SetActive (true);
		rollBulbBoy.tag = "Untagged";
		
		Globals.bulbBoy = spiderBulbBoy;
		spiderBulbBoy.tag = "BulbBoy";
		spiderBulbBoy.GetComponent<DreamHintManager> ().enabled = true;
		spiderBulbBoy.GetComponent<CustomPolyNavAgent> ().enabled = true;
		spiderBulbBoy.enabled = true;
		// The spider body takes over the light and shadow objects of the previous body.
		Globals.bulbBoy.lightManager.vLight = rollBulbBoy.lightManager.vLight;
		Globals.bulbBoy.lightManager.vShadow = rollBulbBoy.lightManager.vShadow;
		
		MoveWalkComponent walkComponent = (MoveWalkComponent)(spiderBulbBoy.moveSystem);
		walkComponent.scallingOffsetY = 10.6f;
		
		Globals.bulbBoy.UpdateHeadHelper (null);
		Globals.soundSystem.SetAudioListenerToFollowBulbBoy ();
		
		rollBulbBoy.gameObject.SetActive (false);
		
		Globals.bulbBoy.transform.position = transform.position;
		walkComponent.currentScallingMethod = SpiderScallingMethod;
		scene.items["Ground"].GetComponent<item_4_04B_Ground>().ChangeState(item_4_04B_Ground.State.OnTheGround);
		// The faucet and the Skullberry hold their own player references, so both are pointed at
		// the new body.
		scene.items["Faucet"].GetComponent<item_4_04B_Faucet>().bulbBoyToInteract = Globals.bulbBoy;
		scene.npcs["Skullberry"].GetComponent<npc_4_04B_Skullberry>().bulbBoyToInteract = Globals.bulbBoy;
		scene.GetComponent<scene_4_04B_Skullberry> ().rollColliders.SetActive (false);
		scene.GetComponent<scene_4_04B_Skullberry> ().jumpColliders.SetActive (true);
		scene.cameraFollowingY.bottomMargin = 9.2f;
		scene.cameraFollowingX.rightMargin = 7.25f;
		// The blood stain mesh appears when the new body's animation fires the blood_stain event.
		Globals.bulbBoy.animations.AddEventCallback ("blood_stain", BloodStainEvent);
	}
	private IEnumerator IdleWalk_Enter () {
		yield return null;

		// All three timers start at 0, so blinking and mouth movement start on the first frame,
		// and so does walking if the player is standing still.
		float timeMouth = 0f;
		float timeBlink = 0f;
		float timeStand = 0f;
		animations.StartAnimation ("idle", 
		                           true);
		walkProgress = 0f;
		targetPosition = RandomTarget ();
		position = transform.position;
		while (true) {
			timeBlink -= Time.deltaTime;
			if (timeBlink < 0f) {
				// Blink and mouth overlays repeat every 3 to 7 seconds, on animation tracks 1 and
				// 2.
				timeBlink = Random.Range (3f, 7f);
				animations.StartAnimation ("idle_blink",
				                           false,
				                           1);
			}
			timeMouth -= Time.deltaTime;
			if (timeMouth < 0f) {
				timeMouth = Random.Range (3f, 7f);
				animations.StartAnimation ("idle_mouth",
				                           false,
				                           2);
			}

			// The standing pause counts down only while the player is not moving. Once a walk has
			// started, it continues no matter what the player does.
			if (!Globals.bulbBoy.moveSystem.moving) {
				timeStand -= Time.deltaTime;
			}
			if (timeStand < 0f) {
				if (walkProgress == 0f) {
					startPosition = position;
					// Tries up to 10 targets to find a walk longer than 0.25 seconds, which means
					// more than 1.25 units. If every try is shorter, the last one is used.
					for (int i = 0; i < 10; i++) {
						targetPosition = RandomTarget ();
						walkTime = 0.2f * Globals.Vector3DistanceXY(targetPosition, startPosition);
						if (walkTime > 0.25f) {
							break;
						}
					}
					animations.SetStartPose ();
					animations.SetTimeScale (0.75f);
					animations.StartAnimation ("walk", 
					                           true);
					if (targetPosition.x > position.x) {
						scale.x = 1f;
					} else {
						scale.x = -1f;
					}
					transform.localScale = scale;
				}
				Globals.IncrementProgress (ref walkProgress, walkTime, -1f);
				position = startPosition + (targetPosition - startPosition) * walkProgress;
				transform.position = position;
				// On arrival, progress is reset so the next walk picks a new target, and the
				// spider stands for 2 to 4 seconds.
				if (walkProgress >= 1f) {
					walkProgress = 0f;
					timeStand = Random.Range (2f, 4f);
					animations.SetStartPose ();
					animations.SetTimeScale (0.5f);
					animations.StartAnimation ("idle",
					                           true);
				}
			}
			// Marks the player as falling while they are between the crush helper and the ground
			// helper in height.
			if (Globals.bulbBoy.transform.position.y > crushHelper.transform.position.y) {
				if (Globals.bulbBoy.transform.position.y < groundHelper.transform.position.y) {
					bulbBoyFalling = true;
				}
			}
			if (!Globals.bulbBoy.dead && meshRendererBulbBoy.enabled) {
				// A player 1 to 5 units above or below the spider and within 2 units horizontally
				// triggers the Death state.
				if (Mathf.Abs (Globals.bulbBoy.transform.position.y - transform.position.y) < 5f) {
					if (Mathf.Abs (Globals.bulbBoy.transform.position.y - transform.position.y) > 1f) {
						if (Mathf.Abs (Globals.bulbBoy.transform.position.x - transform.position.x) < 2f) {
							ChangeState (State.Death);
							yield break;
						}
					}
				}
			}
			if (!Globals.bulbBoy.dead && meshRendererBulbBoy.enabled) {
				if (Mathf.Abs (transform.position.y - Globals.bulbBoy.transform.position.y) < 1f) {
					// On the same level, the spider eats a player who is anywhere in the direction
					// it faces, within 2.8 units behind it, or within 1 unit. For example, a
					// spider facing right at x 0 reacts to a player at x 10, because 0 - 10 is
					// less than 2.8.
					if ((transform.localScale.x > 0f && transform.position.x - Globals.bulbBoy.transform.position.x < 2.8f) ||
					    (transform.localScale.x < 0f && transform.position.x - Globals.bulbBoy.transform.position.x > -2.8f) ||
					    Mathf.Abs (transform.position.x - Globals.bulbBoy.transform.position.x) < 1f) {
						ChangeState (State.EatBulbBoy);
						yield break;
					}
				}
			}

			// Stops this loop if another caller has changed the state.
			if ((State)GetState () != State.IdleWalk) {
				yield break;
			}

			yield return null;
		}
	}
	private void BloodStainEvent () {
		meshes["krew_plama"].SetActive (true);
	}
	
	// base methods
	public override void AwakeItem () {
		Initialize<State> ();
		// The spider body is found by its scene object name once and cached for later swaps.
		spiderBulbBoy = GameObject.Find("BulbBoySpider_4_04B").GetComponent<BulbBoy>();
	}
	private void OnSceneStart () {
		if (scene.firstTime) {
			ChangeState (State.IdleWalk);
		}
	}
	public override void RegisterItem () {
		crushHelper = helpers["CrushHelper"];
		groundHelper = helpers["GroundHelper"];
		left = scene.globalHelpers["SpiderLeftHelper"].transform.position;
		right = scene.globalHelpers["SpiderRightHelper"].transform.position;
		// The encounter checks use this head renderer of the player to tell whether the player is
		// still shown.
		meshRendererBulbBoy = Globals.bulbBoy.transform.FindChild("Mesh").FindChild ("spine_3_01_bulbboy_head").GetComponent<MeshRenderer>();
		meshes["krew_plama"].SetActive (false);
		onSceneStart += OnSceneStart;
	}
	private void OnDeserialized () {
		if (killedByBulbboy) {
			// Before the swap, the lights are copied from the current player body, which is still
			// the rolling one at this point.
			BulbBoy rollBulbBoy = Globals.bulbBoy; // BulbBoy
			spiderBulbBoy.lightManager.vLight = rollBulbBoy.lightManager.vLight;
			spiderBulbBoy.lightManager.vShadow = rollBulbBoy.lightManager.vShadow;
			// Death_Enter exits at once because the flag is set, and RestoreCoroutine then
			// performs the swap.
			ChangeState (State.Death);
			StartCoroutine (RestoreCoroutine ());
		} else {
			ChangeState (State.IdleWalk);
		}
	}
	
	//private variables
	private BulbBoy spiderBulbBoy; // BulbBoySpider_4_04B
	private MeshRenderer meshRendererBulbBoy;
	private Vector3 left;
	private Vector3 right;
	
	private GameObject crushHelper;
	private GameObject groundHelper;
	/// <summary>
	/// One scale vector is reused for every facing flip; only its X component changes.
	/// </summary>
	private Vector3 scale = new Vector3 (1f, 1f, 1f);
	
	/// <summary>
	/// These walk fields are shared by the idle walk and the run toward the player. Position
	/// follows startPosition + (targetPosition - startPosition) * walkProgress.
	/// </summary>
	private Vector3 startPosition;
	private Vector3 targetPosition;
	private Vector3 position;
	private float walkTime;
	private float walkProgress;
	
	private bool bulbBoyFalling = false;
	/// <summary>
	/// Set once the player has taken over the spider body, and saved so that a load restores that
	/// body.
	/// </summary>
	[SerializeThis] private bool killedByBulbboy = false;
}
