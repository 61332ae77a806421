/*
 * Drives a swarm of moth sprites as one NPC whose states run from sleeping at home, to the window
 * after the dog barks, to a lit lamp, into the snot mound trap, or back home. Each state change
 * moves the parent object toward a scene helper. Every frame it writes that target into each
 * Moth's globalTarget, and each Moth's own coroutine steers toward it. TimerSequenceCoroutine
 * polls world flags to move the window and lamp states forward. OnLogic queues a save once no moth
 * is outside the trap state. Moths are built from meshes on a fresh start and re-paired with
 * meshes by index after a load, so their order must match meshes.Values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class npc_5_02_Moths : AItem 
{	
	public enum State 
	{ 
		Idle = 0, 
		LightWindowAttracted = 1, 
		LightBulbAttracted = 2,
		SnottyTrap = 3,
		Return = 4,
	}
	
	/// <summary>
	/// One moth's scene object, animation wrapper and flight state; gameObject and animations are
	/// reassigned in OnDeserialized after a load.
	/// </summary>
	[DoNotSerializePublic]
	public class Moth
	{
		public GameObject 				gameObject;
		public AnimationsFramework		animations;

		[SerializeThis]
		public Vector3	orginalStartPos;
		[SerializeThis]
		public Vector3	orginalRoation;
		[SerializeThis]
		public bool	gotoSleep = false;
		[SerializeThis]
		public bool	chaoticFly = false;

		/// <summary>
		/// A copy of the parent's state, taken only when ChaoticFlySequenceCoroutine starts;
		/// OnLogic reads it to decide whether the swarm is trapped.
		/// </summary>
		public State		state;
		private Vector3 	startPos = Vector3.zero;
		public Vector3 		targetPos = Vector3.zero;
		[SerializeThis]
		public Vector3 		globalTarget = Vector3.zero;
	
		/// <summary>
		/// After 5 s, counts down only while the moth sleeps or has no animation, showing a thought
		/// bubble on the grandparent every 15–30 s; it ends once the moth plays "trapped".
		/// </summary>
		public IEnumerator BubbleSequenceCoroutine()
		{
			yield return new WaitForSeconds(5.0f);
 	     	    
			float bubbleTime = UnityEngine.Random.Range(20.0f, 30.0f);
			while (true)
			{ 
				if (animations.skeletonAnimation.AnimationName == null || animations.skeletonAnimation.AnimationName == "sleep")
				{
					bubbleTime -= Time.deltaTime;
					if (bubbleTime < 0.0f)
					{
						bubbleTime = UnityEngine.Random.Range(15.0f, 30.0f);
						Globals.bubblesManager.StartBubble("image_5_02_thought_light", gameObject.transform.parent.parent.gameObject, 
							BubbleManager.BubbleType.Thought, 3.0f);
					}
				}

				if (animations.skeletonAnimation.AnimationName == "trapped")
				{
					yield break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Never ends on its own: one shriek2, wait for it to finish, back to looping "trapped",
		/// then a 10–30 s pause before the next shriek.
		/// </summary>
		public IEnumerator TrappedAnimationSequenceCoroutine()
		{
			animations.StartAnimation("trapped", true);

			while (true)
			{
				animations.StartAnimation("shriek2", false);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd());
				animations.StartAnimation("trapped", true);
				yield return new WaitForSeconds(UnityEngine.Random.Range(10.0f, 30.0f));
			}
		
		}

		/// <summary>
		/// Every 10–30 s, if still asleep, plays one of two twitches with even odds, waits for it
		/// to end, then restores sleep. While another animation such as "fly" is playing, both
		/// sleep checks fail and each pass just waits out that animation's remaining time.
		/// </summary>
		public IEnumerator StartSequenceCoroutine()
		{
			animations.StartAnimation("sleep", true);
			while (true)
			{
				if (animations.skeletonAnimation.AnimationName == "sleep")
				{
					yield return new WaitForSeconds(UnityEngine.Random.Range(10.0f, 30.0f));
					if (animations.skeletonAnimation.AnimationName == "sleep")
					{
						if (UnityEngine.Random.Range(0,2) == 0) { animations.StartAnimation("sleep_twitch",  false); }
						else																 { animations.StartAnimation("sleep_twitch2", false); }
					}
				}
				yield return new WaitForSeconds(animations.DurationToAnimationEnd());

				if (animations.skeletonAnimation.AnimationName == "sleep_twitch" ||
				    animations.skeletonAnimation.AnimationName == "sleep_twitch2") 
				{
					animations.StartAnimation("sleep", true);
				}
				yield return null;
			}
		}

		public IEnumerator ChaoticFlySequenceCoroutine(bool sleep, float delay)
		{		
			Globals.bubblesManager.StopBubble("image_5_02_thought_moths");

			npc_5_02_Moths moths = GameSceneManager.mainScene.npcs["Moths"].GetComponent<npc_5_02_Moths>();
			// The state is re-read on every call. If a flight is already running, the early return
			// below still updates state and gotoSleep, and the running loop picks them up. This is
			// how moths headed for the lamp learn about the trap.
			state = (State)moths.GetState();
			gotoSleep = sleep;
			if (chaoticFly) { yield break; }
			

			startPos = orginalStartPos;
			targetPos = startPos;
			
			Vector3 pos = startPos;
			float startAngle = gameObject.transform.rotation.eulerAngles.z;
			float angle = startAngle;
			float targetAngle = angle;
			Vector3	dir = Vector3.zero;
			float radSpeed = 0.0f;
			float speed = UnityEngine.Random.Range(5.0f, 15.0f);

			bool onStartPosition = false;
			float time = 0.0f;
			float onStartPositionTime = UnityEngine.Random.Range(0.0f, 2.0f);

			// Jitter of ±0.3 s keeps the moths from taking off in unison.
			delay += UnityEngine.Random.Range(-0.3f, 0.3f);
			float delayTime = delay;
			//fly to initial position
			do
			{
				delayTime -= Time.deltaTime;

				//smooth start
				float magnitude = 0.7f * (1.0f - Mathf.Sin( (Mathf.PI / 2.0f) * (delayTime / delay) ));
					
				dir.x = magnitude * Mathf.Cos(Mathf.Deg2Rad * (angle));
				dir.y = magnitude * Mathf.Sin(Mathf.Deg2Rad * (angle));
				gameObject.transform.localPosition = startPos + dir;
			
				yield return null;
			}
			while (delayTime > 0.0f);

			// Where take-off ended becomes the centre for random wandering targets.
			startPos = gameObject.transform.localPosition;
			targetPos = startPos;
			pos = startPos;
			chaoticFly = true;
			Globals.bubblesManager.StopBubble("image_5_02_thought_moths");
			animations.SetStartPose();
			animations.StartAnimation("fly", true);
	
			// Loops until chaoticFly is cleared and this moth's settle timer has run out. While
			// gotoSleep stays false that timer never runs, so only the trap hit below ends the
			// loop.
			do 
			{
			   	//if we have achived target pos then calcualte next target pos
				float distance = Globals.Vector3DistanceXY(pos, targetPos);
				// A new target is chosen when the moth reaches the old one (within 0.1) or strays
				// more than 1 unit from it. On the first pass targetPos equals pos, so a target is
				// picked at once.
				if (distance < 0.1f || distance > 1.0f)
				{
					radSpeed = UnityEngine.Random.Range(4.0f, 8.0f);
					// The radius scales with frame time: at 60 fps it is 20×0.5/60≈0.17 to
					// 20/60≈0.33 units. In the trap it is 0, so wandering collapses onto the start
					// point.
					float r = 20.0f * UnityEngine.Random.RandomRange(0.5f, 1.0f) * Time.deltaTime; 
					if (state == State.SnottyTrap) { r = 0.0f; }
					// Near globalTarget the moth wanders randomly around startPos. Otherwise the
					// world-space offset to globalTarget is applied to the local startPos, and the
					// heading points straight at globalTarget.
					if (Globals.Vector3DistanceXY(globalTarget, gameObject.transform.position) < 0.1f) 
					{
						//random direction
						float a = UnityEngine.Random.RandomRange(0.0f, 2.0f * Mathf.PI);
						targetPos.x = startPos.x + r * Mathf.Cos(a);
						targetPos.y = startPos.y + r * Mathf.Sin(a);
						targetAngle = Mathf.Atan2(targetPos.y - pos.y, targetPos.x - pos.x) * Mathf.Rad2Deg;
					}
					else
					{
						float a = Mathf.Atan2(globalTarget.y - gameObject.transform.position.y, 
						                      globalTarget.x - gameObject.transform.position.x) + Mathf.PI / 2.0f;
						targetPos.x = startPos.x + globalTarget.x - gameObject.transform.position.x;
						targetPos.y = startPos.y + globalTarget.y - gameObject.transform.position.y;
						targetAngle = Mathf.Atan2(globalTarget.y - gameObject.transform.position.y, 
						                          globalTarget.x - gameObject.transform.position.x) * Mathf.Rad2Deg;
					}
				}
				// Turns a deltaTime×radSpeed fraction toward the target each frame, taking the
				// short way around 360°.
				angle = Mathf.LerpAngle(angle, targetAngle, Time.deltaTime * radSpeed);

				float magnitude = speed * Time.deltaTime;					
				dir.x = magnitude * Mathf.Cos(Mathf.Deg2Rad * (angle));
				dir.y = magnitude * Mathf.Sin(Mathf.Deg2Rad * (angle));
				pos += dir;
				gameObject.transform.localPosition = pos;
				// In the trap, every 0.5 s there is a 50% chance of a 0.5-unit raycast on layer 15
				// along the heading. A hit plays the mound's "hit" animation and ends this
				// coroutine with chaoticFly cleared, which SnottyTrapSequenceCoroutine watches
				// for.
				if (state == State.SnottyTrap)
				{
					time += Time.deltaTime;
					if (time > 0.5f && UnityEngine.Random.Range(0, 100) < 50)
					{
						time = 0.0f;
						RaycastHit2D hit = Physics2D.Raycast(gameObject.transform.position, dir, 0.5f, 1 << 15);
						if (hit.collider != null) 
						{
							GameObject go = GameSceneManager.mainScene.items["SnotMoundRight"];
							item_5_02_SnotMoundRight snotty = go.GetComponent<item_5_02_SnotMoundRight>();
							snotty.animations.StartAnimation("hit");
							chaoticFly = false;
							yield break;
						}
					}
				}
				else if (gotoSleep && !chaoticFly)
				{
					// Counts down only after the parent has cleared chaoticFly on arriving home,
					// so each moth keeps circling for its own 0–2 s.
					onStartPositionTime -= Time.deltaTime;
					if (onStartPositionTime < 0.0f) { onStartPosition = true; }
				}
				
				Vector3 rot = Vector3.zero;
				rot.z = angle;
				gameObject.transform.localRotation = Quaternion.Euler(rot);
			
				yield return null;
			} 
			while (chaoticFly || !onStartPosition);	
	
			// Sleep starts before the walk home, so the moth drifts back already asleep.
			if (gotoSleep) 
			{ 
				animations.SetStartPose( ); 
				animations.StartAnimation("sleep", true); 
			}

			// Walks home for at most 1.5 s at 2.5–5 units/s and stops within 0.12 of
			// orginalStartPos. If time runs out first, the moth stays where it is.
			if (state != State.SnottyTrap)
			{
				targetPos = orginalStartPos;
				radSpeed = UnityEngine.Random.Range(8.0f, 10.0f);
				speed = UnityEngine.Random.Range(2.5f, 5.0f);
				float walkTime = 1.5f;
				do 
				{
					walkTime -= Time.deltaTime;	
					targetAngle = Mathf.Atan2(targetPos.y - pos.y, targetPos.x - pos.x) * Mathf.Rad2Deg;
					angle = Mathf.LerpAngle(angle, targetAngle, Time.deltaTime * radSpeed);

					float magnitude = speed * Time.deltaTime;					
					dir.x = magnitude * Mathf.Cos(Mathf.Deg2Rad * (angle));
					dir.y = magnitude * Mathf.Sin(Mathf.Deg2Rad * (angle));
					pos += dir;
					gameObject.transform.localPosition = pos;
					float distance = Globals.Vector3DistanceXY(pos, targetPos);
					if (distance < 0.12f) { break; }
					Vector3 rot = Vector3.zero;
					rot.z = angle;
					gameObject.transform.localRotation = Quaternion.Euler(rot);
				
					yield return null;
				} 
				while (walkTime > 0.0f);	
			}
		}
	}

	/// <summary>
	/// Once set, later trap entries teleport the parent to the trap instead of starting new
	/// flights.
	/// </summary>
	[SerializeThis]
	public bool 	inSnottyTrap = false;

	private GameObject myStandHelper;
	[SerializeThis]
	private int 	stage = 0;
	/// <summary>
	/// Stops TimerSequenceCoroutine from running twice at once.
	/// </summary>
	private bool 	timerInProgress = false;
	private float 	minTimeout = 0.0f;
	[SerializeThis]
	private bool	inTrap = false;

	[SerializeThis]
	public List<Moth> moths = new List<Moth>();
	/// <summary>
	/// The dog barks from at most this XY distance and walks closer if it is farther away.
	/// </summary>
	private static float barkingDistance = 4.0f;

	#region logic
	/// <summary>
	/// Registered on onLogic. end stays true only when no moth is outside SnottyTrap, which is also
	/// the case for an empty list.
	/// </summary>
	private void OnLogic()
	{
		bool end = true;
		foreach (Moth m in moths) 
		{
			if (m.state != State.SnottyTrap) 
			{
				end = false;
			}
		}

		if (end && !inTrap)
		{
			inTrap = true;
			// inTrap is set here, so only one delayed save is queued.
			StartCoroutine(SaveGameAfterDelay());
		}
	}
	#endregion
	#region state_machine
	/// <summary>
	/// Snaps the moths to the parent's origin, flies them with a 0.5 s take-off, and starts the
	/// timer that can advance or abandon the lure.
	/// </summary>
	private void LightWindowAttracted_Enter() 
	{
		foreach (Moth m in moths)
		{ 
			m.gameObject.transform.localPosition = Vector3.zero;
		}
		StartCoroutine(FlyToSequenceCoroutine(scene.globalHelpers["MothWindow"].transform.localPosition, false, 0.5f));
		StartCoroutine(TimerSequenceCoroutine());
	}
	
	private void LightBulbAttracted_Enter() 
	{
		StartCoroutine(FlyToSequenceCoroutine(scene.globalHelpers["MothLightBulb"].transform.localPosition, false));
	}
	
	private void Return_Enter() 
	{		
		StartCoroutine(FlyToSequenceCoroutine(scene.globalHelpers["MothStart"].transform.localPosition, true));
	}

	private void SnottyTrap_Enter() 
	{
		if (!inTrap)
		{
			StartCoroutine(SnottyTrapSequenceCoroutine(scene.globalHelpers["MothSnottyTrap"].transform.localPosition));
		}
	}

	public void TurnOffLightEvent()
	{
	}
	#endregion

	/// <summary>
	/// After a 2 s minimum, polls each frame: window to lamp once the lamp is lit, lamp to trap
	/// once the mound is lit by the head. The window state has its own 5 s budget counted from the
	/// start, so the lamp must be lit between 2 and 5 s after the shriek or the swarm returns.
	/// </summary>
	private IEnumerator TimerSequenceCoroutine()
	{
		if (timerInProgress) { yield break; }
	
		foreach (Moth m in moths)
		{
			// Each moth shrieks at a random 0.4–0.6 speed so they fall out of sync.
			m.animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
			m.animations.StartAnimation("shriek");
		}

		timerInProgress = true;
		float minimumWaitTime = 2.0f;
		float windowTimeOut = 5.0f;
		minTimeout = minimumWaitTime;
		while (true)
		{
			minTimeout -= Time.deltaTime;
			if (minTimeout < 0.0f)
			{
				switch ((State)GetState())
				{
				case State.LightWindowAttracted:
				
					if (item_5_02_Lamp.lighting)
					{
						minTimeout = minimumWaitTime;
						ChangeState(State.LightBulbAttracted);
					}
					break;

				case State.LightBulbAttracted:
				
					if (item_5_02_SnotMoundRight.globalLightedByHead)
					{
						minTimeout = minimumWaitTime;
						ChangeState(State.SnottyTrap);
						timerInProgress = false;
						yield break;
					}
					break;
				}
			}

			if ((State)GetState() == State.LightWindowAttracted)
			{
				windowTimeOut -= Time.deltaTime;
				if (windowTimeOut < 0.0f)
				{
					ChangeState(State.Return);
					timerInProgress = false;
					yield break;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Starts every moth's flight, waits out the take-off delay, then eases the parent over 0.2 s
	/// per XY unit (10 units takes 2 s). On a return it clears chaoticFly so the moths settle, then
	/// waits 2.2 s and re-enables interaction.
	/// </summary>
	private IEnumerator FlyToSequenceCoroutine(Vector3 target, bool gotoStart, float delay = 0.0f)
	{
		Globals.bubblesManager.StopBubble("image_5_02_thought_moths");

		if (!gotoStart) 
		{
			transform.localPosition = Globals.Vector3WithZ(transform.localPosition, target.z);
		}
	
		foreach (Moth m in moths)
		{
			StartCoroutine(m.ChaoticFlySequenceCoroutine(gotoStart, delay));
		}

		yield return new WaitForSeconds(delay);

		Vector3 start = transform.localPosition;

		float time = 0.0f;
		float flyTime = Globals.Vector3DistanceXY(start, target) * 0.2f;
		do
		{
			time += Time.deltaTime;
			Vector3 p = start + ( target - start ) * iTween.easeInOutSine(0.0f, 1.0f, time / flyTime);
			transform.localPosition = p;

			foreach (Moth m in moths)
			{
				m.globalTarget = target;
			}
			yield return null;
		} 
		while (time < flyTime);
	
		if (gotoStart) 
		{
			foreach (Moth m in moths)
			{
				m.chaoticFly = false;
			}
			yield return new WaitForSeconds(2.2f);
			Enable();
		}
		else { transform.localPosition = Globals.Vector3WithZ(transform.localPosition, target.z); }
	}
		
	/// <summary>
	/// Only the first entry starts moth flights. Interaction is disabled, the parent moves linearly
	/// at 0.3 s per unit, and the trapped animation loop starts for each moth.
	/// </summary>
	private IEnumerator SnottyTrapSequenceCoroutine(Vector3 target)
	{
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint03_moths_to_bulbboy");
		if (!inSnottyTrap) 
		{ 
			foreach (Moth m in moths)
			{
				StartCoroutine(m.ChaoticFlySequenceCoroutine(false, 0.0f));
			}
		}
		else
		{
			transform.position = target;
		}

		inSnottyTrap = true;

		Disable();
		Vector3 start = transform.position;
		start.z = target.z;

		float time = 0.0f;
		float flyTime = Globals.Vector3DistanceXY(start, target) * 0.3f;
		foreach (Moth m in moths)
		{
			StartCoroutine(m.TrappedAnimationSequenceCoroutine());
		}
		do
		{
			time += Time.deltaTime;
			Vector3 p = start + ( target - start ) * iTween.linear(0.0f, 1.0f, time / flyTime);
			transform.position = p;

			foreach (Moth m in moths)
			{
				m.globalTarget = target;
			}

			foreach (Moth m in moths)
			{
				// Stops moving the parent as soon as any moth has cleared chaoticFly, for example
				// after hitting the mound.
				if (m.chaoticFly == false) { yield break; }
			}
			yield return null;
		} 
		while (time < flyTime);
	}
		
	/// <summary>
	/// goTo is +1 when the moths are right of the dog. Beyond barkingDistance, the helper is placed
	/// that far from the moths toward the dog, facing by the sign of scale.x, and returned as the
	/// walk target. Otherwise the dog turns and barks at once.
	/// </summary>
	public override GameObject GetStandHelper()
	{
		if (CursorManager.pinnedItem != null)
		{
			Globals.bulbBoy.BetterNot(this, "", "");
			return null;
		}
		
		int goTo;
		if (transform.position.x > Globals.mothdog.transform.position.x)
		{
			goTo = +1;
		}
		else
		{
			goTo = -1;
		}

		float distance = Globals.Vector3DistanceXY(Globals.mothdog.transform.position, transform.position);
		if (distance > npc_5_02_Moths.barkingDistance)
		{
			Vector3 dir = Globals.mothdog.transform.position - transform.position;
			dir.Normalize();
			dir.z = 0.0f;
			myStandHelper.transform.position = transform.position + ( npc_5_02_Moths.barkingDistance * dir);
			Vector3 s = myStandHelper.transform.localScale;
			s.x = goTo;
			myStandHelper.transform.localScale = s;
			return myStandHelper;
		}
		else
		{
			Globals.mothdog.moveSystem.FlipX(goTo);	
		}	

		OnTarget();
		return null;
	}
	
	private void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, BarkAnimationSequenceCoroutine());
	}
	
	/// <summary>
	/// The state change comes 0.5 s into the bark. The later wait covers only the remaining bark
	/// time.
	/// </summary>
	private IEnumerator BarkAnimationSequenceCoroutine()
	{
		Disable();
		Globals.mothdog.animations.StartAnimation("bark");
		yield return new WaitForSeconds(0.5f);
		ChangeState(State.LightWindowAttracted);
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd());
		Globals.mothdog.animations.SetStartPose();
		Globals.mothdog.animations.StartAnimation("fly_happy", true);
	}

	public override void AwakeItem()
	{
		stage = 0;
		inSnottyTrap = false;
		Initialize<State>();

		// A child of the moths, so it moves with them; GetStandHelper repositions it on each use.
		myStandHelper = new GameObject();
		myStandHelper.name = "StandHelper_Moths";
		myStandHelper.transform.parent = transform;
	}

	public override void RegisterItem()
	{
		// On a load the list comes from the save and is rebound in OnDeserialized instead.
		if (!scene.isLoadingGame)
		{                         
			foreach (GameObject m in meshes.Values)
			{
				Moth moth = new Moth();
				moth.gameObject = m;
				moth.animations = m.GetComponent<AnimationsFramework>();
				moths.Add(moth);
			}
		}

		ChangeState(State.Idle);
		onLogic += new DelegateOnLogic(OnLogic);
		onTarget += new DelegateOnTarget(OnTarget);
		onSceneStartAfterFade += new DelegateOnSceneStartAfterFade(OnSceneStartAfterFade);
	}

	/// <summary>
	/// Records home positions after the fade; ChaoticFlySequenceCoroutine returns moths to
	/// orginalStartPos.
	/// </summary>
	private void OnSceneStartAfterFade()
	{
		foreach (Moth m in moths)
		{ 
			m.orginalStartPos = m.gameObject.transform.localPosition;
			m.orginalRoation = m.gameObject.transform.rotation.eulerAngles;
			StartCoroutine(m.StartSequenceCoroutine());
		}
	}

	private IEnumerator SaveGameAfterDelay()
	{
		yield return new WaitForSeconds(2.0f);
		Globals.SaveGame("TrapMoths");
		yield return null;
	}
	/// <summary>
	/// Pairs saved moths with meshes by index, so it needs at least as many saved moths as meshes.
	/// It restarts the sleep loop, restores the trap pose if inTrap is set, and then releases the
	/// fade block.
	/// </summary>
	private void OnDeserialized()
	{
		int i = 0;
		foreach (GameObject m in meshes.Values)
		{
			Moth moth = moths[i];
			moth.gameObject = m;
			moth.animations = m.GetComponent<AnimationsFramework>();
			i++;
			StartCoroutine(moth.StartSequenceCoroutine());
		}

		if (inTrap)
		{
			ChangeState(State.SnottyTrap);

			foreach (Moth m in moths)
			{
				StartCoroutine(m.TrappedAnimationSequenceCoroutine());
				m.globalTarget = scene.globalHelpers["MothSnottyTrap"].transform.localPosition;
			}
		}

		FadeManager.blockFadeManager = false;
	}
}
