/*
 * Runs an anemone that waits for larvae and bulb boy, swallows whichever comes within range, and
 * keeps a head bone turned toward the nearest target. RegisterItem hooks animation events and
 * starts two endless coroutines. The idle loop plays prepare and runs the aware loop; that loop
 * pulls bulb boy in and starts an eat sequence. The rotation loop steers registeredBone. Animation
 * events only raise flags that the eat sequences poll. eatInProgress and gameObjectEating link the
 * eat sequences to the rotation loop. The static larva list and Globals.bulbBoy are shared with
 * other objects.
 */
using UnityEngine;
using System.Collections;

public class npc_3_01_Anemone : AItem {

	public enum Type {
		For301,
		For304B,
	}
	
	/// <summary>
	/// Passed to ChangeState in RegisterItem. The For301_Enter and For304B_Enter methods, which
	/// match its values by name, pick which fish mesh of bulb boy becomes bbMeshFish.
	/// </summary>
	public Type larvaType;
	
	/// <summary>
	/// Half-width in degrees of the cone around the bone's starting angle in which the bone may
	/// turn. The rotation loop overwrites it with 70.
	/// </summary>
	public float angleVisible = 120.0f;
	/// <summary>
	/// All radii are XY distances from ReachHelper. Larvae inside radiusAware get eaten, and
	/// radiusAttack bounds the extra larvae swallowed on remove_larva. Bulb boy is pulled inside
	/// radiusAwareForBB and eaten inside radiusAttackForBB.
	/// </summary>
	public float radiusAware = 2.5f;
	public float radiusAttack = 0.1f;
	public float radiusAwareForBB = 4.0f;
	public float radiusAttackForBB = 0.1f;
	
	/// <summary>
	/// When true, the idle loop turns aware at once and the aware loop drops its three-second
	/// grace. Each larva meal also ends with prepare and aware_loop.
	/// </summary>
	public bool prepared = false;
	/// <summary>
	/// Read only by RaycastToBB. When false, bulb boy is never pulled in, though he can still be
	/// eaten inside radiusAttackForBB.
	/// </summary>
	public bool attackHeadToo = false;
	
	/// <summary>
	/// Assigned only in For301_Enter or For304B_Enter. Whether it is active decides the pull timing
	/// and which bulb-boy attack and spit animations play.
	/// </summary>
	private GameObject bbMeshFish;
	
	/// <summary>
	/// Set from outside. The aware loop and the rotation loop both wait frame by frame until it is
	/// non-null.
	/// </summary>
	[HideInInspector] public GameObject registeredBone;
	
	/// <summary>
	/// While eatInProgress is true, the rotation loop faces this object instead of searching for a
	/// target.
	/// </summary>
	private GameObject gameObjectEating;
	
	/// <summary>
	/// Cleared when the aware loop starts and set at the end of each meal. This lets the idle loop
	/// skip prepare_reverse after a meal and stay aware while bulb boy is dead.
	/// </summary>
	private bool ateSomething = false;	
	/// <summary>
	/// Allows this anemone only one meal at a time. Each eat sequence waits for the flag to clear,
	/// then holds it until the meal ends.
	/// </summary>
	public bool eatInProgress = false;

	/// <summary>
	/// Raised by animation event callbacks and consumed by the eat sequences' countdown loops on
	/// their next frame.
	/// </summary>
	private bool removeLarvaEvent = false;
	private bool removeBBEvent = false;
	
	private GameObject nearestObject;
	
	/// <summary>
	/// Returns false when bulb boy is dead or item_3_01_Larva.canSeeBulbBoy is false, otherwise
	/// true. attackHeadToo does not change the result.
	/// </summary>
	private bool ShouldAttackBB() {
		if (Globals.bulbBoy.dead == true) {
			return false;
		}
		if (item_3_01_Larva.canSeeBulbBoy == false) {
			return false;
		}		
		if (attackHeadToo == true) {
			return true;
		} else {
			return true;
		}
	}
	/// <summary>
	/// Casts a 2D ray from ReachHelper toward bulb boy, 10 units long and on layer 26 only. It
	/// succeeds only if the first collider hit has bulb boy's GameObject name, so anything in
	/// between blocks it.
	/// </summary>
	private bool RaycastToBB() {
		if (attackHeadToo == false) {
			return false;
		}
		
		Vector3 helperPosition = helpers["ReachHelper"].transform.position;

		Vector3 goPosition = (Globals.bulbBoy.transform.position) - helperPosition;
	
		RaycastHit2D hit = Physics2D.Raycast(helperPosition, goPosition.normalized, 10.0f, 1 << 26);

		Debug.DrawRay(helperPosition, goPosition);
		
		if (hit.collider != null) {
			if (hit.collider.name == Globals.bulbBoy.gameObject.name) {
				return true;
			} else {
				return false;
			}
		}
		
		return false;
	}	
	/// <summary>
	/// Ends when nothing keeps it aware, or after a meal it started has finished. Control then
	/// returns to the idle loop that nested it.
	/// </summary>
	private IEnumerator LoopAwareSequenceCoroutine() {

		animations.StartAnimation("aware_loop", true, AnimationsFramework.TrackIndexLower, true);
		bool inRangeAware = false;
		
		GameObject stomachHelper = helpers["StomachHelper"];
		GameObject reachHelper = helpers["ReachHelper"];
		GameObject bbMesh = Globals.bulbBoy.gameObject.transform.FindChild("Mesh").gameObject;	
		
		do {	
			yield return null;
		} while (registeredBone == null);
		
		float angleBase = registeredBone.transform.rotation.eulerAngles.z;
					
		ateSomething = false;
		
		float inRangeTime = 0.0f;
		
		do {
		
			inRangeAware = false;
			// inRangeTime counts seconds since a target was last in range, and it drops back to
			// zero whenever one is.
			inRangeTime += Time.deltaTime;

			if (ShouldAttackBB() == true) {
			
				float d_reach = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, reachHelper.transform.position);
				float d_stomach = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, stomachHelper.transform.position);
			
			
				// A pull needs bulb boy inside radiusAwareForBB, in line of sight, and with MoveTo
				// progress exactly -1.
				if (d_reach < radiusAwareForBB && RaycastToBB() == true && Globals.bulbBoy.gameObject.GetComponent<MoveTo>().progress == -1.0f) {
					inRangeTime = 0.0f;
					inRangeAware = true;
					
					
					
				if (Globals.bulbBoy.moveSystem.moving == false && item_3_01_Larva.canSeeBulbBoy == true) {
		
						// The pull time scales with distance. At d_reach 2 it is 1.2 seconds, or
						// 0.6 seconds with his gravity switched off when the fish mesh is
						// inactive.
						float moveTime = d_reach * 0.6f;
				
						if (bbMeshFish.active == false) {
							moveTime = d_reach * 0.3f;
							Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
						}
						
						Globals.bulbBoy.gameObject.GetComponent<MoveTo>().StartMove(reachHelper.transform.position, moveTime, true);
				
					}
					
				}

				// Eating requires the Mesh child to be active. The eat sequence hides it, so a
				// hidden bulb boy cannot trigger a second meal.
				if (d_reach < radiusAttackForBB && bbMesh.active == true) {
					yield return StartCoroutine(EatBulbBoySequenceCoroutine(bbMesh, reachHelper, stomachHelper, d_reach, d_stomach));
					yield break;
				}	
						

				
			}

			// Only larvae that are alive and have MoveTo progress below zero count. The first one
			// inside radiusAware is eaten, which ends the loop.
			foreach (item_3_01_Larva larva in item_3_01_Larva.larvae) {
				
				if (larva.dead == false && larva.moveTo.progress < 0.0f) {
		
					float d_reach = Globals.Vector3DistanceXY(larva.transform.position, reachHelper.transform.position);
					float d_stomach = Globals.Vector3DistanceXY(larva.transform.position, stomachHelper.transform.position);
		
			
			
			
					if (d_reach < radiusAware) {
						inRangeTime = 0.0f;
						yield return StartCoroutine(EatLarvaSequenceCotoutine(larva, reachHelper, stomachHelper, d_reach, d_stomach));
						yield break;
					}
				
				}
			}
			
			// && binds tighter than ||. The loop therefore goes on for 3 seconds after the last
			// target unless prepared, and for as long as bulb boy is dead. Example: not prepared,
			// bulb boy alive, target gone 3.1 seconds, so the loop ends.
			if ((inRangeTime < 3.0f) && !prepared || Globals.bulbBoy.dead == true) {
				inRangeAware = true;
			}
			
			yield return null;
			
		} while (inRangeAware);	
		
		yield return null;
	}
	
	private void AddSwarmComponentToNearestLarvae() {
	}
	
	/// <summary>
	/// Returns at once if bulb boy is already dead. Otherwise it marks him dead before its first
	/// yield, so another anemone sees ShouldAttackBB false and also bails out here.
	/// </summary>
	private IEnumerator EatBulbBoySequenceCoroutine(GameObject bbMesh, GameObject reachHelper, GameObject stomachHelper, float d_reach, float d_stomach) {

		if (Globals.bulbBoy.dead == true) {
			yield break;
		}

		Globals.bulbBoy.dead = true;

		CursorManager.showCursor = false;
		
		do {
			yield return null;
		} while (eatInProgress == true);
		
		eatInProgress = true;
		
		gameObjectEating = Globals.bulbBoy.gameObject;
		
		AddSwarmComponentToNearestLarvae();
		
		Globals.bulbBoy.StopMove();
		
		// Drags bulb boy onto ReachHelper at half a second per unit of distance, for example 1
		// second at d_reach 2, then waits that long.
		float waitTime = d_reach * 0.5f;
		
		Globals.bulbBoy.GetComponent<MoveTo>().StartMove(reachHelper.transform.position, waitTime, false);
		
		yield return new WaitForSeconds(waitTime);
		
		// Clearing this static flag makes ShouldAttackBB return false in every anemone.
		item_3_01_Larva.canSeeBulbBoy = false;

		if (bbMeshFish.active == true) {
			animations.StartAnimation("attack_bb_fish", false, AnimationsFramework.TrackIndexLower, true);
		} else {
			animations.StartAnimation("attack_bb_head", false, AnimationsFramework.TrackIndexLower, true);
		}
		
		// Captured before the remove event deactivates the Mesh object holding the fish mesh, so
		// the spit animation matches the attack.
		bool fish = bbMeshFish.active;
						
		waitTime = animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower);

		// Counts down the rest of the attack animation frame by frame. The Mesh child is hidden on
		// the first frame after remove_bb_head or remove_bb_fish fires.
		do {
			
			waitTime -= Time.deltaTime;
			
			if (removeBBEvent == true) {
				removeBBEvent = false;

				bbMesh.SetActive(false);
		
			}
			
			yield return null;
		} while (waitTime > 0.0f);
		
		foreach (item_3_01_Larva larva in item_3_01_Larva.larvae) {
			if (larva.dead == false) {
				larva.BlockFollow();
			}
		}
	
		animations.StartAnimation("eat_loop", true, AnimationsFramework.TrackIndexLower, true);		
		// Eats for four track-0 animation lengths. The game-over coroutine then started belongs to
		// this anemone, so it stops if this GameObject is deactivated or destroyed.
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0) * 4);
		
		StartCoroutine(Globals.bulbBoy.StartGameOverSequenceCoroutine());
		
		if (fish == true) {
			animations.StartAnimation("spit_bulbboy_fish", false, AnimationsFramework.TrackIndexLower, true);
		} else {
			animations.StartAnimation("spit_bulbboy_head", false, AnimationsFramework.TrackIndexLower, true);
		}
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		ateSomething = true;
		
		eatInProgress = false;
				
	}
	
	/// <summary>
	/// Bails out for an already dead larva. Otherwise it kills the larva and blocks its following
	/// before any yield, so no other anemone starts on it.
	/// </summary>
	private IEnumerator EatLarvaSequenceCotoutine(item_3_01_Larva larva, GameObject reachHelper, GameObject stomachHelper, float d_reach, float d_stomach) {
		
		if (larva.dead == true) {
			yield break;
		}
		
		larva.BlockFollow();
		larva.SetDead();
		
		// If bulb boy was being pulled while rolling with gravity off, his roll component's
		// original gravity is restored, because this anemone now turns to the larva.
		if (Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Roll) {
			if (Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale == 0.0f) {
				Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = (Globals.bulbBoy.moveSystem as MoveRollComponent).gravityOrginal;
			}
		}
		
		do {
			yield return null;
		} while (eatInProgress == true);
		
		eatInProgress = true;
		
		gameObjectEating = larva.gameObject;
		
		larva.animations.StartAnimation("fight", true);
		
		// The larva is pulled in at half a second per unit, the same rate as bulb boy.
		float waitTime = d_reach * 0.5f;
		larva.moveTo.StartMove(reachHelper.transform.position, waitTime, false);
		yield return new WaitForSeconds(waitTime);
		
		animations.StartAnimation("attack_larva", false, AnimationsFramework.TrackIndexLower, true);
		
		waitTime = animations.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower);
		
		do {
			
			waitTime -= Time.deltaTime;
			
			if (removeLarvaEvent == true) {
				
				var c = 0;
				// On remove_larva, up to three other live larvae inside radiusAttack of
				// ReachHelper are killed and hidden along with the target. The target is already
				// dead, so it does not count toward the three.
				for (var i = 0; i < item_3_01_Larva.larvae.Count && c < 3; i++) {
					if (item_3_01_Larva.larvae[i].dead == false) {
						
						if (Globals.Vector3DistanceXY(item_3_01_Larva.larvae[i].transform.position, reachHelper.transform.position) < radiusAttack) {
							item_3_01_Larva.larvae[i].BlockFollow();
							item_3_01_Larva.larvae[i].SetDead();
							item_3_01_Larva.larvae[i].Hide();
							
							c++;
							
						}
					}
				}
				
				removeLarvaEvent = false;
				
				larva.Hide();
				
			}
			
			yield return null;
		} while (waitTime > 0.0f);		
		
		// Counted once per meal, however many extra larvae were swallowed.
		Globals.AchievementLarvaKilledCounterIncrease();
		
		animations.StartAnimation("eat_loop", true, AnimationsFramework.TrackIndexLower, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0) * 3);
		
		animations.StartAnimation("eat_finish", false, AnimationsFramework.TrackIndexLower, true);		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
	
		// A prepared anemone goes straight back to its ready pose, ready for the idle loop to
		// re-enter the aware loop.
		if (prepared == true) {
			animations.StartAnimation("prepare", false, AnimationsFramework.TrackIndexLower, true);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
			animations.StartAnimation("aware_loop", true, 0, true);
		}		
		
		
		eatInProgress = false;
		
		ateSomething = true;
	}
	
	/// <summary>
	/// Animation event callback that only raises the flag. EatLarvaSequenceCotoutine does the
	/// removal.
	/// </summary>
	private void RemoveLarvaEvent() {
		removeLarvaEvent = true;
	}
	
	private void RemoveBBEvent() {
		removeBBEvent = true;
	}	

	/// <summary>
	/// Checks every frame whether bulb boy is in range (alive, no line-of-sight test) or any live,
	/// active larva is. Then it plays prepare and runs the aware loop to the end before going back
	/// to idle.
	/// </summary>
	private IEnumerator LoopIdleSequenceCoroutine() {
		
		bool awareInProgress = false;
		
		animations.StartAnimation("idle", true, AnimationsFramework.TrackIndexLower, true);		
		
		GameObject reachHelper = helpers["ReachHelper"];
		
		while (true) {
			
			Vector3 helperPosition = reachHelper.transform.position;
			
			bool inRangeAware = false;

			if (ShouldAttackBB() == true) {
				
				float d = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, helperPosition);
				if (d < radiusAwareForBB) {
					inRangeAware = true;
				}
				
			}
			
			foreach (item_3_01_Larva larva in item_3_01_Larva.larvae) {
				if (larva.dead == false && larva.gameObject.active == true) {
					float d = Globals.Vector3DistanceXY(larva.transform.position, helperPosition);
					if (d < radiusAware) {
						inRangeAware = true;
					}
				}				
			}
						
			if ((inRangeAware == true || prepared == true || (ateSomething == true && Globals.bulbBoy.dead == true))) {
				if (awareInProgress == false) {
					awareInProgress = true;
					
					animations.StartAnimation("prepare", false, AnimationsFramework.TrackIndexLower, true);
					yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
					
					
					yield return StartCoroutine(LoopAwareSequenceCoroutine());
					
					// After a meal the eat sequence has already played its ending, so
					// prepare_reverse runs only when the aware loop ran out of targets.
					if (ateSomething == false) {
						animations.StartAnimation("prepare_reverse", false, AnimationsFramework.TrackIndexLower, true);
						yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
					}
					
					animations.StartAnimation("idle", true, AnimationsFramework.TrackIndexLower, true);
					
					
					awareInProgress = false;
				}
				
				
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Steers registeredBone toward the nearest target, but only while the target lies inside the
	/// cone around the bone's starting angle.
	/// </summary>
	private IEnumerator RotateTowardsToNearestEnemySequenceCoroutine() {
		
		do {
			yield return null;
		} while (registeredBone == null);
		
		float angleBase = registeredBone.transform.rotation.eulerAngles.z;
		
		GameObject reachHelper = helpers["ReachHelper"];
		
		while (true) {
			
			if (eatInProgress == false) {
				
				// Only targets nearer than 1000 units count. A larva counts when alive,
				// enabledLarva2 is set, and it is following or this anemone is in aware_loop. Bulb
				// boy is checked last without a dead test and wins only when strictly nearer.
				float nearestDistance = 1000;
				nearestObject = null;
				
				foreach (item_3_01_Larva larva in item_3_01_Larva.larvae) {
					
					if (larva.dead == false && larva.enabledLarva2 == true) {
						if (larva.followInProgress == true || animations.skeletonAnimation.AnimationName == "aware_loop") {
							float distance = Globals.Vector3DistanceXY(larva.transform.position, reachHelper.transform.position);
							if (distance < nearestDistance) {
								nearestDistance = distance;
								nearestObject = larva.gameObject;
							}
						}
					}
					
				}
				
				float d = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, reachHelper.transform.position);
				if (d < nearestDistance) {
					nearestDistance = d;
					nearestObject = Globals.bulbBoy.gameObject;
				}
				
				
			} else {
				nearestObject = gameObjectEating;
			}

			if (nearestObject != null) {
			
				Vector3 bbPos = nearestObject.transform.position;
				
				Vector3 bonePos = registeredBone.transform.position;
				Vector3 dir = bbPos - bonePos;
								
				// Atan2 returns -π..π, which is mapped to 0..2π and then to degrees. For dir
				// (0,-1) this gives -π/2, then 3π/2, then 270°.
				float angleTarget = Mathf.Atan2(dir.y, dir.x);
				
				if (angleTarget < 0.0f) {
					angleTarget += (2.0f * Mathf.PI);
				}
				if (angleTarget > (2.0f * Mathf.PI)) {
					angleTarget -= (2.0f * Mathf.PI);
				}
				
				angleTarget *= Mathf.Rad2Deg;
				
				angleVisible = 70.0f;
				
				// Turns only when the plain difference from angleBase is under angleVisible.
				// LerpAngle covers Time.deltaTime/0.9 of the remaining angle, about 1.85% per
				// frame at 60 fps.
				if (Mathf.Abs(angleTarget - angleBase) < angleVisible) {
				
					Vector3 rotate = registeredBone.transform.rotation.eulerAngles;			
								
					rotate.z = Mathf.LerpAngle(registeredBone.transform.rotation.eulerAngles.z, angleTarget, Time.deltaTime / 0.9f);
				
					registeredBone.transform.rotation = Quaternion.Euler(rotate);
				}				
				
			}

			yield return null;
		}
	}
	
	public override void AwakeItem() {
		this.Initialize<npc_3_01_Anemone.Type>();
		highlightIfEnabled = false;
	}
	
	private void For301_Enter() {
		bbMeshFish = Globals.bulbBoy.gameObject.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_fish2").gameObject;
	}
	
	private void For304B_Enter() {
		bbMeshFish = Globals.bulbBoy.gameObject.transform.FindChild("Mesh").FindChild("spine_3_04B_bulbboy_fish").gameObject;
	}

	
	/// <summary>
	/// Event callbacks are hooked and the larva state reset before the loops start.
	/// ChangeState(larvaType) also runs first, while bbMeshFish, which the loops read, is assigned
	/// only in the enter methods.
	/// </summary>
	public override void RegisterItem() {
		
		animations.AddEventCallback("remove_larva", RemoveLarvaEvent);
		animations.AddEventCallback("remove_bb_head", RemoveBBEvent);
		animations.AddEventCallback("remove_bb_fish", RemoveBBEvent);
		
		item_3_01_Larva.Reset();

		ChangeState(larvaType);
		
		StartCoroutine(LoopIdleSequenceCoroutine());
		
		StartCoroutine(RotateTowardsToNearestEnemySequenceCoroutine());
	}
}
