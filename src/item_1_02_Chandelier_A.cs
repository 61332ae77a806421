/*
 * Lets the player twist the bulb body's head into a swinging chandelier, hop the head between
 * chandeliers and drop back to the floor. Clicking an idle chandelier runs a sequence that ends in
 * the TwistIn state, which marks this instance as holding the head, makes the ground Active and
 * disables the item. While twisted, OnLogic reads the analog stick each logic tick and starts
 * either a one-step jump to a neighbouring chandelier or the get-down sequence. The static
 * jumpInProgress flag is shared by all chandeliers and the manager, and it blocks stick input and
 * the manager's move handling while a jump runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_Chandelier_A : AItem
{
	/// <summary>
	/// Shared by every chandelier instance. It is set for the whole of
	/// ChangeChandelierSequenceCoroutine and cleared at its end and in AwakeItem.
	/// </summary>
	static public bool jumpInProgress = false;

	public enum Side
	{
		Left = 0,
		Right,	
	}
	/// <summary>
	/// Chooses the animation set (the ...1 names for Left, the ...2 names for Right) and whether
	/// LeftHelper or RightHelper is the head's point.
	/// </summary>
	public Side side;
	public enum State
	{
		Idle = 0,
		TwistIn,
		IdleShake
	}
	/// <summary>
	/// True on the chandelier that holds the head. The manager scans this flag to rebuild
	/// twistedIn, and a jump moves it from this instance to the target.
	/// </summary>
	public bool bulbBoyTwisted;
	public item_1_02_Ground ground;
	
	private mono_1_02_ChandelierManager chandelierManager = null;
	/// <summary>
	/// Set by ChangeChandelierSequenceCoroutine to the chandelier being jumped to. The manager
	/// reads it in HideHeadFromChandelierBeforeKill.
	/// </summary>
	public item_1_02_Chandelier_A chandelierNext;

	/// <summary>
	/// Makes only the first Idle_Enter randomise the swing speed.
	/// </summary>
	bool firstIdle = true;
	/// <summary>
	/// Re-entry guard for GetDownAnalog.
	/// </summary>
	bool getDownInProgress = false;
	/// <summary>
	/// Edge latch for the stick. A jump or get-down fires once per push, and the latch clears only
	/// when the stick returns near centre.
	/// </summary>
	bool twistedMove = false;
	/// <summary>
	/// Does nothing while the manager reports that the chandelier or the knight holds the head.
	/// </summary>
	public void OnTarget()
	{
		if (chandelierManager.twistedIn == null)
		{	
			Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
		}
	}
	
	/// <summary>
	/// The waits chain the animations. First the body's use animation plays, then both the
	/// chandelier's arrival animation and the body's must end before the state changes.
	/// </summary>
	IEnumerator TargetSequenceCoroutine()
	{
		CursorManager.showCursor = false;
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.animations.StartAnimation("chandelier_use", false, 0, true);
		
		if (Globals.bulbBoy.fakeLightManager)
		{
			Globals.bulbBoy.fakeLightManager.StartFadeIn(1.2f, iTween.EaseType.linear);
		}
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		
		animations.SetStartPose();
		
		if (side == Side.Left)
		{
			animations.StartAnimation("bulbboy_comes1", false, 0, true);
			Globals.bulbBoy.dreamHints.SetBodyToGameObject(gameObject, animations, "bulbboy_dream_start1", "bulbboy_dream_loop1", "bulbboy_dream_reverse1", "bulbboy_idle1", true, 1, 0);
		}
		else
		{
			animations.StartAnimation("bulbboy_comes2", false, 0, true);
			Globals.bulbBoy.dreamHints.SetBodyToGameObject(gameObject, animations, "bulbboy_dream_start2", "bulbboy_dream_loop2", "bulbboy_dream_reverse2", "bulbboy_idle2", true, 1, 0);
		}
		Globals.bulbBoy.UpdateHeadHelper(helpers["ChandelierHeadHelper"]);

		// The body's renderer stays on layer 30 while twisted. Both get-down paths set it back to
		// 0.
		Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 30;

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		
		// TwistIn's handler sets bulbBoyTwisted and activates the ground. Once analog updates are
		// off, OnLogic starts acting on the stick, and the body's speed is raised to 2.1 times
		// default for the walks under later jumps.
		ChangeState(State.TwistIn);
		Globals.bulbBoy.moveSystem.updateAnalogEnabled = false;
		Globals.bulbBoy.moveSystem.SetSpeed(Globals.bulbBoy.moveSystem.defaultSpeed*2.1f);

		var clammyHand3 = scene.npcs["ClammyHand3"].GetComponent<npc_1_02_ClammyHand_A>();

		// At Chandelier6, while ClammyHand3 is not Hidden, analog walking and normal speed come
		// back, and this turns off OnLogic's stick handling.
		if ((gameObject.name == "Chandelier6") && ((npc_1_02_ClammyHand_A.State)clammyHand3.GetState() != npc_1_02_ClammyHand_A.State.Hidden))
		{
			Globals.bulbBoy.moveSystem.updateAnalogEnabled = true;
			Globals.bulbBoy.moveSystem.SetSpeed(Globals.bulbBoy.moveSystem.defaultSpeed);
			yield return new WaitForSeconds(4);
		}

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}

	IEnumerator IdleShake_Enter()
	{
		animations.StartAnimation("shake", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		
		ChangeState(State.Idle);
	}

	/// <summary>
	/// The item stays disabled while it holds the head. The jump and get-down sequences call Enable
	/// again.
	/// </summary>
	void TwistIn_Enter()
	{
		bulbBoyTwisted = true;
		ground.ChangeState(item_1_02_Ground.State.Active);
		
		if (side == Side.Left)
		{
			animations.StartAnimation("bulbboy_idle1", true, 0, true);
		}
		else
		{
			animations.StartAnimation("bulbboy_idle2", true, 0, true);
		}
		Disable();
		
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_02_hint01_on_chandelier");

		ChangeState(State.Idle);
	}

	IEnumerator Idle_Enter()
	{
		animations.StartAnimation("idle", true, 0, true);
		
		if (firstIdle)
		{
			// On the first idle only, the swing runs at 5x speed for a random 0–0.1 s and then
			// settles at a random 0.45–0.55 rate. This gives each chandelier a different phase and
			// speed.
			animations.SetTimeScale(5);
			yield return new WaitForSeconds(Random.Range(0f, 0.1f));
			animations.SetTimeScale(Random.Range(0.45f, 0.55f));
			firstIdle = false;
		}
		
		GameObject collider = transform.FindChild("Collider").gameObject;
		collider.GetComponent<SphereCollider>().enabled = true;
	}
	IEnumerator HeadlessTakeHeadSequenceCoroutine()
	{
		Globals.bulbBoy.moveSystem.direction = -1;
		Globals.bulbBoy.animations.StartAnimation("head_take", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.moveSystem.ResetMovingMode(true);
		Globals.bulbBoy.animations.SetStartPose();
	}
	/// <summary>
	/// Overwrites the x of the StandHelper object in place with this side's helper x, keeping its y
	/// and z, and returns that same object.
	/// </summary>
	public override GameObject GetStandHelper()
	{
		GameObject helper = helpers["StandHelper"];
		Vector3 pos = helper.transform.position;
		if (side == Side.Left)
		{
			pos.x = helpers["LeftHelper"].transform.position.x;
		}
		else
		{
			pos.x = helpers["RightHelper"].transform.position.x;
		}
		helper.transform.position = pos;
		
		return helper;
	}
	public GameObject GetActiveHolderPosition()
	{
		if (side == Side.Left)
		{
			return helpers["LeftHelper"];
		}
		else
		{
			return helpers["RightHelper"];
		}
	}

	/// <summary>
	/// Moves the head from this chandelier to "Chandelier" + cNext. Callers pass cNext as c ± 1.
	/// The body walks below in no-head mode while the head follows a chain of hop points, then the
	/// body is walked under the new head before control returns.
	/// </summary>
	public IEnumerator ChangeChandelierSequenceCoroutine(int c, int cNext)
	{
		jumpInProgress = true;
		CursorManager.showCursor = false;
		// The sequence does not start until any dream hint has stopped showing.
		if (Globals.bulbBoy.dreamHints != null)
		{
			do
			{
				yield return null;
			} while(Globals.bulbBoy.dreamHints.show);
		}
		bulbBoyTwisted = false;

		chandelierNext = scene.items["Chandelier" + cNext].GetComponent<item_1_02_Chandelier_A>();
		chandelierNext.bulbBoyTwisted = true;

		Vector3 target = Globals.bulbBoy.transform.position;
		target.x = chandelierNext.helpers["ChandelierHeadHelper"].transform.position.x;
		Globals.bulbBoy.moveSystem.ChangeMovingMode("no_head_walk", "no_head_idle", -1);
		Globals.bulbBoy.moveSystem.StartMove(target);
		Globals.bulbBoy.moveSystem.targetItem = null;

		// Parallel lists: entry i is a hop's landing point, the chandelier that owns that point,
		// and the side the head lands on.
		List<Vector3> points = new List<Vector3>();
		List<item_1_02_Chandelier_A> chandeliers = new List<item_1_02_Chandelier_A>();
		List<Side> sides = new List<Side>();

		points.Add(helpers["ChandelierHeadHelper"].transform.position);
		chandeliers.Add(this);
		sides.Add(side);

		// Moving to a lower index, a head on the Left first hops to this chandelier's RightHelper.
		// It then lands on the next chandelier's LeftHelper and crosses to that chandelier's
		// RightHelper if its side is Right. Example: from a Left head to a Right-side cNext, the
		// list is head, own Right, next Left, next Right, which makes three hops.
		if (cNext < c)
		{
			if (side == Side.Left)
			{
				points.Add(helpers["RightHelper"].transform.position);
				chandeliers.Add(this);
				sides.Add(Side.Right);
			}
			
			points.Add(chandelierNext.helpers["LeftHelper"].transform.position);
			chandeliers.Add(chandelierNext);
			sides.Add(Side.Left);
			
			if (chandelierNext.side == Side.Right)
			{
				points.Add(chandelierNext.helpers["RightHelper"].transform.position);	
				chandeliers.Add(chandelierNext);
				sides.Add(Side.Right);
			}
		}
		
		// Mirror of the case above for a higher index, using the opposite helpers.
		if (cNext > c)
		{
			if (side == Side.Right)
			{
				points.Add(helpers["LeftHelper"].transform.position);
				chandeliers.Add(this);
				sides.Add(Side.Left);
			}
			
			points.Add(chandelierNext.helpers["RightHelper"].transform.position);
			chandeliers.Add(chandelierNext);
			sides.Add(Side.Right);
			
			if (chandelierNext.side == Side.Left)
			{
				points.Add(chandelierNext.helpers["LeftHelper"].transform.position);
				chandeliers.Add(chandelierNext);
				sides.Add(Side.Left);
			}
		}
		
		if (chandelierNext.side == Side.Right)
		{
			Globals.bulbBoy.dreamHints.SetBodyToGameObject(chandelierNext.gameObject, chandelierNext.animations, "bulbboy_dream_start2", "bulbboy_dream_loop2", "bulbboy_dream_reverse2", "bulbboy_idle2", true, 1, 0);
		}
		else
		{
			Globals.bulbBoy.dreamHints.SetBodyToGameObject(chandelierNext.gameObject, chandelierNext.animations, "bulbboy_dream_start1", "bulbboy_dream_loop1", "bulbboy_dream_reverse1", "bulbboy_idle1", true, 1, 0);
		}

		scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.meshRenderer.enabled = true;
		scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.transform.position = points[0];
		scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.SetStartPose();
		GameObject glowka = scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.gameObject;

		Globals.bulbBoy.UpdateHeadHelper(glowka);

		animations.StartAnimation("hide_head", false, 0, true);
		animations.StartAnimation("idle", true, 0, true);

		scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.StartAnimation("twist_out", false, 0, true);
		
		Vector3 offset = Vector3.zero;
		Vector3 offsetY = Vector3.zero;
		Vector3 pos = Vector3.zero;

		// For the length of twist_out, the head is snapped to this chandelier's head helper every
		// frame, so it follows the swing.
		float time = scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.DurationToAnimationEnd();

		do
		{
			time -= Time.deltaTime;
			points[0] = helpers["ChandelierHeadHelper"].transform.position;
			scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.transform.position = points[0];
			yield return null;
		} while (time > 0);


		for (int i = 1; i < points.Count; ++i)
		{
			scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.StartAnimation("jump", false, 0, true);

			float progress = 0;
			float d = Globals.Vector3DistanceXY(points[i - 1], points[i]);

			bool shakeChandelier = false;

			do
			{
				// Progress advances through Globals.IncrementProgress with 0.12*d for the first
				// half of a hop and 0.1*d after it, so the step grows with the hop distance d.
				float t = 0.12f * d;
				if (progress > 0.50f)
				{
					t = 0.1f * d;
				}

				Globals.IncrementProgress(ref progress, t);
		
				// Arc height is 0.4*d*sin(pi*progress). For d = 2, the head peaks 0.8 above the
				// straight line at progress 0.5 and is back on it at 1.
				offsetY.y =  0.4f * d * Mathf.Sin(Mathf.PI * progress);
				offset = (points[i] - points[i - 1]) * progress + offsetY;
				
				pos = points[i - 1] + offset;

				// Depth is -2.8 within the first and last 10% of a hop and -2.95 in between.
				if (progress < 0.1f || progress > 0.9f)
					pos.z = -2.8f;
				else
					pos.z = -2.95f;			

				scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.transform.position = pos;
		
				// Once per hop, after 74% progress, the landing chandelier plays the no-head jump
				// reaction for the landing side.
				if (!shakeChandelier && progress > 0.74f)
				{
					shakeChandelier = true;

					if (sides[i] == Side.Left)
					{
						chandeliers[i].animations.StartAnimation("nohead_jumps1", false, 0, true);
					}
					else
					{
						chandeliers[i].animations.StartAnimation("nohead_jumps2", false, 0, true);
					}
					chandeliers[i].StartCoroutine(IdleAfterJumpSequenceCoroutine());
				}

				yield return null;
			} while (progress < 1);
		}

		// After the last hop, the new chandelier shows the head on its own side and the separate
		// head object is hidden.
		chandelierNext.animations.SetStartPose();
		if (chandelierNext.side == Side.Left)
		{
			Globals.bulbBoy.UpdateHeadHelper(chandelierNext.helpers["LeftHelper"]);
			chandelierNext.animations.StartAnimation("bulbboy_idle1", false, 0, true);
			chandelierNext.animations.StartAnimation("bulbboy_comes1", false, 0, true);
		}
		else
		{
			Globals.bulbBoy.UpdateHeadHelper(chandelierNext.helpers["RightHelper"]);
			chandelierNext.animations.StartAnimation("bulbboy_idle2", false, 0, true);
			chandelierNext.animations.StartAnimation("bulbboy_comes2", false, 0, true);
		}
		scene.GetComponent<scene_1_02_Main_A>().bulbBoyHead.meshRenderer.enabled = false;
		yield return new WaitForSeconds(chandelierNext.animations.DurationToAnimationEnd());
		chandelierNext.animations.StartAnimation("idle", true, 0, true);
		
		// Keeps restarting the body's move until the body has stopped and is within 0.1 of the
		// head helper's x.
		target.x = points[points.Count - 1].x;
		float dBB = 0;
		do
		{
			if (!Globals.bulbBoy.moveSystem.moving)
			{
				Globals.bulbBoy.moveSystem.StartMove(target);
			}
			yield return null;
			dBB = Mathf.Abs(Globals.bulbBoy.transform.position.x - Globals.bulbBoy.GetHeadHelper().transform.position.x);
		} while(Globals.bulbBoy.moveSystem.moving || (dBB > 0.1f));

		// This chandelier becomes usable again and the new holder is disabled, and only after that
		// is jumpInProgress cleared.
		Enable();
		chandelierNext.Disable();
		jumpInProgress = false;

		if (chandelierNext.gameObject.name == "Chandelier6")
		{
			Globals.bulbBoy.moveSystem.updateAnalogEnabled = true;
			yield return new WaitForSeconds(3);
			Globals.bulbBoy.moveSystem.SetSpeed(Globals.bulbBoy.moveSystem.defaultSpeed);
		}
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}

	IEnumerator IdleAfterJumpSequenceCoroutine()
	{
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("idle", true, 0, true);
	}
	void HeadReamoveFromChandelierEvent()
	{
	}
	/// <summary>
	/// The static flag is reset here because it is not tied to any one instance. The manager, found
	/// on the parent, is needed by OnTarget and GetDownAnalog.
	/// </summary>
	public override void AwakeItem()
	{
		jumpInProgress = false;
		Initialize<State>();
		chandelierManager = transform.parent.
			GetComponent<mono_1_02_ChandelierManager>();
	}

	/// <summary>
	/// Waits for any move to finish, then detaches the head. It plays the catch animation and
	/// restores the body's layer, light and standard dream body. Finally it clears the manager's
	/// twistedIn and restores analog walking at default speed.
	/// </summary>
	IEnumerator GetDownAnalog()
	{
		if (getDownInProgress)
		{
			yield break;
		}
		getDownInProgress = true;

		do
		{
			yield return null;
		}
		while(Globals.bulbBoy.moveSystem.moving);

		Globals.bulbBoy.StopMove(false);
		CursorManager.showCursor = false;
		animations.StartAnimation("hide_head", false, 0, true);
		animations.StartAnimation("idle", true, 0, true);
		GetComponent<item_1_02_Chandelier_A>().bulbBoyTwisted = false;			
		GetComponent<item_1_02_Chandelier_A>().ground.ChangeState(item_1_02_Ground.State.Transparent);
		
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("chandelier_catch", false, 0, true);
		
		Globals.bulbBoy.UpdateHeadHelper(null);
		Globals.soundSystem.SetAudioListenerToFollowBulbBoy();

		Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
		
		if (Globals.bulbBoy.fakeLightManager)
		{
			Globals.bulbBoy.fakeLightManager.StartFadeOut(0.2f, iTween.EaseType.linear);
		}

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

		Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy(true);

		GetComponent<item_1_02_Chandelier_A>().Enable();
		               
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;

		chandelierManager.twistedIn = null;
		
		Globals.bulbBoy.moveSystem.ChangeMovingMode ("walk", "", -1);
		Globals.bulbBoy.UpdateHeadHelper(null);
		Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
		Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
		Globals.bulbBoy.StopMove(true);
		yield return null;
				
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		getDownInProgress = false;

		Globals.bulbBoy.moveSystem.updateAnalogEnabled = true;
		Globals.bulbBoy.moveSystem.SetSpeed(Globals.bulbBoy.moveSystem.defaultSpeed);
	}
	/// <summary>
	/// Acts only while this chandelier holds the head, analog walking is off and no jump is
	/// running.
	/// </summary>
	public void OnLogic()
	{
		if ((bulbBoyTwisted == true) && (Globals.bulbBoy.moveSystem.updateAnalogEnabled == false) && (jumpInProgress == false))
		{
			// Pushing the stick down (y below -0.8 and |x| below 0.5) starts the get-down.
			if ((Mathf.Abs(InputManager.analogStick.x) < 0.5f) &&
			    (InputManager.analogStick.y < -0.8f))
			{
				if (twistedMove == false)
				{
					Globals.StartCoroutineWithCursorManagement(this, GetDownAnalog());
				}
				twistedMove = true;
			}
			else if (Mathf.Abs(InputManager.analogStick.y) < 0.5f)
			{
				// The number is the digit at index 10 of the object name, so "Chandelier4" gives
				// 4. Stick right jumps to number-1 and stick left to number+1, kept within 1–6:
				// right from Chandelier1 and left from Chandelier6 do nothing.
				int number = (int) (System.Char.GetNumericValue(name[10]));

				if (InputManager.analogStick.x > 0.8f)
				{
					if ((twistedMove == false) && (number - 1 > 0))
					{
						Globals.StartCoroutineWithCursorManagement(this, ChangeChandelierSequenceCoroutine(number, number - 1));
					}
					twistedMove = true;
				}
				else if (InputManager.analogStick.x < -0.8f)
				{
					if ((twistedMove == false) && (number + 1 < 7))
					{
						Globals.StartCoroutineWithCursorManagement(this, ChangeChandelierSequenceCoroutine(number, number + 1));
					}
					twistedMove = true;
				}
				else
				{
					twistedMove = false;
				}
			}
			else
			{
				twistedMove = false;
			}
		}
	}
	/// <summary>
	/// Resolves the ground, hooks the body's head_remove event, puts the chandelier in Idle without
	/// the head and subscribes the logic and target handlers.
	/// </summary>
	public override void RegisterItem()
	{
		ground = scene.items["Ground"].GetComponent<item_1_02_Ground>();

		Globals.bulbBoy.animations.AddEventCallback("head_remove", HeadReamoveFromChandelierEvent);

		animations.SetStartPose();
		ChangeState(State.Idle);
		bulbBoyTwisted = false;		
		
		onLogic += OnLogic;
		onTarget += OnTarget;
	}
}
