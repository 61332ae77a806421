/*
 * Runs one clammy hand as a state machine over the State values, with an entry coroutine per state
 * (NotActive_Enter, Hidden_Enter, and so on) started through ChangeState. RegisterItem puts the
 * hand in Hidden, which polls each frame until the bulb boy comes near and then moves to Showing.
 * From there it goes Idle, then Aware or Hiding, and from Aware to Kill, Throw or Escape according
 * to attackType. Hiding leads back to Hidden. Animation event callbacks drive the catch, throw,
 * head removal and game over steps. The static bulbBoyDeathInProgress and throwInProgress flags
 * are shared by every hand, so one hand's attack holds back the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Kill hands measure range against scene helper x positions; the other attack types use the
/// rangeAware and rangeAttack distances around the hand's own x.
/// </summary>
public class npc_1_02_ClammyHand_A : AItem 
{
	/// <summary>
	/// Agony has no entry routine here; KillByShard sets it, and the Hidden, Idle and Aware polling
	/// loops and OnLogic all stop acting once it is set.
	/// </summary>
	public enum State
	{
		NotActive,
		Hidden,
		Showing,
		Idle,
		Aware,
		Throw,
		Kill,
		Escape,
		Hiding,
		Agony
	}

	/// <summary>
	/// With axisY the fingers never follow the bulb boy, because UpdateRotators returns at once.
	/// </summary>
	public enum Orientation
	{
		axisX,
		axisY
	}

	/// <summary>
	/// Aware_Enter maps Kill to State.Kill, Throw to State.Throw and TryKillButEscape to
	/// State.Escape; TryKillButEscape also makes the remove_head and kill animation events do
	/// nothing.
	/// </summary>
	public enum AttackType
	{
		Kill,
		Throw,
		TryKillButEscape
	}

	public Orientation orientation;
	public AttackType attackType;
	public bool canBeAttackedByHeadlessKnight;
	/// <summary>
	/// Required for the hand to show from Hidden; losing it sends Aware back to Idle, and for
	/// non-Kill hands it also makes Idle hide.
	/// </summary>
	public bool nearestHand;

	/// <summary>
	/// Showing_Enter clears this after the first show, so the stop, camera shake and fear reaction
	/// play once; SerializeThis keeps that across a restore.
	/// </summary>
	[SerializeThis]
	public bool firstShow;	

	/// <summary>
	/// Copied into lastShowNow at each Showing entry and never changed here, so every show of such
	/// a hand plays the crawl-away sequence.
	/// </summary>
	public bool lastShow;
	private bool lastShowNow;

	/// <summary>
	/// Checked before showing from Hidden and in RestoreCoroutine; when false the hand stays
	/// hidden.
	/// </summary>
	public bool active = true;

	private mono_1_02_ClammyRotators clammyRotators;
	private item_1_02_BulbBoyShadow_A bulbBoyShadow;
	private item_1_02_Ground ground;
	private mono_1_02_ChandelierManager chandelierManager;

	/// <summary>
	/// World x distances used only by non-Kill hands; rangeAttack also normalises the finger bend
	/// in UpdateRotators.
	/// </summary>
	public float rangeAware = 10.0f;
	public float rangeAttack = 4.6f;

	/// <summary>
	/// Bulb boy y at release; FlyTo moves the shadow's y from here towards the door helper's y as
	/// the flight advances.
	/// </summary>
	private float bulbBoyStartShadowY;

	public bool killedByShard;

	/// <summary>
	/// Set in Kill_Enter and reset only in AwakeItem; while set, no hand starts an attack and every
	/// Idle hand switches to Aware.
	/// </summary>
	public static bool bulbBoyDeathInProgress = false;
	/// <summary>
	/// Set when Throw is entered and cleared only at the end of ReleaseBulbBoyCoroutine.
	/// </summary>
	private static bool throwInProgress = false;		// Static, to protect agains double entrance to Throw state of two hands

	/// <summary>
	/// Scale goes from startFlyScale to maximumPointFlyScale at half the flight, then to
	/// endFlyScale at the door; startFlyScale is overwritten with the bulb boy's current scale
	/// before each flight.
	/// </summary>
	private float startFlyScale = 1.0f;
	public float maximumPointFlyScale = 1.5f;
	public float endFlyScale = 1.34f;

	/// <summary>
	/// Runs from 0 to 1 over one flight; a value of 0 tells FlyTo to capture the start position on
	/// its next call.
	/// </summary>
	private float flyProgress = 0.0f;
	private float progress = 0.0f;
	private Vector3 startPosition;
	private Vector3 position;
	private float offsetY;

	/// <summary>
	/// Scratch values of UpdateRotators, kept as fields: x is the normalised offset, v the bend
	/// factor and c the curve's value at the edge of the range.
	/// </summary>
	private float c;
	private float x;
	private float v;

	/// <summary>
	/// While true, OnLogic skips UpdateRotators so the reset easing and the tracking do not both
	/// write the rotators.
	/// </summary>
	private bool resetRotatorsInProgress;

	/// <summary>
	/// Target z angles for rotator1, rotator2 and rotator3, in that order.
	/// </summary>
	private Vector3[] clammyRotatorTargets = new Vector3[3];
	/// <summary>
	/// Multiplied by Time.deltaTime to give the per-frame lerp fraction towards the finger targets.
	/// </summary>
	private float angleSpeed = 1.5f;
	
	//----------------------------------------------
	
	private void NotActive_Enter()
	{
		Hide();	 
	}

	//----------------------------------------------

	private bool IsBulbboyHeadInRangeToAware()
	{		               
		// For Kill hands this compares the head x against ShowHelper while Hidden and against
		// HideHelper otherwise, so the show and hide points can differ. Other hands use a
		// distance: hand at x 20 and head at x 12 gives 8 < 10, which is in range.
		bool result = false;       
		if(attackType == AttackType.Kill)
		{
			if((State)GetState() == State.Hidden) // In area to show
			{
				result = (Globals.bulbBoy.GetHeadHelper().transform.position.x < helpers["ShowHelper"].transform.position.x);
			}
			else   		// In area to hide
			{
				result =(Globals.bulbBoy.GetHeadHelper().transform.position.x < helpers["HideHelper"].transform.position.x);
			}
		}
		else
		{
			result = Mathf.Abs(transform.position.x - Globals.bulbBoy.GetHeadHelper().transform.position.x) < rangeAware;
		}
		return result;
	}
	
	//----------------------------------------------

	private bool IsBulbboyHeadInRangeToAttack()
	{
		// Escape_Enter starts chandelier_catch on the bulb boy, so no hand can start a new attack
		// while that animation plays.
		if(Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "chandelier_catch")
			return false;

		bool result = false;

		if(attackType == AttackType.Kill)
			result = (Globals.bulbBoy.GetHeadHelper().transform.position.x < helpers["AttackHelper"].transform.position.x);
		else
			result = Mathf.Abs(transform.position.x - Globals.bulbBoy.GetHeadHelper().transform.position.x) < rangeAttack;

		return result; 		
	}
	
	//----------------------------------------------

	private bool IsOnThesamePlaneY()
	{
		// Vertical gap under 8 units; a head 5 units above or below the hand counts as the same
		// plane.
		return Mathf.Abs(transform.position.y - Globals.bulbBoy.GetHeadHelper().transform.position.y) < 8.0f;
	}

	//----------------------------------------------
	
	public void KillByShard()
	{
		// Public entry for the shard kill; the sequence runs as a coroutine with cursor
		// management.
		Globals.StartCoroutineWithCursorManagement(this, KillByShardSequenceCoroutine());
	}
	
	IEnumerator KillByShardSequenceCoroutine()
	{
		// Agony is set before anything else, so the polling loops and finger tracking stop in the
		// same frame.
		ChangeState(State.Agony);
		
		// Sequence starts immediately - with animation for hand
		animations.StartAnimation("hurt", false, 0, true);
	
		scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 0.3f);
	
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
	
		animations.StartAnimation("hurt_loop", true, 0, true);
	
		// From here on the hand is never shown again from Hidden or on restore, and Hiding_Enter
		// does nothing.
		killedByShard = true;
	
		item_1_02_HeadlessKnight headlessKnight = scene.items["HeadlessKnight"].GetComponent<item_1_02_HeadlessKnight>();
	
		float progress = 0.0f;
		Vector3 startPos = transform.position;
		Vector3 offset = Vector3.zero;
	
		bool laugh = false;
	
		// Globals.IncrementProgress advances progress towards 1 with the 6.0f argument, while
		// offset.x eases from 0 to -7, sliding the hand 7 units left. The knight's laugh starts
		// once, on the first frame past half way.
		do
		{
		    Globals.IncrementProgress(ref progress, 6.0f, -1.0f);
		
		    offset.x = iTween.easeInOutSine(0.0f, -7.0f, progress);
		    transform.position = startPos + offset;
		
		    if(!laugh && progress > 0.5f)
		    {
		        laugh = true;

		        headlessKnight.animations.StartAnimation("bulbboy_laugh", false, 0, true);
		    }
		
		    yield return null;
		} 
		while(progress < 1.0f);

		Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint08_kill_hand");
	
		// Waits for whatever remains of the knight's laugh animation before the hand disappears.
		yield return new WaitForSeconds(headlessKnight.animations.DurationToAnimationEnd(0));
	
		HideAndDisable();

		// After hiding, the hand's capsule collider is switched off as well.
		CapsuleCollider handCollider = gameObject.transform.FindChild("Collider").GetComponent<CapsuleCollider>(); 
		if(handCollider != null)
		{
			handCollider.enabled = false;
		}
	}
	
	//----------------------------------------------

	public void Hitted()
	{
		// Plays the hit animation and then resumes the loop that fits the current state; in any
		// state other than Idle or Aware the hit animation is simply left to end.
		Globals.StartCoroutineWithCursorManagement(this, HittedSequenceCoroutine());
	}
	
	IEnumerator HittedSequenceCoroutine()
	{
		animations.StartAnimation("hit", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		if((State)GetState() == State.Idle)
			animations.StartAnimation("idle", true, 0, true);
		else if((State)GetState() == State.Aware)
			animations.StartAnimation("aware_loop", true, 0, true);
	}

	//----------------------------------------------

	IEnumerator Hidden_Enter()
	{
		// The hand is disabled and its mesh hidden for as long as it waits here.
		Disable();
		meshes["spine_1_02_clammy_hand"].SetActive(false);

		GameObject showHelper = null;
		// ShowHelper is optional; without it only the range test decides when to show.
		if(helpers.ContainsKey("ShowHelper"))
			showHelper = helpers["ShowHelper"];

		do
		{
			// Semafor - show hand here
			if(active && nearestHand && !killedByShard &&IsBulbboyHeadInRangeToAware() && (State)GetState() == State.Hidden)
			{
				// A second gate on the bulb boy's body x, as opposed to the head x used by the
				// range test.
				if(showHelper == null || Globals.bulbBoy.transform.position.x < showHelper.transform.position.x)
				{
					ChangeState(State.Showing);
					
					yield break;
				}
			} 
			
			yield return null;
		} 
		while((State)GetState() != State.Agony);
	}
	
	//----------------------------------------------

	IEnumerator Throw_Enter()
	{
		// The cursor stays hidden until ReleaseBulbBoyCoroutine has landed the bulb boy and
		// switched this hand back to Idle.
		CursorManager.showCursor = false;
		throwInProgress = true;
		
		// Orientation and swing of bulbboy
		Show();		// added becouse we don't want show clammy hand (and bulbboy) in previous key frame from showing animation state
		
		Globals.bulbBoy.StopMove();
		Globals.bulbBoy.animations.StartAnimation("fear", false, 0, true);
		yield return new WaitForSeconds(0.3f);
		// Stopped again after the 0.3 s fear delay, so movement started during the wait is
		// cancelled too.
		Globals.bulbBoy.StopMove();

		// The reach direction follows which side of the hand the bulb boy is standing on.
		if(Globals.bulbBoy.transform.position.x > transform.position.x)
		{
			animations.StartAnimation("reach", false, 0, true);
		}
		else
		{
			animations.StartAnimation("reach_back", false, 0, true);
		}

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
	}	
	
	//----------------------------------------------
	
	public Vector2 RightDoorPosition
	{
		// Returns the xy of the global RightDoorHelper, or (0, 0) when the scene has no such
		// helper.
		get
		{
			if(scene.globalHelpers.ContainsKey("RightDoorHelper"))
			{
				Vector2 startPoint = Globals.bulbBoy.transform.position;
				Vector2 endPoint = scene.globalHelpers["RightDoorHelper"].transform.position;
			
				return new Vector2(endPoint.x, endPoint.y);
			}
			return Vector2.zero;
		}
	}
	
	/// <summary>
	/// Distance in the xy plane measured from the hand, not from the bulb boy.
	/// </summary>
	float getDistanceTo(Vector2 target)
	{
		Vector2 startPoint = new Vector2(transform.position.x, transform.position.y);
		return Vector2.Distance(startPoint, target);
	}	
	
	/// <summary>
	/// Called once per frame and returns true on arrival, resetting flyProgress to 0 so the next
	/// flight starts fresh. The path is a straight lerp plus a sine bump of height 1, so at
	/// progress 0.5 y sits 1 unit above the midpoint. The shadow follows x at z -5.
	/// </summary>
	bool FlyTo(Vector3 target, float time, Transform movingTransform)
	{
		if(flyProgress == 0)
		{
		    startPosition = movingTransform.position;
		    position = movingTransform.position;
		}

		Globals.IncrementProgress(ref flyProgress, time, -1.0f);

		position.x = startPosition.x + (target.x - startPosition.x) * flyProgress;
		position.y = startPosition.y + (target.y - startPosition.y) * flyProgress + 1.0f * Mathf.Sin(flyProgress * Mathf.PI);
		
		movingTransform.position = position;
		if(bulbBoyShadow != null)
		{
		    bulbBoyShadow.SetNewPosition(new Vector3(position.x, bulbBoyStartShadowY + ((RightDoorPosition.y - bulbBoyStartShadowY) * flyProgress), -5.0f));
		}

		// Scalin also
		if(flyProgress <= 0.5f) 	// in first part to maximum point
		{
        	float scaleSpan = maximumPointFlyScale - startFlyScale;
			scaleSpan *= (flyProgress * 2);
        	SetBulbBoyScale(startFlyScale + scaleSpan);
		}
		else if(flyProgress > 0.5f)
		{
			float scaleSpan = endFlyScale - maximumPointFlyScale;
			scaleSpan *= ((flyProgress - 0.5f) * 2);
			SetBulbBoyScale(maximumPointFlyScale + scaleSpan);
		}

		if(flyProgress >= 1.0f)
		{
		    flyProgress = 0;

			if(bulbBoyShadow != null)
				bulbBoyShadow.Hide();

			return true;
		}
		return false;
	}

	public void SetBulbBoyScale(float scale)
	{
		// The x scale is negated, so the bulb boy is mirrored horizontally at every scale set
		// here.
		Globals.bulbBoy.transform.localScale = new Vector3(-scale, scale, 1);
	}
	
	/// <summary>
	/// Started by the release_bulbboy animation event. It moves the bulb boy to the throw helper,
	/// flies him to the right door, plays the hit and stand-up, and then restores light, scale,
	/// depth handling, cursor and throwInProgress before returning this hand to Idle.
	/// </summary>
	IEnumerator ReleaseBulbBoyCoroutine()
	{
		MoveWalkComponent walkComponent = (MoveWalkComponent)(Globals.bulbBoy.moveSystem);

		bulbBoyStartShadowY = Globals.bulbBoy.transform.position.y;
		bulbBoyShadow.Show();
		
		Globals.bulbBoy.lightManager.lightSprite.Material = scene.GetComponent<scene_1_02_Main_A>().materialThrowing;
		if(Globals.bulbBoy.fakeLightManager)
			Globals.bulbBoy.fakeLightManager.StartFadeIn(0.2f, iTween.EaseType.linear, 0.0f);

		// Clears the head helper override that CatchBulbBoyCoroutine pointed at the throw helper.
		Globals.bulbBoy.UpdateHeadHelper(null);
		
		startFlyScale = Globals.bulbBoy.transform.localScale.y;			// grabed for future calculations
		SetBulbBoyScale(startFlyScale); 		// if we do it in flying state, we flick with big bulbboy, becouse from the beginning he was big, so...
		// Stops the walk component from rescaling the bulb boy while FlyTo controls the scale; it
		// is turned back on after landing.
		walkComponent.updatingScale = false;
	
		Transform bulbBoyThrowHelper = helpers["BulbBoyThrowHelper"].transform;

		Globals.bulbBoy.transform.position = bulbBoyThrowHelper.position;
		walkComponent.FlipX(-1);
		
		Globals.bulbBoy.transform.rotation = Quaternion.identity;
		
		Globals.bulbBoy.animations.SetStartPose();
		
		Globals.bulbBoy.Show();
		Globals.bulbBoy.animations.StartAnimation("fly", true, 0, true);

		// Trice movement
		flyProgress = 0.0f;
		// The flight time is 0.05 per unit of distance from the hand to the door, so a door 40
		// units away gives 2.0.
		float bulbBoyFlydistance = getDistanceTo(RightDoorPosition);
		float time = bulbBoyFlydistance * 0.05f;
		
		// itemZ stays off for the flight and the fly_hit animation, and is turned back on after
		// that.
		Globals.bulbBoy.GetComponent<itemZ>().enabled = false;
		
		while(FlyTo(RightDoorPosition, time, Globals.bulbBoy.transform) == false)
		{
			yield return null;
		}

		// Light material goes throwing in flight, simply on landing and default after fly_hit.
		Globals.bulbBoy.lightManager.lightSprite.Material = scene.GetComponent<scene_1_02_Main_A>().materialSimply;
		
		//----------------------------------------
		
		walkComponent.updatingScale = true;
		Globals.bulbBoy.animations.SetStartPose();

		Globals.bulbBoy.animations.StartAnimation("fly_hit", false, 0, true);

		scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 0.6f);

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		Globals.bulbBoy.GetComponent<itemZ>().enabled = true;

		Globals.bulbBoy.lightManager.lightSprite.Material = scene.GetComponent<scene_1_02_Main_A>().materialDefault;
		if(Globals.bulbBoy.fakeLightManager)
			Globals.bulbBoy.fakeLightManager.StartFadeOut(0.2f, iTween.EaseType.linear, 0.0f);

		Globals.bulbBoy.animations.SetStartPose();

		Globals.bulbBoy.animations.StartAnimation("fly_stand", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		Globals.bulbBoy.moveSystem.ResetMovingMode();		// to not play walking animation
		Globals.bulbBoy.animations.SetStartPose();

		// The cursor, throwInProgress and the Idle switch all wait until the end of the frame.
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		throwInProgress = false;
		ChangeState(State.Idle);
	}

	/// <summary>
	/// Started by the catch_bulbboy animation event. It hides the bulb boy, points his head helper
	/// at this hand's throw helper, holds him for 2 s and plays the throw. After that it switches
	/// the hand registered as ClammyHand2 to Idle, not this one.
	/// </summary>
	IEnumerator CatchBulbBoyCoroutine()
	{
		Globals.bulbBoy.lightManager.lightSprite.Material = scene.GetComponent<scene_1_02_Main_A>().materialSimply;

		Globals.bulbBoy.UpdateHeadHelper(helpers["BulbBoyThrowHelper"]);
		Globals.bulbBoy.Hide();
		
		animations.StartAnimation("hold_bulbboy_loop", true, 0, true);

		yield return new WaitForSeconds(2.0f);
		
		animations.StartAnimation("throw_bulbboy", false, 0, true);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		scene.npcs["ClammyHand2"].GetComponent<npc_1_02_ClammyHand_A>().ChangeState(State.Idle);
	}
	
	//----------------------------------------------
	// Animation events
	public void ReleaseBulbBoy()
	{
		Globals.StartCoroutineWithCursorManagement(this, ReleaseBulbBoyCoroutine());
	}

	public void CatchBulbBoy()
	{
		Globals.StartCoroutineWithCursorManagement(this, CatchBulbBoyCoroutine());
	}

	/// <summary>
	/// The first show stops the bulb boy and shakes the camera, and the bulb boy plays his fear
	/// reaction only if he is not twisted. A lastShow hand makes him crawl away instead, and any
	/// other show just waits 0.5 s. All three paths then play comes and go to Idle.
	/// </summary>
	IEnumerator Showing_Enter()
	{
		Enable();
		lastShowNow = lastShow;

		meshes["spine_1_02_clammy_hand"].SetActive(true);

		// Playing an animation on hole, when hand is visible
		if(meshes.ContainsKey("spine_1_02_floor"))
		{
			meshes["spine_1_02_floor"].GetComponent<AnimationsFramework>().StartAnimation("comes", false, 0, true);
		
			meshes["spine_1_02_floor_front"].GetComponent<AnimationsFramework>().StartAnimation("comes", false, 0, true);
		}

		if(firstShow)
		{
			if(CursorManager.showCursor == true)
			{
				CursorManager.showCursor = false;
			}
			
			// Waits one frame before stopping the bulb boy and starting the shake.
			yield return null;
					
			Globals.bulbBoy.StopMove();
			scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 0.5f);
			
			if(!transform.parent.parent.FindChild("Items").GetComponent<mono_1_02_ChandelierManager>().IsBulbBoyTwisted())
				Globals.StartCoroutineWithCursorManagement(this, BulbboyFearSequenceCoroutine());
			firstShow = false;
		}
		else if(lastShowNow == true)
		{
			Globals.bulbBoy.StopMove();
					
			if(CursorManager.showCursor == true)
			{
				CursorManager.showCursor = false;
			}
	
			Globals.StartCoroutineWithCursorManagement(this, BulbboyLastFearSequenceCoroutine());
			
			lastShowNow = false;
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}

		animations.StartAnimation("comes", false, 0, true);
	
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		ChangeState(State.Idle);

		yield return new WaitForEndOfFrame();
		// The cursor is shown at the end of this frame on every path, including the plain 0.5 s
		// one that never hid it.
		CursorManager.showCursor = true;
	}
	
	/// <summary>
	/// Plays the bulb boy's fear animation once after 0.1 s and returns him to his start pose.
	/// </summary>
	IEnumerator BulbboyFearSequenceCoroutine()
	{
		yield return new WaitForSeconds(0.1f);

		Globals.bulbBoy.animations.StartAnimation("fear", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

		Globals.bulbBoy.animations.SetStartPose();
	}
	
	/// <summary>
	/// Moves the bulb boy to CrawlAwayHelper over 1.4 s with the fear_crawl loop, then plays one
	/// fear animation.
	/// </summary>
	IEnumerator BulbboyLastFearSequenceCoroutine()
	{
		Globals.bulbBoy.StopMove();
		yield return new WaitForSeconds(0.2f);
		
		float crawlTime = 1.4f;
		Globals.bulbBoy.animations.StartAnimation("fear_crawl", true, 0, true);
		Globals.bulbBoy.gameObject.GetComponent<MoveTo>().StartMove(scene.globalHelpers["CrawlAwayHelper"].transform.position, crawlTime, false, 1.0f, 1.0f);
		yield return new WaitForSeconds(crawlTime);
		
		Globals.bulbBoy.animations.SetStartPose();
		
		Globals.bulbBoy.animations.StartAnimation("fear", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

		Globals.bulbBoy.animations.SetStartPose();
	}
		
	//----------------------------------------------
	/// <summary>
	/// Updates the rotators.
	/// </summary>
	private void UpdateRotators()
	{
		if(orientation == Orientation.axisY)
			return;

		Vector3 rotationOne = Vector3.zero;
		Vector3 rotationTwo = Vector3.zero;
		Vector3 rotationThree = Vector3.zero;
		Vector3 beginFingersTarget = Vector3.zero;

		rotationOne = clammyRotators.rotator1.transform.position;
		rotationTwo = clammyRotators.rotator2.transform.position;		
		rotationThree = clammyRotators.rotator3.transform.position;
		beginFingersTarget = Globals.bulbBoy.GetHeadHelper().transform.position + Vector3.up * 1;

		float dif = Globals.bulbBoy.GetHeadHelper().transform.position.x - transform.position.x;
		float m = 0.25f;																// the bigger value the smaller hand rotation is 

		x = dif / (rangeAttack);

		if(IsBulbboyHeadInRangeToAttack() == true)
		{
			v = m * (1 - Mathf.Cos(x * Mathf.PI * 0.5f));		// sensible exponential curve adjusted to pure intuition values

			if(x < 0)
				v *= -1; 	// bugfixation
		}
		else 			// to make evil fingers move when moving away from player as well
		{
			if(x < 0)  
			{					
				c = -m * (1 - Mathf.Cos(-Mathf.PI * 0.5f));
				v = c + (x + 1) * 0.5f; 	// sensible linear curve adjusted to pure intuition value

				if(v < -0.3f)
					v = -0.3f;
			}
			else
			{
				c = m * (1 - Mathf.Cos(Mathf.PI * 0.5f));
				v = c + (x - 1) * 0.5f; 	// sensible linear curve adjusted to pure intuition value
				
				if(v > 0.3f)
					v = 0.3f;
			}
		}

		// Each later rotator bends more: v 0.3 gives targets of -27, -40.5 and -54 degrees.
		clammyRotatorTargets[0].z = -90 * v * 1;
		clammyRotatorTargets[1].z = -90 * v * 1.5f;
		clammyRotatorTargets[2].z = -90 * v * 2;
		
		// At 60 fps this lerps about 0.025 of the remaining angle each frame; LerpAngle takes the
		// short way across the 0/360 wrap.
		float interception = Time.deltaTime * angleSpeed;

		rotationOne.z = Mathf.LerpAngle(clammyRotators.rotator1.transform.localRotation.eulerAngles.z, clammyRotatorTargets[0].z, interception);
		rotationTwo.z = Mathf.LerpAngle(clammyRotators.rotator2.transform.localRotation.eulerAngles.z, clammyRotatorTargets[1].z, interception);		                                                                
		rotationThree.z = Mathf.LerpAngle(clammyRotators.rotator3.transform.localRotation.eulerAngles.z, clammyRotatorTargets[2].z, interception);	
		
		clammyRotators.rotator1.transform.localRotation = Quaternion.Euler(rotationOne);
		clammyRotators.rotator2.transform.localRotation = Quaternion.Euler(rotationTwo);		
		clammyRotators.rotator3.transform.localRotation = Quaternion.Euler(rotationThree);
	}
	
	//----------------------------------------------

	IEnumerator ResetRotatorsSequenceCoroutine()
	{
		// Euler z comes back as 0..360; values above 180 are shifted down, for example 350 becomes
		// -10, so the ease to 0 takes the short way.
		float progress = 0.0f;

		resetRotatorsInProgress = true;

		float r1z = clammyRotators.rotator1.transform.localRotation.eulerAngles.z;
		if(r1z > 180) r1z -= 360;
		float r2z = clammyRotators.rotator2.transform.localRotation.eulerAngles.z;
		if(r2z > 180) r2z -= 360;
		float r3z = clammyRotators.rotator3.transform.localRotation.eulerAngles.z;
		if(r3z > 180) r3z -= 360;
			
		do
		{
			// The 0.4f argument to Globals.IncrementProgress sets the pace; all three rotators
			// ease from their start angles to 0 together.
			Globals.IncrementProgress(ref progress, 0.4f, -1.0f);
			
			clammyRotatorTargets[0].z = iTween.easeInOutSine(r1z, 0.0f, progress);
			clammyRotatorTargets[1].z = iTween.easeInOutSine(r2z, 0.0f, progress);			
			clammyRotatorTargets[2].z = iTween.easeInOutSine(r3z, 0.0f, progress);

			clammyRotators.rotator1.transform.localRotation = Quaternion.Euler(clammyRotatorTargets[0]);
			clammyRotators.rotator2.transform.localRotation = Quaternion.Euler(clammyRotatorTargets[1]);		
			clammyRotators.rotator3.transform.localRotation = Quaternion.Euler(clammyRotatorTargets[2]);
			
			yield return null;
		}
		while(progress < 1.0f);

		resetRotatorsInProgress = false;
	}
	
	//----------------------------------------------
	
	void OnClick()
	{
	
	}
	
	//----------------------------------------------

	public override GameObject GetStandHelper()
	{
		if(canBeAttackedByHeadlessKnight)
		{
			item_1_02_HeadlessKnight headlessKnight = scene.items["HeadlessKnight"].GetComponent<item_1_02_HeadlessKnight>();

			if(headlessKnight.bulbBoyTwisted == true)
			{
				Globals.StartCoroutineWithCursorManagement(this, headlessKnight.AttackSequenceCoroutine());
			}
			else
			{
				Globals.bulbBoy.moveSystem.direction = -1;
				CursorManager.SetPinnedItem(null);
				
				Globals.StartCoroutineWithCursorManagement(this, BulbboyFearSequenceCoroutine());
			}
		}
		else if(CursorManager.pinnedItem != null)
		{
			CursorManager.SetPinnedItem(null);
			
			if(chandelierManager.twistedIn == null)
			{
	            Globals.bulbBoy.BetterNot(this);
			}
		}
		else if(chandelierManager.twistedIn != null && chandelierManager.twistedIn.GetComponent<item_1_02_Chandelier_A>() != null)
		{
			GameObject standHelper = helpers["StandHelper"];
			standHelper.transform.position = InputManager.mousePosition3D;
			return standHelper;
		}

		return null;
	}
	
	//----------------------------------------------

	void OnLogic()
	{
		// State dependent:
		if((State)GetState() != State.Hiding && (State)GetState() != State.Hidden && (State)GetState() != State.Showing && (State)GetState() != State.Agony && !resetRotatorsInProgress)
		{
			// Fingers track only in NotActive, Idle, Aware, Throw, Kill and Escape, and never
			// while a reset is running.
			UpdateRotators();
		}
	}

	//----------------------------------------------
	
	IEnumerator Idle_Enter()
	{
		animations.StartAnimation("idle", true, 0, true);

		do
		{
			if((State)GetState() == State.Agony)
			{
				yield break;
			}

			bool hideMe = false;

			// For Kill hands both tests below are the same range check in the same frame, so Idle
			// leaves on its first frame for either Hiding or Aware.
			if(attackType == AttackType.Kill)
			{
					hideMe = !IsBulbboyHeadInRangeToAware();
			}
			else
			{
				hideMe = !nearestHand;
			}

			if((State)GetState() != State.Agony)
			{
				if(hideMe)
				{	
					ChangeState(State.Hiding);
					yield break;			
				}
				else if(bulbBoyDeathInProgress || IsBulbboyHeadInRangeToAware())
				{
					ChangeState(State.Aware);
					yield break;		
				}
			}

			yield return null;			
		} 
		while((State)GetState() == State.Idle);
	}
	
	//----------------------------------------------

	IEnumerator Hiding_Enter()
	{
		// After a shard kill the hand stays in Agony and never plays hides.
		if(killedByShard)
			yield break;
	
		// The finger reset runs alongside the 0.5 s delay and the hides animation.
		StartCoroutine(ResetRotatorsSequenceCoroutine());

		yield return new WaitForSeconds(0.5f);
		animations.StartAnimation("hides", false, 0, true);
	
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));	

		ChangeState(State.Hidden);
	}
		
	//----------------------------------------------
	
	IEnumerator Aware_Enter()
	{
		// HideHelper is looked up but not used in this loop.
		GameObject hideHelper = null;
		
		if(helpers.ContainsKey("HideHelper"))
			hideHelper = helpers["HideHelper"];

		animations.StartAnimation("aware_loop", true, 0, true);

		do
		{
		    if((State)GetState() != State.Agony)
		    {
		        if(!IsBulbboyHeadInRangeToAware() || !nearestHand)
		        {
		            ChangeState(State.Idle);
		            yield break;
		        }
		        else
		        {
        			// An attack starts only when no throw or death is under way, the head is in
        			// attack range and the hand is within 8 units vertically.
        			if(!throwInProgress && !bulbBoyDeathInProgress && IsBulbboyHeadInRangeToAttack() && IsOnThesamePlaneY())
		            {
		                switch (attackType)
		                {
		                    case AttackType.Kill:
								ChangeState(State.Kill);
		                        break;
		                    case AttackType.Throw:
		                        ChangeState(State.Throw);
		                        break;
		                    case AttackType.TryKillButEscape:
		                        ChangeState(State.Escape);
		                        break;
		                    default:
		                        break;
		                }
		                yield break;
		            }
		        }
		    }
    		yield return null;
		}
		while((State)GetState() == State.Aware);
	}

	//----------------------------------------------
	
	IEnumerator Kill_Enter()
	{
		// Set before any wait, so other hands stop attacking even while this one waits for a
		// chandelier jump to end.
		bulbBoyDeathInProgress = true;
	
		mono_1_02_ChandelierManager chandelierManager = transform.parent.parent.FindChild("Items").GetComponent<mono_1_02_ChandelierManager>();
		if(chandelierManager.IsBulbBoyTwisted())
		{
			do
			{
				yield return null;
			}
			while(item_1_02_Chandelier_A.jumpInProgress);
		}
	
		CursorManager.showCursor = false;
		Globals.bulbBoy.StopMove();
		
		StartCoroutine(ResetRotatorsSequenceCoroutine());
		
   		animations.StartAnimation("kill_start", false, 0, true);
		
   		// kill_start plays once and then kill_loop repeats until the state changes.
   		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
   		animations.StartAnimation("kill_loop", true, 0, true);
	}
	
	//----------------------------------------------
	// Animation events
	
	IEnumerator SwingSequenceCoroutine()
	{
		animations.StartAnimation("swing", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		animations.StartAnimation("idle", true, 0, true);
	}

	// Sounds, changes and animation
	bool waitForHitEvent = false;

	private void HitEvent()
	{
		waitForHitEvent = true;
	}
	
	IEnumerator Escape_Enter()
	{
		// If not visible, do nothing - usefull when sneaking by scenes
		if(!IsItemVisible())
		{
			// When the hand is not visible, Escape returns without changing state.
			yield break;
		}

		item_1_02_Chandelier_A chandelier6 = scene.items["Chandelier6"].GetComponent<item_1_02_Chandelier_A>(); // 6 is register key of chondelier that is last
		
		// Without the bulb boy twisted in Chandelier6 there is nothing to knock out, so the hand
		// goes back to Aware.
		if(chandelier6.bulbBoyTwisted == false)
		{
			ChangeState(State.Aware);
			yield break;
		}

		CursorManager.showCursor = false;
				
		StartCoroutine(SwingSequenceCoroutine());
		
		do
		{
			yield return null;
		}
		while(!waitForHitEvent);
		waitForHitEvent = false;

		chandelier6.animations.StartAnimation("hide_head", false, 0, true);
		chandelier6.animations.StartAnimation("idle", true, 0, true);
		
		ground.ChangeState(item_1_02_Ground.State.Transparent);

		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("chandelier_catch", false, 0, true);
		Globals.bulbBoy.lightManager.enabled2DVLS = false;
		Globals.bulbBoy.UpdateHeadHelper(null);
		
		Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
		
		// Moves the bulb boy's mesh back to the Default layer, undoing the layer 30 that NoHeadRun
		// sets.
		Globals.bulbBoy.animations.meshRenderer.gameObject.layer = LayerMask.NameToLayer("Default"); // 0
	
		if(Globals.bulbBoy.fakeLightManager)
			Globals.bulbBoy.fakeLightManager.StartFadeOut(0.2f, iTween.EaseType.linear, 0.0f);
		
        chandelier6.bulbBoyTwisted = false;

		// 2DVLS lighting is off for exactly one frame around the catch start.
		yield return null;
		Globals.bulbBoy.lightManager.enabled2DVLS = true;

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

		// Waits for the fear sequence to finish before walking mode and the standard body come
		// back.
		yield return Globals.StartCoroutineWithCursorManagement(this, BulbboyFearSequenceCoroutine());
        Globals.bulbBoy.moveSystem.ChangeMovingMode("walk");
        Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy(true);
        chandelier6.Enable();

        ChangeState(State.Idle);
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}
	
	/// <summary>
	/// Runs on the remove_head animation event: it hides the chandelier head, moves the head helper
	/// to this hand and starts the headless run.
	/// </summary>
	private void NoHeadRun()
	{	
		if(attackType == AttackType.TryKillButEscape)
		{
			return;
		}
	
		transform.parent.parent.FindChild("Items").GetComponent<mono_1_02_ChandelierManager>().HideHeadFromChandelierBeforeKill();
		
		Globals.bulbBoy.UpdateHeadHelper(helpers["KillHeadHelper"]);

		// Into layer 30 for distortion sampling
		Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 30;

		Globals.bulbBoy.GetComponent<mono_1_02_NoHeadRun>().StartNoHeadRunning();
	}
	
	/// <summary>
	/// Runs on the kill animation event and starts the game over sequence, except for
	/// TryKillButEscape hands.
	/// </summary>
	private void KillEvent()
	{
		if(attackType == AttackType.TryKillButEscape)
		{
			return;
		}
	
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
	}

	/// <summary>
	/// Runs on the spawn_metacarpus animation event and puts the Metacarpus item into its Spawned
	/// state.
	/// </summary>
	private void SpawnMetacarpusEvent()
	{
		scene.items["Metacarpus"].GetComponent<item_1_02_Metacarpus>().ChangeState(item_1_02_Metacarpus.State.Spawned);
	}
	
	//----------------------------------------------
    // Main logic initialization calls
    
    
	public override void AwakeItem()
	{
		Initialize<State>();
		clammyRotators = GetComponent<mono_1_02_ClammyRotators>();
		chandelierManager = transform.parent.parent.FindChild("Items").GetComponent<mono_1_02_ChandelierManager>();

		bulbBoyDeathInProgress = false;
	}
	
	/// <summary>
	/// Scene items are resolved here, not in AwakeItem. The six animation events are bound to this
	/// hand's own animations, and the last step enters Hidden to start polling.
	/// </summary>
	public override void RegisterItem()
	{
		ground = scene.items["Ground"].GetComponent<item_1_02_Ground>();

		if(!canBeAttackedByHeadlessKnight)
		{
			ResetHightlight();
		}

		bulbBoyShadow = scene.items["BulbBoyShadow"].GetComponent<item_1_02_BulbBoyShadow_A>();

		animations.AddEventCallback("release_bulbboy", ReleaseBulbBoy);
		animations.AddEventCallback("catch_bulbboy", CatchBulbBoy);
		animations.AddEventCallback("spawn_metacarpus", SpawnMetacarpusEvent);

		animations.AddEventCallback("remove_head", NoHeadRun);
        animations.AddEventCallback("kill", KillEvent);
        animations.AddEventCallback("hit_bulbboy", HitEvent);

		onLogic += OnLogic;
		onClick += OnClick;

		ChangeState(State.Hidden);		
	}

	//----------------------------------------------	

    IEnumerator RestoreCoroutine()
    {
        if(active && nearestHand && !killedByShard)
	    {		
			ChangeState(State.Showing);
			yield break;
	    }
        yield return null;
    }

	/// <summary>
	/// Restore is run as a coroutine so ChangeState happens inside the coroutine, not in the
	/// deserialization call itself.
	/// </summary>
	void OnDeserialized()
	{
	    StartCoroutine(RestoreCoroutine());
	}
}
