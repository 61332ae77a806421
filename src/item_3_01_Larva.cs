/*
 * Drives a larva enemy that floats around a home point, notices the player character
 * (Globals.bulbBoy) when it comes close, chases it with a PolyNavAgent and plays a kill sequence
 * on contact. RegisterItem starts StartLoopSequenceCoroutine, which hands off to
 * StartAwareLoopSequenceCoroutine once the character is within awareDistance. That coroutine turns
 * the larva toward the character and, when the larva faces it with a clear raycast, runs
 * StartFollowLoopSequenceCoroutine. OnLogic applies the floating motion each logic tick, but only
 * while the larva is neither dead nor following. Static flags (canKill, canSeeBulbBoy,
 * chaseRefreshBulbBoyPosition, killBBInProgress) are shared by all larvae, so scene code can
 * switch every larva at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_3_01_Larva : AItem
{
	/// <summary>
	/// larvaType is passed to ChangeState on registration, and GetState is read back during a chase
	/// to pick which exit item supplies the fallback target.
	/// </summary>
	public enum Type
	{
		For301,
		For304B,
		Magic
	}
	public Type larvaType;

	public MoveTo moveTo;

	/// <summary>
	/// When true, FollowPosition aims near the LarvaeFirstTargetHelper instead of the character,
	/// the aware loop will not start a chase, and the follow loop raycasts to decide whether to
	/// keep going. It is cleared when the larva gives up or finishes the 3_04B reverse sequence.
	/// </summary>
	public bool chaseImmediately3_04B = false;

	[HideInInspector]
	public bool followInProgress = false;
	public bool logicEnabledOnStart = true;
	
	/// <summary>
	/// Cleared by BlockFollow. A running follow loop then parks the agent where it is and exits,
	/// and the final chase waits a random delay before re-homing.
	/// </summary>
	private bool followEnabled = true;
	private Vector3 followRememberPosition;
	
	private Vector3 startPosition;
	/// <summary>
	/// Anchor that OnLogic floats the larva around; the kill sequence slides it toward the
	/// character's mouth bone.
	/// </summary>
	private Vector3 basePosition;
	private Vector3 floatingOffset;
	/// <summary>
	/// Extra offset added in OnLogic on top of the floating motion; zeroed after every chase.
	/// </summary>
	public Vector3 floatingSwarmOffset;
	
	private Vector3 rotate = Vector3.zero;

	public bool floatingSwarmActive = false;
	
	/// <summary>
	/// After reaching a chase target, the follow loop keeps chasing only if the character is closer
	/// than this in XY, unless the agent has stalled or the final chase is on.
	/// </summary>
	private float stopChaseDistance = 10.0f;
	public float awareDistance = 6.0f;
	public float attackDistance = 1.4f;
	public float followSpeed = 2.4f;
	public float attackSpeed = 7.0f;
	/// <summary>
	/// Depth that OnLogic pins the larva to. The agent depth is shifted by myCount * -0.02; for
	/// example, myCount 3 with z -5 gives -5.06, so larvae do not share one depth.
	/// </summary>
	public float z = -5.0f;
	
	private float floatingDistance = 0.1f;

	[SerializeThis]
	public bool dead = false;
	
	public bool enabledLarva2 = true;
	/// <summary>
	/// Set by the state enter methods. While bbMeshFish is null, the kill sequence uses the
	/// character's main skeleton and FollowPosition uses its default scatter.
	/// </summary>
	private static GameObject bbMeshHead;
	private static GameObject bbMeshFish;
	
	public static bool canKill = true;
	/// <summary>
	/// Rebuilt by ResetLarvae from every object tagged "Larva".
	/// </summary>
	public static List <item_3_01_Larva> larvae = new List <item_3_01_Larva> ();
	
	public static bool canSeeBulbBoy = true;
	public static bool chaseRefreshBulbBoyPosition = true;
	
	/// <summary>
	/// Optional component; when present, its Stop is called on every OnLogic tick.
	/// </summary>
	private mono_3_01_LarvaeStopper larvaeStopper;
	
	public static GameObject groundCollider;

	/// <summary>
	/// True while the prepare-to-chase2 animation plays, so the reverse sequences do not start over
	/// it.
	/// </summary>
	private bool prepareAnimInprogress = false;
	/// <summary>
	/// Set on nearby chasing larvae by UpdateFollowForce. It makes them chase without the facing
	/// and raycast checks, and is cleared once the chase and the reverse animation finish.
	/// </summary>
	private bool followForced = false;

	/// <summary>
	/// Set once by FinalChaseSequenceCoroutine. It blocks a second final chase and widens
	/// FollowPosition's scatter to ±7.
	/// </summary>
	private bool finalChaseOn = false;
	
	/// <summary>
	/// Rebuilds the larva list and restores both visibility flags; canKill and killBBInProgress are
	/// left as they are.
	/// </summary>
	public static void Reset ()
	{
		ResetLarvae ();
		canSeeBulbBoy = true;
		chaseRefreshBulbBoyPosition = true;
	}
	
	public void BlockFollow ()
	{
		followEnabled = false;
	}
	
	public void UnBlockFollow ()
	{
		followEnabled = true;
	}

	/// <summary>
	/// Running loops see dead on their next check and exit; follow is unblocked at the same time.
	/// </summary>
	public void SetDead ()
	{
		dead = true;
		followEnabled = true;
	}
	
	/// <summary>
	/// Moves both the return target and the floating anchor; with setter the larva is also placed
	/// there at once.
	/// </summary>
	public void SetStartPosition (Vector3 s, bool setter = false)
	{
		startPosition = s;
		
		basePosition = startPosition;
		if (setter) {
			transform.position = startPosition;		
		}
	} 
	/// <summary>
	/// In the 3_04B scene this does nothing while the Eelpout is looking for larvae to electrocute.
	/// Otherwise it freezes the character and slides the larva onto a helper object that tracks the
	/// "helper_larva_target" bone. It then hides the larva and plays the character's larva death
	/// animation.
	/// </summary>
	private IEnumerator KillBulbBoySequenceCoroutine ()
	{
		if (GameSceneManager.actualSubScene is scene_3_04B_Main) {
	
			if (GameSceneManager.actualSubScene.npcs["Eelpout"].GetComponent <npc_3_04B_Eelpout> ().lookingForLarvaeToElectrocuteInProgress) {
				yield break;	
			}
		}
		
		killBBInProgress = true;
		
		Globals.bulbBoy.StopMove (true);
		Globals.bulbBoy.dead = true;
		CursorManager.showCursor = false;
		
		Globals.bulbBoy.GetComponent <Rigidbody2D> ().fixedAngle = true;
		
		GameObject helperTarger = new GameObject ();
		helperTarger.name = "helperEat";
		
		helperTarger.transform.position = transform.position;

		BoneFollower bf = helperTarger.AddComponent <BoneFollower> ();
		
		bf.followBoneRotation = false;
		bf.followZPosition = false;
		
		bf.enabled = true;
		bf.boneName = "helper_larva_target";
		// Bone source: the main skeleton when no fish mesh is cached, otherwise the fish mesh if
		// it is active, else the head mesh.
		if (bbMeshFish == null) {
			bf.skeletonRenderer = Globals.bulbBoy.animations.skeletonAnimation;
		} else {
			if (bbMeshFish.active) {
				bf.skeletonRenderer = bbMeshFish.GetComponent <SkeletonAnimation> ();
			} else {
				bf.skeletonRenderer = bbMeshHead.GetComponent <SkeletonAnimation> ();
			}
		}
		
		// Places the helper on the bone right away, so the first slide frame aims at the bone and
		// not at the larva's own position.
		bf.DoUpdate ();
		
		// From here on the larva is moved by hand through basePosition, so its collider and nav
		// agent are switched off.
		if (GetComponent <CircleCollider2D> ()) {
			GetComponent <CircleCollider2D> ().enabled = false;
		}
		GetComponent <PolyNavAgent> ().enabled = false;
		
		basePosition = transform.position;
		attackSpeed = 0.2f;
		// Clearing followInProgress lets OnLogic place the larva at basePosition on each tick
		// during the slide.
		followInProgress = false;
		float p = 0.0f;
		// p grows through Globals.IncrementProgress at rate 0.2 until it reaches 0.4. Each frame
		// basePosition closes fraction p of the remaining gap to the helper while keeping its own
		// z.
		while (p < 0.4f) {
			Globals.IncrementProgress (ref p, attackSpeed);
			Vector3 pos = Vector3.zero;
			pos = basePosition + (helperTarger.transform.position - basePosition) * p;
			basePosition = Globals.Vector3WithZ (pos, basePosition.z); 

			
			yield return null;
		}

		Hide ();
		
		Globals.bulbBoy.moveSystem.GetActiveAnimation ().StartAnimation ("death_larva", false, 0, true);
		yield return new WaitForSeconds (Globals.bulbBoy.moveSystem.GetActiveAnimation ().DurationToAnimationEnd (0));
		
		// The looping after-death animation is played only when the fish mesh is active or
		// unknown.
		if (bbMeshFish == null || bbMeshFish.active) {
			Globals.bulbBoy.moveSystem.GetActiveAnimation ().StartAnimation ("death_larva_after_loop", true, 0, true);
		}
	}
	
	private IEnumerator PrepareAndChaseAnimationsSequenceCoroutine ()
	{
		floatingSwarmActive = true;
		prepareAnimInprogress = true;
	
		if (animations.skeletonAnimation == null) {
			animations.LookForSkeletonAnimation ();
		}
		
		// If the larva is already in chase2, the prepare animation is skipped.
		if (animations.skeletonAnimation.AnimationName != "chase2") {
			animations.StartAnimation ("prepare", false, 0, true);
			yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
			animations.StartAnimation ("chase2", true, 0, true);
		}
		
		prepareAnimInprogress = false;

		yield return null;
	}
	
	private IEnumerator PrepareReverseAndIdleAnimationsSequenceCoroutine ()
	{
		// Waits at least one frame, then until no prepare animation or follow is running. A larva
		// that has died in the meantime keeps its current animation.
		do {
			yield return null;
		} while (prepareAnimInprogress || followInProgress);
		
		if (dead) {
			yield break;
		}
		
		animations.StartAnimation ("prepare_reverse", false, 0, true);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
		animations.StartAnimation ("idle", true, 0, true);
		yield return null;
	}
	
	/// <summary>
	/// 3_04B variant: blocks follow and turns the larva by a random ±120° with a sine ease over the
	/// prepare_reverse length, lasting at least one second. It then restarts the main loop.
	/// Quaternion.EulerAngles takes radians, hence the Deg2Rad conversions.
	/// </summary>
	private IEnumerator PrepareReverseAndIdleAnimationsSequenceCoroutine_3_04B ()
	{
		do {
			yield return null;
		} while (prepareAnimInprogress || followInProgress);
		
		BlockFollow ();
		
		animations.StartAnimation ("prepare_reverse", false, 0, true);
		float time = animations.DurationToAnimationEnd (0);
		
		float t = 0.0f;
		float r_start = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
		float r_end = r_start + UnityEngine.Random.Range (-120.0f, 120.0f) * Mathf.Deg2Rad;
		do {
			t += Time.deltaTime;
			rotate.z = iTween.easeInOutSine (r_start, r_end, t / time);
			transform.rotation = Quaternion.EulerAngles (rotate);
			yield return null;
		} while (t < time || t < 1.0f);
		
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
		UnBlockFollow ();
		
		StartCoroutine (StartLoopSequenceCoroutine ());
		chaseImmediately3_04B = false;
		yield return null;
	}

	/// <summary>
	/// Walks back to startPosition with the chase animation. The agent depth is staggered except
	/// for 3_04B larvae, and the loop ends when the larva is dead or within the agent's stopping
	/// distance.
	/// </summary>
	public IEnumerator StartReturnToHelperLoopSequenceCoroutine (bool larva3_04B = false)
	{
		if (dead) {
			yield break;	
		}
	
		StartCoroutine (PrepareAndChaseAnimationsSequenceCoroutine ());
		followInProgress = true;
		
		PolyNavAgent agent = GetComponent <PolyNavAgent> ();
		if (!larva3_04B) {
			agent.z = z + myCount * -0.02f;
		}
		agent.SetDestination (Globals.Vector3ToVector2 (startPosition), true);
		
		while (true) {
			if ((dead) || (Globals.Vector3DistanceXY (transform.position, startPosition) < agent.stoppingDistance)) {
				followInProgress = false;
				
				if (larva3_04B) {
					StartCoroutine (PrepareReverseAndIdleAnimationsSequenceCoroutine_3_04B ());
				}
				
				yield break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Casts 10 units along the larva's facing. It returns true only if the first collider hit has
	/// the same name as the character's object, and returns false at once when the character is
	/// dead or hidden.
	/// </summary>
	private bool RaycastToBB ()
	{
		if (Globals.bulbBoy.dead || !canSeeBulbBoy) {
			return false;	
		}
	
		Vector2 direction = Vector3.zero;
		// Converts degrees to radians to cast along the facing direction.
		float angle = transform.localRotation.eulerAngles.z / Mathf.Rad2Deg;
		direction.x = Mathf.Cos (angle);
		direction.y = Mathf.Sin (angle);
		
		RaycastHit2D hit = Physics2D.Raycast (transform.position, direction, 10.0f);
		
		if ((hit.collider != null) && (hit.collider.name == Globals.bulbBoy.gameObject.name)) {
			return true;
		}
		
		return false;
		
	} 
	
	/// <summary>
	/// Picks a scattered target around the character. For example, with the character at (0,0) and
	/// the fish mesh active, x falls in [-0.5,0.5] and y in [-1.5,1.5]. With only the head shown, y
	/// is in [0,1.5], above it.
	/// </summary>
	private void FollowPosition ()
	{
		followRememberPosition = Globals.bulbBoy.transform.position;
		if (chaseImmediately3_04B) {
			followRememberPosition = scene.globalHelpers ["LarvaeFirstTargetHelper"].transform.position;
			followRememberPosition.y += UnityEngine.Random.Range (-1.8f, 1.8f);
			followRememberPosition.x += UnityEngine.Random.Range (-1.25f, 1.25f);
 
		} else if (finalChaseOn) {
			followRememberPosition.y += UnityEngine.Random.Range (-7.0f, 7.0f);
			followRememberPosition.x += UnityEngine.Random.Range (-7.0f, 7.0f);
		} else if (bbMeshFish == null || bbMeshFish.active) {
			followRememberPosition.y += UnityEngine.Random.Range (-1.5f, 1.5f);
			followRememberPosition.x += UnityEngine.Random.Range (-0.5f, 0.5f);
		} else {
			followRememberPosition.y += UnityEngine.Random.Range (0.0f, 1.5f);
			followRememberPosition.x += UnityEngine.Random.Range (-0.1f, 0.1f);
		}
	}

	/// <summary>
	/// Sets depth -6.5 + 0.01i and agent depth z - 0.02i; for example, i = 2 gives z -6.48 and
	/// agent depth -6.52. It also randomizes the agent's speed, mass and turn rate, then fades the
	/// larva in and runs the 3_04B reverse sequence, which restarts the main loop.
	/// </summary>
	public void PrepareToEarthwormLarvaSpawnAfterDeath (int i)
	{
		z = -6.5f + 0.01f * i;
		floatingSwarmActive = true;
		
		PolyNavAgent agent = GetComponent <PolyNavAgent> ();
		agent.maxSpeed = UnityEngine.Random.Range (3.0f, 4.0f);
		agent.mass = UnityEngine.Random.Range (0.5f, 50.0f);
		agent.rotateSpeed = UnityEngine.Random.Range (90.0f, 150.0f);
		
		agent.z = z + i * -0.02f;
		
		animations.StartAnimation ("prepare_reverse", true, 0, true);
		
		StartCoroutine (ShowFadeInSequenceCoroutine (1.4f));
		
		StartCoroutine (PrepareReverseAndIdleAnimationsSequenceCoroutine_3_04B ());
	}
	
	public void PrepareToEarthwormLarvaChase (ref bool electrocute, Vector3 firstTargetPos, int i)
	{
		floatingSwarmActive = true;
		
		Vector3 differenceDist = firstTargetPos - transform.position;
		// Atan2 is wrapped into [0,2π] and converted to degrees; a target straight below gives
		// -π/2, then 3π/2, then 270°.
		float newAngle = Mathf.Atan2 (differenceDist.y, differenceDist.x);
		if (newAngle < 0.0f) {
			newAngle += (2 * Mathf.PI);
		}
		if (newAngle > (2 * Mathf.PI)) {
			newAngle -= (2 * Mathf.PI);
		}
		newAngle = newAngle * 360 / (2 * Mathf.PI);
		
		Vector3 angle = Vector3.zero;
		angle.z = newAngle;
		transform.rotation = Quaternion.Euler (angle);
		
		PolyNavAgent agent = GetComponent <PolyNavAgent> ();
		agent.maxSpeed = UnityEngine.Random.Range (3.0f, 4.0f);
		agent.mass = UnityEngine.Random.Range (0.5f, 50.0f);
		agent.rotateSpeed = UnityEngine.Random.Range (90.0f, 150.0f);
		
		animations.StartAnimation ("chase2", true, 0, true);
		
		StartCoroutine (ShowFadeInSequenceCoroutine (1.4f));
		
		StartCoroutine (StartFollowLoopSequenceCoroutine ());
		
		// When electrocute is set, the larva starts chasing and dies at once.
		if (electrocute) {
			DeathOfearthwormLarva ();
		}
	}
	
	public void DeathOfearthwormLarva (bool withAnim = true)
	{
		// A coroutine cannot be started on an inactive object, so an inactive larva is left as it
		// is.
		if (!isActiveAndEnabled) {
			return;
		}
		StartCoroutine (DeathOfEarthwormLarvaSequenceCoroutine (withAnim));	
	}
	
	/// <summary>
	/// Marks the larva dead first so its loops exit. With the animation, it plays electrocute three
	/// times at half speed, then electrocute_death at a random speed while turning and fading alpha
	/// linearly from 1 to 0. The achievement counter rises only on this animated path.
	/// </summary>
	private IEnumerator DeathOfEarthwormLarvaSequenceCoroutine (bool withAnim = true)
	{
		dead = true;
		PolyNavAgent agent = GetComponent <PolyNavAgent> ();
		agent.Stop ();
		
		if (withAnim) {
			animations.SetTimeScale (0.5f);
			animations.StartAnimation ("electrocute", true, 0, true);
			yield return new WaitForSeconds (animations.DurationToAnimationEnd (0) * 3);

			animations.SetTimeScale (UnityEngine.Random.Range (0.3f, 0.6f));
			animations.StartAnimation ("electrocute_death", false, 0, true);
			
			float time = animations.DurationToAnimationEnd (0);
			float t = 0.0f;
			float r_start = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
			float r_end = r_start + UnityEngine.Random.Range (-120.0f, 120.0f) * Mathf.Deg2Rad;
			
			float A = 1.0f;
			do {
				t += Time.deltaTime;
				A = 1.0f - t / time;
				if (A < 0.0f) {
					A = 0.0f;	
				}
				
				rotate.z = iTween.easeInOutSine (r_start, r_end, t / time);
				transform.rotation = Quaternion.EulerAngles (rotate);

				animations.skeletonAnimation.skeleton.a = A;
				yield return null;
			} while (t < time || t < 1.0f);
			
			Globals.AchievementLarvaKilledCounterIncrease ();
		}
		HideAndDisable ();
	}
	
	
	
	
	/// <summary>
	/// t starts at -0.1, holding the larva at scale 0.3 and alpha 0 for about 0.1 s. Scale eases
	/// 0.3→1 along a sine curve, and alpha reaches 1 after a quarter of the time. For time 1.4,
	/// alpha is full at t = 0.35 and scale is about 0.79 at t = 0.7.
	/// </summary>
	public IEnumerator ShowFadeInSequenceCoroutine (float time)
	{
		Vector3 s = new Vector3 (1.0f, 1.0f, 1.0f);
		float t = -0.1f;
		do {
			if (animations.skeletonAnimation != null) {
				t += Time.deltaTime;
				s.x = s.y = s.z = 0.3f + 0.7f * Mathf.Sin (Mathf.PI / 2 * (Mathf.Clamp (t, 0.0f, time) / time));
				
				transform.localScale = s;
				
				animations.skeletonAnimation.skeleton.a = Mathf.Clamp (t, 0.0f, time * 0.25f) / (time * 0.25f);
			}
			yield return null;
		} while (t < time);
		animations.skeletonAnimation.skeleton.a = 1.0f;
	}
	
	public IEnumerator StartFollowLoopSequenceCoroutine ()
	{
		if (dead) {
			yield break;
		}
		
		float timeInFollowOutOfAware = -1.0f;
		
		followInProgress = true;
		
		PolyNavAgent agent = GetComponent <PolyNavAgent> ();
		
		
		// Only For301 larvae stagger their agent depth by myCount.
		if (larvaType == Type.For301) {
			agent.z = z + myCount * -0.02f;
		} else {
			agent.z = z;	
		}
		
		FollowPosition ();
		agent.SetDestination (Globals.Vector3ToVector2 (followRememberPosition), true);
		
		Vector3 exitPosition = followRememberPosition;
		
		// With a fish mesh cached and no immediate chase, the fallback target becomes the
		// StandHelper of the Exit item that matches the current state.
		if (bbMeshFish != null) {
			StartCoroutine (PrepareAndChaseAnimationsSequenceCoroutine ());
			
			if (!chaseImmediately3_04B) {
				switch ((Type)GetState ()) {
				case Type.For301:
					exitPosition = GameSceneManager.mainScene.items ["Exit"].GetComponent <item_3_01_Exit> ().helpers ["StandHelper"].transform.position;
					break;
				case Type.For304B:
					exitPosition = GameSceneManager.mainScene.items ["Exit"].GetComponent <item_3_04B_Exit> ().helpers ["StandHelper"].transform.position;
					break;
				}
			}
		}
		
		yield return null;
		while (true) {
			
			// A blocked follow parks the agent at its current spot and ends the chase.
			if (!followEnabled) {
				agent.SetDestination (Globals.Vector3ToVector2 (transform.position), false);
				followInProgress = false;
				yield break;
			}
			
			if (!canSeeBulbBoy && Globals.bulbBoy.dead) {
				followInProgress = false;
				yield break;
			}
			
			// Re-evaluation happens only on arrival at the remembered target, or when the agent
			// has stopped moving.
			if (Globals.Vector3DistanceXY (transform.position, followRememberPosition) < agent.stoppingDistance || (agent.currentSpeed == 0.0f)) {
				// The chase ends when a hidden character is within stopping distance, or when the
				// character cannot be attacked outside an immediate 3_04B chase.
				if ((!canSeeBulbBoy && (Globals.Vector3DistanceXY (transform.position, Globals.bulbBoy.transform.position) < agent.stoppingDistance)) || ((!Globals.bulbBoy.CanBeAttacked () && !chaseImmediately3_04B))) {
					followInProgress = false;
					yield break;	
				}
				if (!dead) {
					if ((agent.currentSpeed == 0.0f) || finalChaseOn || (Globals.Vector3DistanceXY (transform.position, Globals.bulbBoy.transform.position) < stopChaseDistance)) {
						if (chaseImmediately3_04B) {
							// In an immediate chase, losing sight of the character re-homes the
							// larva at its current position and returns it to the main loop.
							if (!RaycastToBB () || !Globals.bulbBoy.CanBeAttacked ()) {
								followInProgress = false;
								chaseImmediately3_04B = false;
								SetStartPosition (transform.position);
								StartCoroutine (StartLoopSequenceCoroutine ());
								yield break;
							}
						} 
						
						FollowPosition ();
						
						// With refresh off, the larva heads for the exit position instead of a new
						// target near the character.
						if (chaseRefreshBulbBoyPosition) {
							agent.SetDestination (Globals.Vector3ToVector2 (followRememberPosition), false);
						}
						else {
							agent.SetDestination (Globals.Vector3ToVector2 (exitPosition), false);
						}
						timeInFollowOutOfAware = -1.0f;
					}
					else {
						followInProgress = false;
						yield break;
					}
				}
			}
			
			
			if (dead) {
				followInProgress = false;
				yield break;
			}
			
			// Waits for the whole kill sequence before the next frame of the loop.
			if (canSeeBulbBoy && !Globals.bulbBoy.dead && Globals.bulbBoy.CanBeAttacked () && canKill) {
				if ((Globals.Vector3DistanceXY (transform.position, Globals.bulbBoy.transform.position) < attackDistance)) {
					yield return StartCoroutine (KillBulbBoySequenceCoroutine ());
				}
			}
		
			yield return null;
		}
		
		
	}

	/// <summary>
	/// Returns the heading to pos in degrees within [0,360] and turns a fraction Time.deltaTime/0.9
	/// of the way there; at 60 fps that is about 1.85% per frame.
	/// </summary>
	private float RotateToPosition (Vector3 pos)
	{
		Vector3 differenceDist = pos - transform.position;
		float newAngle = Mathf.Atan2 (differenceDist.y, differenceDist.x);
		if (newAngle < 0.0f) {
			newAngle += (2 * Mathf.PI);
		}
		if (newAngle > (2 * Mathf.PI)) {
			newAngle -= (2 * Mathf.PI);
		}
		newAngle = newAngle * 360 / (2 * Mathf.PI);
		
		Debug.DrawRay (transform.position, differenceDist);
		rotate.z = Mathf.LerpAngle (transform.rotation.eulerAngles.z, newAngle, Time.deltaTime / 0.9f);
		transform.rotation = Quaternion.Euler (rotate);
		
		return newAngle;
	}
	
	/// <summary>
	/// For304B only: walks the Eelpout's chasing list and forces any other larva within 4 units to
	/// chase, pausing up to 0.4 s between larvae.
	/// </summary>
	private IEnumerator UpdateFollowForce ()
	{
		switch (larvaType) {
		case Type.For304B:
			foreach (item_3_01_Larva larva in npc_3_04B_Eelpout.larvaeChasing) {
				if (this != larva && !larva.followForced) {
					if (Globals.Vector3DistanceXY (transform.position, larva.transform.position) < 4.0f) {
						larva.followForced = true;
					}
					yield return new WaitForSeconds (UnityEngine.Random.Range (0.0f, 0.4f));
				}
			}
			break;
		}
		yield return null;
	}
		
	private IEnumerator StartAwareLoopSequenceCoroutine ()
	{
		float target = 0.0f;
		while (true) {
			if (canSeeBulbBoy) {
				target = RotateToPosition (Globals.bulbBoy.transform.position);
			}
			
			// A chase starts when forced, or when the larva is idle, may follow, is not in an
			// immediate chase, faces the character within 15° or is within 1 unit of it, and has a
			// clear raycast to an attackable character.
			if (followForced || !followInProgress && followEnabled && !chaseImmediately3_04B && (((Mathf.Abs (target - transform.rotation.eulerAngles.z) < 15.0f) || (Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, transform.position) < 1.0f)) && RaycastToBB () && Globals.bulbBoy.CanBeAttacked ())) {
				if (canSeeBulbBoy || Globals.bulbBoy.GetComponent <BulbBoy> () == null) {
					StartCoroutine (UpdateFollowForce ());
					yield return StartCoroutine (StartFollowLoopSequenceCoroutine ());
					// After the chase, the floating motion is re-anchored where the larva stopped.
					basePosition = transform.position;
					floatingOffset = Vector3.zero;
					floatingSwarmOffset = Vector3.zero;
					yield return StartCoroutine (PrepareReverseAndIdleAnimationsSequenceCoroutine ());
					followForced = false;
				}
			}
			
			// The aware loop ends when the character is beyond awareDistance or dead, or when the
			// larva is dead.
			if (Globals.Vector3DistanceXY (transform.position, Globals.bulbBoy.transform.position) > awareDistance) {
				yield break;	
			}
			
			if (Globals.bulbBoy.dead) {
				yield break;	
			}
			
			if (dead) {
				yield break;	
			}
		
			yield return null;
		}
	}
	
	private IEnumerator IdleAnimationsSequenceCoroutine ()
	{
		while (true) {
			
			if (!dead && !followInProgress && animations.skeletonAnimation.AnimationName != "prepare_reverse") {
				// Values 0–2 pick a special idle animation, so plain idle plays 7 times in 10.
				// Each animation runs at a random 0.4–0.6 speed, followed by a pause of up to 1 s.
				switch (UnityEngine.Random.Range (0, 10)) {
				case 0:
					animations.StartAnimation ("idle_mouth", false, 0, true);
					break;
				case 1:
					animations.StartAnimation ("idle_sting", false, 0, true);
					break;
				case 2:
					animations.StartAnimation ("idle_twitch", false, 0, true);
					break;
				default:
					animations.StartAnimation ("idle", false, 0, true);
					break;
				}
				
				animations.SetTimeScale (UnityEngine.Random.Range (0.4f, 0.6f));
				
				yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
				
				yield return new WaitForSeconds (UnityEngine.Random.Range (0.0f, 1.0f));
			}
			
			yield return null;
		}
		
	}	
	
	/// <summary>
	/// Starts the idle animation loop, then on each frame waits while the larva is disabled. It
	/// enters the aware loop when the character is visible and within awareDistance, or when follow
	/// is forced, and ends once the larva is dead.
	/// </summary>
	public IEnumerator StartLoopSequenceCoroutine ()
	{
		
		StartCoroutine (IdleAnimationsSequenceCoroutine ());
		while (true) {
			
			do {
				yield return null;
			} while (!enabledLarva2);
						
			if (canSeeBulbBoy) {
				if (followForced || (Globals.Vector3DistanceXY (transform.position, Globals.bulbBoy.transform.position) < awareDistance)) {
					yield return StartCoroutine (StartAwareLoopSequenceCoroutine ());	
				}	
			}
			
			if (dead) {
				yield break;	
			}
			
			yield return null;
		}
	}
	
	public IEnumerator ChaseAnimationsSequenceCoroutine ()
	{
		animations.StartAnimation ("prepare", false, 0, true);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
		animations.StartAnimation ("chase2", true, 0, true);
		yield return null;
	}
	
	/// <summary>
	/// Chases with a wide scatter and retargets after a random 1.2–2.4 s at first, then every 1–8 s
	/// or on arrival. A blocked follow waits 0.1–5 s, then stops and re-homes. On contact it starts
	/// the kill sequence without waiting for it.
	/// </summary>
	public IEnumerator FinalChaseSequenceCoroutine ()
	{
		
		
		PolyNavAgent agent = GetComponent <PolyNavAgent> ();
		agent.z = z + myCount * -0.02f;
		if (agent == null || finalChaseOn) {
			yield break;	
		}	
		
		followInProgress = true;
		
		finalChaseOn = true;
		if (animations.skeletonAnimation.AnimationName != "chase2") {
			StartCoroutine (ChaseAnimationsSequenceCoroutine ());
			yield return new WaitForSeconds (UnityEngine.Random.Range (0.0f, 1.0f));
		}
		Vector3 exitPosition = GameSceneManager.actualSubScene.items ["Exit"].GetComponent <item_3_01_Exit> ().helpers ["StandHelper"].transform.position;
		
		FollowPosition ();
		agent.SetDestination (Globals.Vector3ToVector2 (followRememberPosition), true);
		
		float time = UnityEngine.Random.Range (1.2f, 2.4f);
	
		while (true) {
			time -= Time.deltaTime;
			if (!followEnabled) {
				yield return new WaitForSeconds (UnityEngine.Random.Range (0.1f, 5.0f));
				
				agent.SetDestination (transform.position, true);
				
				SetStartPosition (transform.position);
				followInProgress = false;
				
				yield break;	
			}
			
			if (time < 0.0f || Globals.Vector3DistanceXY (followRememberPosition, transform.position) <= agent.stoppingDistance) {
		
				FollowPosition ();
				
				if (chaseRefreshBulbBoyPosition) {
					agent.SetDestination (Globals.Vector3ToVector2 (followRememberPosition), true);
				}
				else {
					agent.SetDestination (exitPosition, true);	
				}
				time = UnityEngine.Random.Range (1.0f, 8.0f);
			}
			
			if (!Globals.bulbBoy.dead && canKill) {
				if ((Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, transform.position) < attackDistance)) {
					agent.SetDestination (transform.position, true);
					Globals.StartCoroutineWithCursorManagement (this, KillBulbBoySequenceCoroutine ());
					followInProgress = false;
					yield break;
				}
			}
			
			
			if (dead) {
			
				agent.SetDestination (Globals.Vector3ToVector2 (transform.position), true);
				followInProgress = false;
				yield break;
			}
			yield return null;
			
		}	
	}
	
	/// <summary>
	/// The phase comes from basePosition.x / 0.8, so neighbouring larvae bob out of step; for
	/// example, base x 1.6 gives phase 2. x swings ±0.1, and y swings ±0.1 at 1.3 times the
	/// frequency.
	/// </summary>
	void OnLogic ()
	{
		if (larvaeStopper) {
			larvaeStopper.Stop (this);
		}
		if (dead || followInProgress) {
			return ;
		}
		time += Time.deltaTime;
		float timeFactor = basePosition.x / 0.8f;
		floatingOffset.x = floatingDistance * Mathf.Sin (time + timeFactor);
		floatingOffset.y = floatingDistance * Mathf.Sin (time * 1.3f + timeFactor);

		Vector3 pos = basePosition + floatingOffset + floatingSwarmOffset;
		pos.z = z;
		transform.localPosition = pos;
		

	}

	/// <summary>
	/// Advances only while the larva is floating, so the bobbing resumes where it left off.
	/// </summary>
	private float time = 0.0f;
	
	public static void  ResetLarvae ()
	{
		GameObject[] larvaeArray = GameObject.FindGameObjectsWithTag ("Larva");
		larvae.Clear ();
		foreach (GameObject larva in larvaeArray) {
			larvae.Add (larva.GetComponent <item_3_01_Larva> ());
		}
	}
	
	/// <summary>
	/// Each AwakeItem takes the next count. The counter wraps to 0 after passing 32, so myCount
	/// stays in 0–32 and the depth stagger reaches at most -0.64.
	/// </summary>
	private int myCount = 0;
	public static int count = 0;
	
	public static bool killBBInProgress = false;
	/// <summary>
	/// Each larva's awake also resets the shared static flags and rebuilds the larva list. The
	/// ground collider is looked up only while none is cached.
	/// </summary>
	public override void AwakeItem ()
	{
		Initialize <Type> ();
		highlightIfEnabled = false;
		
		myCount = count;
		count ++;
		if (count > 32) {
			count = 0;
		}
		canKill = true;
		larvae.Clear ();
		
		canSeeBulbBoy = true;
		chaseRefreshBulbBoyPosition = true;
		
		ResetLarvae ();

		moveTo = GetComponent <MoveTo> ();
		
		basePosition = transform.position;
		
		startPosition = transform.position; 
		
		
		if (groundCollider == null) {
			groundCollider = GameObject.Find ("GroundColliderForLarvae");
		}
	}
	
	/// <summary>
	/// Hides or shows the Mesh child; the main loop idles while enabledLarva2 is false.
	/// </summary>
	public void SetEnabled (bool e)
	{
		
		transform.FindChild ("Mesh").gameObject.SetActive (e);
		enabledLarva2 = e;
	}
	
	private void For301_Enter ()
	{
		// Caches the character's head and fish meshes and routes the head mesh's death_larva event
		// to the character's EventDeath.
		bbMeshHead = Globals.bulbBoy.gameObject.transform.FindChild ("Mesh").FindChild ("spine_3_01_bulbboy_head").gameObject;
		bbMeshFish = Globals.bulbBoy.gameObject.transform.FindChild ("Mesh").FindChild ("spine_3_01_bulbboy_fish2").gameObject;
		bbMeshHead.GetComponent <AnimationsFramework> ().AddEventCallback ("death_larva", Globals.bulbBoy.moveSystem.EventDeath);
	}

	private void For304B_Enter ()
	{
		bbMeshFish = Globals.bulbBoy.gameObject.transform.FindChild ("Mesh").FindChild ("spine_3_04B_bulbboy_fish").gameObject;
	}

	public override void RegisterItem ()
	{
		larvaeStopper = GetComponent <mono_3_01_LarvaeStopper> ();
		canKill = true;
		// The main loop starts only when logicEnabledOnStart is set; OnLogic is hooked to the
		// item's logic tick.
		ChangeState (larvaType);
		if (logicEnabledOnStart) {
			StartCoroutine (StartLoopSequenceCoroutine ());	
		}
		
		onLogic += OnLogic;
	}
}
