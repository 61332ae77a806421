/*
 * Runs a chicken NPC as a state machine over State, with methods named after states (Wait_Enter,
 * Run_Enter, Eat_Enter and others) holding each state's behaviour. A looping animator coroutine,
 * started at registration and kept in animatorCoroutine, walks the chicken one leg-step at a time
 * while walkInProgress is set, moving it only between the move_start and move_stop animation
 * events. A second coroutine, shared by Patrol, Run and RunToOven, checks every frame whether to
 * stop at a patrol edge, give up on a hidden bulbBoy, or start the kill sequence. Animation events
 * from the kill then start game over, blood and the headless run, while reaching the oven leads
 * through Eat to Dead and finally Eaten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class npc_1_05B_Chicken : AItem
{
	private Vector3 patrolLeft;

	private Vector3 patrolRight;

	private Vector3 patrolCenter;

	/// <summary>
	/// Edge the chicken last stopped at: -1 left, 1 right; Wait_Enter starts the next patrol in the
	/// opposite direction.
	/// </summary>
	private int side = 1;

	private GameObject deadChickenObstacle;

	private GameObject chickenInMoveObstacle;

	/// <summary>
	/// -1 walks left and 1 walks right; the animator also uses its sign to mirror localScale.x so
	/// the chicken faces its walking direction.
	/// </summary>
	public int patrolDirection = -1;

	private GameObject chickenTarget;

	private float animationSpeed = 1f;

	/// <summary>
	/// Horizontal speed for each leg, indexed leg - 1; SetSpeed overwrites both entries with
	/// globalsSpeedMul applied.
	/// </summary>
	private float[] stepSpeed = new float[]
	{
		2.8f,
		3.4f
	};

	private float globalsSpeedMul = 0.85f;

	private Vector3 startPosition;

	private Vector3 targetPosition;

	public Coroutine animatorCoroutine;

	/// <summary>
	/// Pool of 35 blood particles shared across instances, filled by AwakeItem and handed out by
	/// GetBlood.
	/// </summary>
	public static mono_3_03F_Blood[] bloodList = new mono_3_03F_Blood[35];

	public static GameObject bloodPrefab;

	private CapsuleCollider deadCollider;

	[SerializeThis]
	private bool firstTimeWaiting = true;

	private bool walkInProgress;

	/// <summary>
	/// Keeps StateThings from starting a second patrol coroutine; Wait_Enter clears it after that
	/// coroutine has ended.
	/// </summary>
	private bool patrolStarted;

	private bool killBulbboyInProgress;

	/// <summary>
	/// Toggled by the move_start and move_stop animation events; the animator adds offset only
	/// while it is true.
	/// </summary>
	private bool move;

	private bool isDeserializing;

	/// <summary>
	/// Minimum x gap OnDeserialized leaves between the chicken and bulbBoy.
	/// </summary>
	public float safeSaveChickenDistanceToBB = 15f;

	public void OnTarget()
	{
		// Only a dead chicken reacts to being targeted.
		if ((npc_1_05B_Chicken.State)GetState() == npc_1_05B_Chicken.State.Dead)
		{
			Globals.StartCoroutineWithCursorManagement(this, this.TagetSequenceCoroutine());
		}
	}

	private IEnumerator TagetSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("eat_chicken", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		GameSceneManager.StartSceneWithName("Subroom_E_Eats", string.Empty);
		yield return new WaitForSeconds(3f);
		this.ChangeState(npc_1_05B_Chicken.State.Eaten);
		yield break;
	}

	/// <summary>
	/// Redirects the chicken at the oven at run speed and hands over to Eat once it arrives.
	/// </summary>
	private IEnumerator RunToOven_Enter()
	{
		GameObject oven = this.scene.items["Oven"];
		this.chickenTarget = oven;
		this.checkChickenDirection();
		this.SetSpeed(true);
		this.StateThings();
		// Records which side of the oven the chicken starts on. The loop ends when it crosses the
		// oven's x or comes within 3.5 units. Example: starting at x 10 with the oven at 2, it
		// stops near x 5.5.
		bool startOven = base.transform.position.x > oven.transform.position.x;
		do
		{
			yield return null;
		}
		while (startOven == base.transform.position.x > oven.transform.position.x && Mathf.Abs(base.transform.position.x - oven.transform.position.x) > 3.5f);
		// If bulbBoy is dead or a kill has begun, the coroutine just ends and Eat is never
		// entered.
		if (Globals.bulbBoy && !Globals.bulbBoy.dead && !this.killBulbboyInProgress)
		{
			if (base.transform.localScale.x > 0f)
			{
				this.helpers["StandDeadHelper"].transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			// The animator is stopped so its walk and idle animations cannot override the Eat
			// animations.
			base.StopCoroutine(this.animatorCoroutine);
			yield return new WaitForEndOfFrame();
			this.ChangeState(npc_1_05B_Chicken.State.Eat);
		}
		yield break;
	}

	/// <summary>
	/// Linear scan for the first particle whose inUse is false; returns null and logs when all 35
	/// are busy. AwakeItem must have filled the pool, or reading inUse throws.
	/// </summary>
	public static mono_3_03F_Blood GetBlood()
	{
		int i = 0;
		while (i < npc_1_05B_Chicken.bloodList.Length)
		{
			mono_3_03F_Blood blood = npc_1_05B_Chicken.bloodList[i];
			if (!blood.inUse)
			{
				return blood;
			}
			i++;
		}
		Debug.Log("Too small amount of blood particles!");
		return null;
	}

	/// <summary>
	/// Run gives 1.6x animation speed and steps of 5 * 0.85 = 4.25 and 7.2 * 0.85 = 6.12 units/s;
	/// walk gives 2.38 and 2.89 units/s.
	/// </summary>
	private void SetSpeed(bool run)
	{
		if (run)
		{
			this.animationSpeed = 1.6f;
			this.stepSpeed[0] = 5f * this.globalsSpeedMul;
			this.stepSpeed[1] = 7.2f * this.globalsSpeedMul;
		}
		else
		{
			this.animationSpeed = 1f;
			this.stepSpeed[0] = 2.8f * this.globalsSpeedMul;
			this.stepSpeed[1] = 3.4f * this.globalsSpeedMul;
		}
	}

	/// <summary>
	/// Endless loop that is only stopped from outside through animatorCoroutine. Walk steps
	/// alternate between leg 1 and leg 2, producing the animation names 1walk and 2walk.
	/// </summary>
	private IEnumerator AnimatorSequenceCoroutine()
	{
		int leg = 1;
		this.animations.StartAnimation("1idle", true, 0, true);
		item_1_05B_Oven oven = this.scene.items["Oven"].GetComponent<item_1_05B_Oven>();
		for (;;)
		{
			if (this.walkInProgress)
			{
				// During Patrol, with bulbBoy more than 6 units away, each step has a 25% chance
				// of first playing the larvae-eating animation at half speed.
				if ((npc_1_05B_Chicken.State)this.GetState() == npc_1_05B_Chicken.State.Patrol && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, base.transform.position) > 6f && UnityEngine.Random.Range(0, 100) < 25)
				{
					this.animations.SetTimeScale(0.5f);
					this.animations.StartAnimation("1+2_eat_larvae", false, 0, true);
					yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
				}
				string animName = leg.ToString() + "walk";
				this.animations.SetTimeScale(this.animationSpeed);
				this.animations.StartAnimation(animName, false, 0, true);
				base.transform.localScale = Globals.Vector3WithX(base.transform.localScale, Mathf.Abs(base.transform.localScale.x) * (float)this.patrolDirection);
				// The direction is captured at the start of each step, so a patrolDirection change
				// made mid-step takes effect on the next step.
				float direction = (float)this.patrolDirection;
				float stepTime = this.animations.DurationToAnimationEnd(0);
				Vector3 stepStart = base.transform.position;
				Vector3 offset = Vector3.zero;
				// Position is rebuilt each frame as stepStart + offset. The step ends when the
				// animation's duration runs out or walking stops. Example: at 4.25 units/s with
				// move true for 0.5 s, the step covers about 2.1 units.
				do
				{
					stepTime -= Time.deltaTime;
					if (this.move)
					{
						offset.x += direction * this.stepSpeed[leg - 1] * Time.deltaTime;
					}
					base.transform.position = stepStart + offset;
					yield return null;
				}
				while (stepTime > 0f && this.walkInProgress);
				if (leg == 1)
				{
					leg = 2;
				}
				else
				{
					leg = 1;
				}
				animName = leg.ToString() + "idle";
				if (this.walkInProgress)
				{
					// Patrol shows an idle pose between steps. Other walking states only reset the
					// time scale and go straight into the next step.
					if ((npc_1_05B_Chicken.State)this.GetState() == npc_1_05B_Chicken.State.Patrol)
					{
						this.animations.StartAnimation(animName, true, 0, true);
					}
					else
					{
						this.animations.SetTimeScale(1f);
					}
				}
				direction = (float)this.patrolDirection;
				// While the oven is cooking, the chicken freezes until cooking ends or bulbBoy
				// dies.
				if (oven.cookingInProgres)
				{
					do
					{
						yield return null;
					}
					while (oven.cookingInProgres && !Globals.bulbBoy.dead);
				}
			}
			else if (this.animations.skeletonAnimation.AnimationName == null || this.animations.skeletonAnimation.AnimationName == "1walk" || this.animations.skeletonAnimation.AnimationName == "2walk")
			{
				string animName = leg.ToString() + "idle";
				this.animations.StartAnimation(animName, true, 0, true);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Loops the larvae animation at half speed for as long as the state stays Wait. Example: with
	/// a 6 s budget and a 2.5 s animation, the third loop leaves -1.5 and switches to Patrol. Only
	/// loops that end while still in Wait, after the first patrol, count against the random 5–8 s
	/// budget.
	/// </summary>
	public IEnumerator Wait_Enter()
	{
		this.patrolStarted = false;
		this.walkInProgress = false;
		float time = UnityEngine.Random.Range(5f, 8f);
		do
		{
			this.animations.SetTimeScale(0.5f);
			this.animations.StartAnimation("1+2_eat_larvae", false, 0, true);
			float animTime = this.animations.DurationToAnimationEnd(0);
			yield return new WaitForSeconds(animTime);
			if (!this.firstTimeWaiting && (npc_1_05B_Chicken.State)this.GetState() == npc_1_05B_Chicken.State.Wait)
			{
				time -= animTime;
				if (time < 0f)
				{
					// Having stopped at the left edge (side -1), the chicken patrols right (1),
					// and the reverse.
					this.patrolDirection = this.side * -1;
					this.ChangeState(npc_1_05B_Chicken.State.Patrol);
				}
			}
		}
		while ((npc_1_05B_Chicken.State)this.GetState() == npc_1_05B_Chicken.State.Wait);
		yield break;
	}

	public void LookOut_Enter()
	{
		this.animations.StartAnimation("1+2_aware", false, 0, true);
	}

	public void LookOutQuick_Enter()
	{
		this.animations.StartAnimation("1+2_aware", false, 0, true);
	}

	/// <summary>
	/// Faces patrolDirection toward chickenTarget: bulbBoy after RegisterItem, or the oven after
	/// RunToOven_Enter.
	/// </summary>
	private void checkChickenDirection()
	{
		if (base.transform.position.x > this.chickenTarget.transform.position.x)
		{
			this.patrolDirection = -1;
		}
		else
		{
			this.patrolDirection = 1;
		}
	}

	public void Run_Enter()
	{
		this.checkChickenDirection();
		this.SetSpeed(true);
		this.StateThings();
	}

	public void Patrol_Enter()
	{
		this.firstTimeWaiting = false;
		this.SetSpeed(false);
		this.StateThings();
	}

	/// <summary>
	/// Patrol, Run and RunToOven share one patrol coroutine. Re-entering any of them while it runs
	/// only sets walkInProgress again.
	/// </summary>
	public void StateThings()
	{
		this.walkInProgress = true;
		if (!this.patrolStarted)
		{
			this.patrolStarted = true;
			base.StartCoroutine(this.PatrolAndRunSequenceCoroutine());
		}
	}

	/// <summary>
	/// Swaps the moving chicken's SphereCollider for the capsule body collider and enables the
	/// obstacle left by the dead chicken.
	/// </summary>
	private void Dead_Enter()
	{
		this.deadCollider.gameObject.GetComponent<SphereCollider>().enabled = false;
		this.deadCollider.enabled = true;
		this.deadChickenObstacle.SetActive(true);
	}

	/// <summary>
	/// Cutscene: the chicken opens the oven, eats the cake and is shocked, and bulbBoy laughs. The
	/// cursor is hidden for its whole length.
	/// </summary>
	private IEnumerator Eat_Enter()
	{
		CursorManager.showCursor = false;
		item_1_05B_Oven oven = GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>();
		if (!mono_1_05B_HideManager.bbHidden)
		{
			Globals.bulbBoy.StopMove(true);
			if (base.transform.position.x < Globals.bulbBoy.transform.position.x)
			{
				Globals.bulbBoy.moveSystem.direction = -1;
			}
			else
			{
				Globals.bulbBoy.moveSystem.direction = 1;
			}
		}
		// Only x moves to the oven; the camera keeps its current y and z.
		Vector3 camPos = Camera.main.transform.position;
		camPos.x = oven.transform.position.x;
		this.scene.MoveCamera(camPos, 1f, iTween.EaseType.easeInOutSine, false, true, false, false);
		this.animations.StartAnimation("1+2_open_oven", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.animations.StartAnimation("1+2_eat_cake", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.animations.StartAnimation("1+2_hurt_loop", true, 0, true);
		// The light scale and shock run alongside a 4 s camera thrill, then the light fades out
		// over 0.1 s before the oven switches to OpenedEaten.
		oven.lightManager.StartScale(15f, 0.2f);
		oven.lightManager.StartShock(0.9f, 1.1f, 0f);
		this.scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.08f, 4f);
		yield return new WaitForSeconds(3.9f);
		oven.lightManager.StartFadeOut(0.1f, iTween.EaseType.linear, 0f);
		yield return new WaitForSeconds(0.1f);
		oven.ChangeState(item_1_05B_Oven.State.OpenedEaten);
		this.animations.StartAnimation("1+2_death", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		// If bulbBoy is hidden, hiding is cancelled after 2 s. The loop then waits up to 2 s for
		// it to clear, so the sequence still goes on if bbHidden never turns false.
		if (mono_1_05B_HideManager.bbHidden)
		{
			yield return new WaitForSeconds(2f);
			mono_1_05B_HideManager.HideCancel();
			float timeThreshold = 2f;
			do
			{
				timeThreshold -= Time.deltaTime;
				yield return null;
			}
			while (mono_1_05B_HideManager.bbHidden && timeThreshold > 0f);
			Globals.bulbBoy.StopMove(true);
			if (base.transform.position.x < Globals.bulbBoy.transform.position.x)
			{
				Globals.bulbBoy.moveSystem.direction = -1;
			}
			else
			{
				Globals.bulbBoy.moveSystem.direction = 1;
			}
			yield return new WaitForSeconds(0.5f);
		}
		Globals.bulbBoy.animations.StartAnimation("laugh", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.SetStartPose();
		this.scene.ReturnMoveCamera(1f, iTween.EaseType.easeInOutSine);
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		// The oven is disabled and the moving-chicken obstacle removed before switching to Dead,
		// whose Enter enables the dead obstacle.
		GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>().Disable();
		this.chickenInMoveObstacle.SetActive(false);
		this.ChangeState(npc_1_05B_Chicken.State.Dead);
		yield break;
	}

	/// <summary>
	/// Final state: the chicken is swapped for bones and disabled, the other kitchen items are
	/// disabled, the farting manager is activated and the achievement is set.
	/// </summary>
	private void Eaten_Enter()
	{
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint11_eat_chicken");
		this.meshes["chicken_bones"].SetActive(true);
		this.meshes["spine_1_05B_chicken"].SetActive(false);
		this.Disable();
		GameSceneManager.mainScene.items["Fridge"].GetComponent<item_1_05B_Fridge>().Disable();
		GameSceneManager.mainScene.items["PigHead"].GetComponent<item_1_05B_PigHead>().Disable();
		GameSceneManager.mainScene.items["TrashCan"].GetComponent<item_1_05B_TrashCan>().Disable();
		GameSceneManager.mainScene.items["Shelf"].GetComponent<item_1_05B_Shelf>().Disable();
		GameSceneManager.mainScene.items["Cookbook"].GetComponent<item_1_05B_Cookbook>().Disable();
		this.scene.items["FartingManager"].GetComponent<item_1_05B_FartingManager>().ChangeState(item_1_05B_FartingManager.State.Active);
		Globals.SetAchievement("ACHIEVEMENT_1_CHICKEN");
	}

	/// <summary>
	/// Per-frame watcher that ends by switching to Wait, when bulbBoy dies, or when it starts the
	/// kill sequence.
	/// </summary>
	public IEnumerator PatrolAndRunSequenceCoroutine()
	{
		npc_1_05B_Chicken.State st = (npc_1_05B_Chicken.State)this.GetState();
		Vector3 bulbBoyPosition = Globals.bulbBoy.transform.position;
		item_1_05B_Oven oven = GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>();
		this.walkInProgress = true;
		for (;;)
		{
			bool wait = false;
			switch ((npc_1_05B_Chicken.State)this.GetState())
			{
			case npc_1_05B_Chicken.State.Patrol:
				// At a patrol edge the chicken is snapped 0.05 units back inside the range so the
				// next patrol does not start out of bounds.
				if (this.patrolDirection == -1 && base.transform.position.x < this.patrolLeft.x)
				{
					base.transform.position = Globals.Vector3WithX(base.transform.position, this.patrolLeft.x + 0.05f);
					wait = true;
					this.side = -1;
				}
				else if (this.patrolDirection == 1 && base.transform.position.x > this.patrolRight.x)
				{
					base.transform.position = Globals.Vector3WithX(base.transform.position, this.patrolRight.x - 0.05f);
					wait = true;
					this.side = 1;
				}
				break;
			// Run stops once the chicken has passed bulbBoy's x in its running direction.
			case npc_1_05B_Chicken.State.Run:
				if (this.patrolDirection == -1 && base.transform.position.x < Globals.bulbBoy.transform.position.x)
				{
					wait = true;
					this.side = -1;
				}
				else if (this.patrolDirection == 1 && base.transform.position.x > Globals.bulbBoy.transform.position.x)
				{
					wait = true;
					this.side = 1;
				}
				break;
			}
			if (wait)
			{
				// The coroutine ends here; Wait_Enter resets patrolStarted so a later StateThings
				// can start it again.
				this.ChangeState(npc_1_05B_Chicken.State.Wait);
				yield break;
			}
			if (Globals.bulbBoy.dead)
			{
				yield break;
			}
			if (mono_1_05B_HideManager.bbHidden && (npc_1_05B_Chicken.State)this.GetState() != npc_1_05B_Chicken.State.RunToOven)
			{
				bulbBoyPosition = Globals.bulbBoy.transform.position;
				if ((npc_1_05B_Chicken.State)this.GetState() == npc_1_05B_Chicken.State.Run)
				{
					float distance = base.transform.position.x - Globals.bulbBoy.transform.position.x;
					// A running chicken that reaches a hidden bulbBoy within 5 units stops
					// walking. It plays the looking-for-head animation at quarter speed until it
					// ends or bulbBoy reappears, then returns to Patrol.
					if (Mathf.Abs(distance) < 5f)
					{
						this.walkInProgress = false;
						this.animations.SetTimeScale(0.25f);
						this.animations.SetStartPose();
						this.animations.StartAnimation("1+2_looking_for_head", false, 0, true);
						float time = this.animations.DurationToAnimationEnd(0);
						do
						{
							yield return null;
							time -= Time.deltaTime;
						}
						while (time > 0f && mono_1_05B_HideManager.bbHidden);
						this.ChangeState(npc_1_05B_Chicken.State.Patrol);
					}
				}
			}
			else if ((npc_1_05B_Chicken.State)this.GetState() != npc_1_05B_Chicken.State.Eat && (npc_1_05B_Chicken.State)this.GetState() != npc_1_05B_Chicken.State.Dead && (npc_1_05B_Chicken.State)this.GetState() != npc_1_05B_Chicken.State.Eaten && (!mono_1_05B_HideManager.bbHidden || (npc_1_05B_Chicken.State)this.GetState() != npc_1_05B_Chicken.State.RunToOven) && this.DistanceToKill())
			{
				Globals.StartCoroutineWithCursorManagement(this, this.KillBulbBoySequenceCoroutine());
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// True when bulbBoy is less than 5 units ahead in the walking direction. Example: chicken at x
	/// 10 walking left (-1) and bulbBoy at 7 gives distance 3, whose sign 1 differs from -1, so
	/// true. With bulbBoy at 13, the sign -1 matches and it is false.
	/// </summary>
	public bool DistanceToKill()
	{
		float distance = base.transform.position.x - Globals.bulbBoy.transform.position.x;
		return Mathf.Sign(distance) != (float)this.patrolDirection && Mathf.Abs(distance) < 5f;
	}

	/// <summary>
	/// Setting killBulbboyInProgress first keeps RunToOven_Enter from switching to Eat. The
	/// animator is stopped so the kill animations on track 1 are not overridden.
	/// </summary>
	public IEnumerator KillBulbBoySequenceCoroutine()
	{
		this.killBulbboyInProgress = true;
		yield return null;
		base.StopCoroutine(this.animatorCoroutine);
		Globals.bulbBoy.dreamHints.CancelDreamHint();
		// Waits until a fade starts or the fade colour reaches zero alpha before killing.
		if (!FadeManager.FadeInProgress() && FadeManager.color.a != 0f)
		{
			do
			{
				yield return null;
			}
			while (!FadeManager.FadeInProgress() && FadeManager.color.a != 0f);
		}
		Globals.bulbBoy.dead = true;
		Globals.bulbBoy.StopMove(true);
		CursorManager.showCursor = false;
		// If a sub-scene is showing, the main scene is restarted and given 1.8 s before the kill
		// animation plays.
		if (GameSceneManager.mainScene != GameSceneManager.actualSubScene)
		{
			GameSceneManager.StartScene(GameSceneManager.mainScene, string.Empty);
			yield return new WaitForSeconds(1.8f);
		}
		this.animations.SetTimeScale(0.5f);
		this.animations.StartAnimation("1+2_kill_bb_start", false, 1, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(1));
		this.animations.StartAnimation("1+2_kill_bb_loop", true, 1, true);
		yield break;
	}

	public void RestartPatrol()
	{
	}

	private void MoveStartEvent()
	{
		this.move = true;
	}

	private void MoveStopEvent()
	{
		this.move = false;
	}

	/// <summary>
	/// Handler for the bulbboy_death animation event. It starts game over and moves the chicken
	/// mesh, and light obstacles within 5.5 units on x, to layer 0.
	/// </summary>
	private void DeathEvent()
	{
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
		this.animations.meshRenderer.gameObject.layer = 0;
		GameObject[] obstacles = GameObject.FindGameObjectsWithTag("LightObstacleTag");
		for (int i = 0; i < obstacles.Length; i++)
		{
			GameObject obstacle = obstacles[i];
			if (Mathf.Abs(obstacle.transform.position.x - base.transform.position.x) < 5.5f)
			{
				obstacle.layer = 0;
			}
		}
		base.StartCoroutine(this.BloodingSequenceCoroutine());
	}

	/// <summary>
	/// Spawns up to 1000 blood particles at random gaps of 0.05–0.25 s, skipping a spawn when the
	/// pool is empty. For i 981 to 999, a bounce-eased extra delay of up to 0.2 s is added to slow
	/// the bleeding toward its end.
	/// </summary>
	private IEnumerator BloodingSequenceCoroutine()
	{
		GameObject bloodHelper = base.scene.globalHelpers["BloodingHelper"];
		int howLong = 1000;
		float dt = 0f;
		int i = 0;
		while (i < howLong)
		{
			mono_3_03F_Blood blood = npc_1_05B_Chicken.GetBlood();
			if (blood != null)
			{
				// Blood is thrown opposite to the chicken's facing, taken from the sign of
				// localScale.x.
				base.StartCoroutine(blood.StartBloodingSequenceCoroutine(bloodHelper, -1f * Mathf.Sign(base.transform.localScale.x)));
				if (i > howLong - 20)
				{
					dt = 0.2f * iTween.easeInBounce(0f, 1f, (float)(i - (howLong - 20)) / 20f);
				}
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.25f) + dt);
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Handler for the bulbboy_no_head event: moves bulbBoy's head to the chicken's helper, sets
	/// his mesh to layer 30 and starts the headless run.
	/// </summary>
	private void NoHeadEvent()
	{
		Globals.bulbBoy.UpdateHeadHelper(this.helpers["BulbBoyHeadHelper"]);
		Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 30;
		base.StartCoroutine(this.NoHeadSequenceCoroutine());
	}

	/// <summary>
	/// Sends bulbBoy toward t and gives him a fresh random 0.5–2 s leg through time. It returns -1
	/// if t lies left of him, else 1.
	/// </summary>
	private int NoHeadRunTo(Vector3 t, ref float time)
	{
		Globals.bulbBoy.StartMoveSystem(t, true, false, null);
		time = UnityEngine.Random.Range(0.5f, 2f);
		if (Globals.bulbBoy.transform.position.x > t.x)
		{
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// Endless loop with camera following off. Headless bulbBoy runs between points 20 units left
	/// and right of the chicken, turning when his timer runs out or he passes the point he is
	/// heading for.
	/// </summary>
	private IEnumerator NoHeadSequenceCoroutine()
	{
		Vector3 left = base.transform.position - new Vector3(20f, 0f, 0f);
		Vector3 right = base.transform.position + new Vector3(20f, 0f, 0f);
		Globals.bulbBoy.StopMove(true);
		base.scene.cameraFollowingX.DisableFollowing();
		float time = 0f;
		Globals.bulbBoy.moveSystem.ChangeMovingMode("no_head_run", "no_head_run", 4f);
		int direction = this.NoHeadRunTo(left, ref time);
		for (;;)
		{
			time -= Time.deltaTime;
			if (direction == -1 && Globals.bulbBoy.transform.position.x < left.x)
			{
				time = 0f;
			}
			if (direction == 1 && Globals.bulbBoy.transform.position.x > right.x)
			{
				time = 0f;
			}
			if (time < 0f)
			{
				if (direction == -1)
				{
					direction = this.NoHeadRunTo(right, ref time);
				}
				else if (direction == 1)
				{
					direction = this.NoHeadRunTo(left, ref time);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Mirrors localScale.x toward target and sets walkInProgress, which lets the animator start
	/// stepping.
	/// </summary>
	public void StartWalk2(Vector3 target)
	{
		float direction = 1f;
		if (target.x < base.transform.position.x)
		{
			direction = -1f;
		}
		base.transform.localScale = Globals.Vector3WithX(base.transform.localScale, direction * Mathf.Abs(base.transform.localScale.x));
		this.targetPosition = target;
		this.walkInProgress = true;
	}

	private void OnLogic()
	{
	}

	/// <summary>
	/// A dead chicken gives its own stand point; otherwise bulbBoy's object is returned.
	/// </summary>
	public override GameObject GetStandHelper()
	{
		if ((npc_1_05B_Chicken.State)this.GetState() == npc_1_05B_Chicken.State.Dead)
		{
			return this.helpers["StandDeadHelper"];
		}
		return Globals.bulbBoy.gameObject;
	}

	/// <summary>
	/// Each call loads the blood prefab and instantiates 35 new particles into the static pool,
	/// replacing earlier entries.
	/// </summary>
	public override void AwakeItem()
	{
		this.Initialize<npc_1_05B_Chicken.State>();
		this.startPosition = base.transform.position;
		npc_1_05B_Chicken.bloodPrefab = (Resources.Load("Prefabs/1_05B_HeadlessChicken/Blood") as GameObject);
		int i = 0;
		while (i < npc_1_05B_Chicken.bloodList.Length)
		{
			npc_1_05B_Chicken.bloodList[i] = UnityEngine.Object.Instantiate<GameObject>(npc_1_05B_Chicken.bloodPrefab).GetComponent<mono_3_03F_Blood>();
			i++;
		}
		this.deadChickenObstacle = GameObject.Find("DeadChickenObstacle");
		this.chickenInMoveObstacle = GameObject.Find("ChickenObstacleInMove");
		this.deadCollider = base.transform.FindChild("Collider").GetComponent<CapsuleCollider>();
	}

	public override void RegisterItem()
	{
		// Patrol bounds are read from scene helpers; PatrolAndRunSequenceCoroutine and
		// OnDeserialized both depend on them.
		this.patrolLeft = this.scene.globalHelpers["PatrolLeft"].transform.position;
		this.patrolRight = this.scene.globalHelpers["PatrolRight"].transform.position;
		this.patrolCenter = this.scene.globalHelpers["PatrolCenter"].transform.position;
		this.deadCollider.enabled = false;
		// Starts in Wait with firstTimeWaiting set, so the chicken idles until something else
		// changes its state.
		this.ChangeState(npc_1_05B_Chicken.State.Wait);
		this.animations.AddEventCallback("move_start", new AnimationsFramework.DelegateOnEvent(this.MoveStartEvent));
		this.animations.AddEventCallback("move_stop", new AnimationsFramework.DelegateOnEvent(this.MoveStopEvent));
		this.animations.AddEventCallback("quake", new AnimationsFramework.DelegateOnEvent(mono_1_05B_QuakeManager.StartQuake));
		this.animations.AddEventCallback("bulbboy_death", new AnimationsFramework.DelegateOnEvent(this.DeathEvent));
		this.animations.AddEventCallback("bulbboy_no_head", new AnimationsFramework.DelegateOnEvent(this.NoHeadEvent));
		this.chickenTarget = Globals.bulbBoy.gameObject;
		this.meshes["chicken_bones"].SetActive(false);
		this.deadChickenObstacle.SetActive(false);
		// The handle is kept so RunToOven_Enter and KillBulbBoySequenceCoroutine can stop the
		// animator.
		this.animatorCoroutine = base.StartCoroutine(this.AnimatorSequenceCoroutine());
		this.onLogic = (AItem.DelegateOnLogic)Delegate.Combine(this.onLogic, new AItem.DelegateOnLogic(this.OnLogic));
		this.onTarget = (AItem.DelegateOnTarget)Delegate.Combine(this.onTarget, new AItem.DelegateOnTarget(this.OnTarget));
	}

	/// <summary>
	/// Unless the chicken is dead, it is pushed away from bulbBoy to at least
	/// safeSaveChickenDistanceToBB on x, clamped to the patrol bounds. Example: chicken at 10 and
	/// bulbBoy at 20 gives distance 10, so newX = 10 - (15 - 10) = 5, or patrolLeft.x if that is
	/// larger.
	/// </summary>
	private void OnDeserialized()
	{
		this.isDeserializing = true;
		if ((npc_1_05B_Chicken.State)this.GetState() != npc_1_05B_Chicken.State.Dead)
		{
			float distanceToBB = Globals.bulbBoy.transform.position.x - base.transform.position.x;
			float safeDistance = this.safeSaveChickenDistanceToBB;
			if (distanceToBB > 0f && distanceToBB < safeDistance)
			{
				float newX = base.transform.position.x - (safeDistance - distanceToBB);
				newX = ((newX <= this.patrolLeft.x) ? this.patrolLeft.x : newX);
				base.transform.position = new Vector3(newX, base.transform.position.y, base.transform.position.z);
			}
			else if (distanceToBB < 0f && distanceToBB > -safeDistance)
			{
				float newX2 = base.transform.position.x + (safeDistance + distanceToBB);
				newX2 = ((newX2 >= this.patrolRight.x) ? this.patrolRight.x : newX2);
				base.transform.position = new Vector3(newX2, base.transform.position.y, base.transform.position.z);
			}
		}
	}

	public enum State
	{
		Wait,
		LookOut,
		LookOutQuick,
		Patrol,
		LookingForHead,
		Run,
		RunToOven,
		Eat,
		Dead,
		Eaten
	}
}
