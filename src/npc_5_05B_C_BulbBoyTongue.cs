/*
 * Click-driven state machine for the bulb boy's tongue, fighting an enemy that spits seeds. Clicks
 * made with the effort cursor or a pad either open a closed tongue or queue another attack. Each
 * _Enter coroutine plays its animation, then uses clickInQueue to choose the next state, so steady
 * clicking keeps the tongue attacking. Animation events update the shared scene progress and the
 * open flag. OnLogic rolls for enemy spit attacks with odds set by the scene's idleLevel, and a
 * seed that lands while the tongue is open kills the bulb boy.
 */
using System;
using System.Collections;
using UnityEngine;

public class npc_5_05B_C_BulbBoyTongue : AItem
{
	private enum State
	{
		Closed,
		Opening,
		Attacking,
		AttackingFast,
		AttackLoop,
		AttackEnding,
		AttackEndingFast,
		ClosedByHit,
		Closing,
		Killed
	}

	private scene_5_05B_C_Tongue2 tongueScene;

	private AnimationsFramework evilAnimations;

	/// <summary>
	/// These prepare-time and chance values only hold until UpdateAttackCoefficients runs inside
	/// the first spit attack, so the first probability roll always uses 0.1.
	/// </summary>
	private float minPrepareTime = 3f;

	private float maxPrepareTime = 3f;

	private float attackProbability = 0.1f;

	/// <summary>
	/// The looping death animation can raise the death event more than once, and this flag makes
	/// game over start only once.
	/// </summary>
	private bool deathOnce;

	/// <summary>
	/// Set by the open and close animation events. While true, an incoming seed kills the bulb boy
	/// instead of failing.
	/// </summary>
	private bool open;

	/// <summary>
	/// Set when a spit attack begins and cleared only by SeedAttackingFailedSequenceCoroutine.
	/// While set, no new attack starts and the roll timer stops.
	/// </summary>
	private bool spitAttackingInProgress;

	/// <summary>
	/// Set in Killed_Enter and never cleared in this class. It stops every state coroutine from
	/// chaining onward and makes OnLogic ignore input.
	/// </summary>
	private bool killBulbboyInProgress;

	/// <summary>
	/// Seconds the tongue has been open without a break. It goes back to zero on any frame where it
	/// is closed.
	/// </summary>
	private float attackingTime;

	/// <summary>
	/// Records a click that arrives while the tongue is not Closed. The running state coroutine
	/// reads it to pick the next state.
	/// </summary>
	private bool clickInQueue;

	/// <summary>
	/// Collects frame time until it passes 0.5 seconds, at which point one spit roll is made.
	/// </summary>
	private float timeToAttackProbabilityCheck;

	/// <summary>
	/// Public, and set by the scene when idleLevel changes to 2 or 3. It skips both the timer and
	/// the roll for the next attack.
	/// </summary>
	public bool forceAttack;

	private void DeathEvent()
	{
		if (!this.deathOnce)
		{
			this.deathOnce = true;
			Globals.bulbBoy.StartCoroutine(Globals.bulbBoy.StartGameOverSequenceCoroutine());
		}
	}

	private void CloseEvent()
	{
		this.open = false;
	}

	private void OpenEvent()
	{
		this.open = true;
	}

	private void HitEvent()
	{
		// Each hit adds 0.006 to progress. Starting from the scene's 0.16, about (1 - 0.16) /
		// 0.006 = 140 hits bring progress to 1 and defeat the enemy.
		this.tongueScene.progress += 0.006f;
		this.tongueScene.animationsEvil2.StartAnimation("eye_hit_mix", false, 3, true);
		mono_5_05B_C_SpitParticle spitParticle = this.tongueScene.spitParticleManager.GetSpitParticle();
		// The pool returns null when all particles are busy, and in that case the hit simply shows
		// no spit.
		if (spitParticle != null)
		{
			spitParticle.StartSpitParticle(this.scene.globalHelpers["EyeSpitHelper"].transform.position);
		}
	}

	private void Closed_Enter()
	{
		this.animations.StartAnimation("close_loop", false, 0, true);
	}

	private IEnumerator Opening_Enter()
	{
		this.animations.StartAnimation("close_reverse", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		// No attack follows the opening if the bulb boy is dying or the enemy is already defeated.
		// A click queued during the opening picks the fast start.
		if (!this.killBulbboyInProgress && !this.tongueScene.evilDefeated)
		{
			if (this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.AttackingFast);
			}
			else
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Attacking);
			}
		}
		// Consumes the click that decided this transition, so it cannot also steer the next state.
		this.clickInQueue = false;
	}

	private IEnumerator Attacking_Enter()
	{
		this.animations.StartAnimation("attack_start", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		if (!this.killBulbboyInProgress)
		{
			if (this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.AttackLoop);
			}
			else
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.AttackEnding);
			}
		}
		this.clickInQueue = false;
	}

	private IEnumerator AttackingFast_Enter()
	{
		this.animations.StartAnimation("attack_start_fast", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		if (!this.killBulbboyInProgress)
		{
			if (this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.AttackLoop);
			}
			else
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.AttackEnding);
			}
		}
		this.clickInQueue = false;
	}

	private IEnumerator AttackLoop_Enter()
	{
		while (true)
		{
			// The queue is cleared at the start of every pass, so only a click made during this
			// pass keeps the loop going.
			this.clickInQueue = false;
			this.animations.StartAnimation("attack_loop", true, 0, true);
			yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
			if (this.killBulbboyInProgress)
			{
				yield break;
			}
			// A full pass without any click ends the attack.
			if (!this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.AttackEnding);
				yield break;
			}
		}
	}

	private IEnumerator AttackEnding_Enter()
	{
		this.animations.StartAnimation("attack_reverse_fast", false, 0, true);
		float time = this.animations.DurationToAnimationEnd(0);
		// Polls every frame instead of doing a single wait, so a click during the reverse
		// animation restarts the attack at once. The do-while runs at least one frame even when
		// the duration is zero.
		do
		{
			time -= Time.deltaTime;
			if (this.killBulbboyInProgress)
			{
				yield break;
			}
			if (this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Attacking);
				yield break;
			}
			yield return null;
		}
		while (time > 0f);
		if (!this.killBulbboyInProgress)
		{
			if (this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Attacking);
			}
			else if (!this.tongueScene.evilDefeated)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Closing);
			}
		}
		this.clickInQueue = false;
	}

	private IEnumerator Closing_Enter()
	{
		this.animations.StartAnimation("close_start", false, 0, true);
		float time = this.animations.DurationToAnimationEnd(0);
		// Uses the same per-frame polling as AttackEnding, so a click while the tongue is closing
		// reopens it right away.
		do
		{
			time -= Time.deltaTime;
			if (this.killBulbboyInProgress)
			{
				yield break;
			}
			if (this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Opening);
				yield break;
			}
			yield return null;
		}
		while (time > 0f);
		if (!this.killBulbboyInProgress)
		{
			if (this.clickInQueue)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Opening);
			}
			else if (!this.tongueScene.evilDefeated)
			{
				this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Closed);
			}
		}
		this.clickInQueue = false;
	}

	private IEnumerator SpitAttackingSequenceCoroutine()
	{
		// Only one spit attack runs at a time, and none starts once the kill has begun.
		if (!this.killBulbboyInProgress && !this.spitAttackingInProgress)
		{
			this.spitAttackingInProgress = true;
			this.UpdateAttackCoefficients();
			this.evilAnimations.StartAnimation("mouth_prepare_loop", true, 4, true);
			// Float Random.Range includes both bounds, so at idle level 3 the enemy prepares for
			// 0.7 to 1 second.
			yield return new WaitForSeconds(UnityEngine.Random.Range(this.minPrepareTime, this.maxPrepareTime));
			// The enemy may be defeated during the wait, so this is checked again before the seed
			// is fired.
			if (!this.scene.GetComponent<scene_5_05B_C_Tongue2>().evilDefeated)
			{
				this.evilAnimations.StartAnimation("mouth_attack_loop", false, 4, true);
				// The seed animation on layer 1 raises hit_by_seed, and HitBySeedEvent decides the
				// outcome.
				this.animations.StartAnimation("seed_attack", false, 1, true);
				yield return new WaitForSeconds(this.evilAnimations.DurationToAnimationEnd(4));
				if (!this.scene.GetComponent<scene_5_05B_C_Tongue2>().evilDefeated)
				{
					this.evilAnimations.StartAnimation("mouth_idle", false, 4, true);
				}
			}
		}
	}

	private void UpdateAttackCoefficients()
	{
		// Levels 1, 2 and 3 each set their own values, and any other level keeps the previous
		// ones. For example, level 2 prepares for 1.4 to 1.8 seconds and gives a 12% chance at
		// each half-second roll.
		int idleLevel = this.tongueScene.idleLevel;
		if (idleLevel != 1)
		{
			if (idleLevel != 2)
			{
				if (idleLevel == 3)
				{
					this.minPrepareTime = 0.7f;
					this.maxPrepareTime = 1f;
					this.attackProbability = 0.25f;
				}
			}
			else
			{
				this.minPrepareTime = 1.4f;
				this.maxPrepareTime = 1.8f;
				this.attackProbability = 0.12f;
			}
		}
		else
		{
			this.minPrepareTime = 3f;
			this.maxPrepareTime = 3.5f;
			this.attackProbability = 0.05f;
		}
	}

	private IEnumerator SeedAttackingFailedSequenceCoroutine()
	{
		this.animations.StartAnimation("seed_failed", false, 1, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		// Clearing the flag restarts the roll timer and allows the next spit attack.
		this.spitAttackingInProgress = false;
	}

	private void HitBySeedEvent()
	{
		// If the enemy is already defeated, the mouth just goes idle. An open tongue means death.
		// A closed tongue makes the seed fail.
		if (this.tongueScene.evilDefeated)
		{
			this.evilAnimations.StartAnimation("mouth_idle", true, 4, true);
		}
		else if (this.open)
		{
			this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Killed);
		}
		else
		{
			Globals.StartCoroutineWithCursorManagement(this, this.SeedAttackingFailedSequenceCoroutine());
		}
	}

	private IEnumerator Killed_Enter()
	{
		// The cursor is hidden and the kill flag is set before any wait, so state coroutines still
		// running stop chaining and OnLogic ignores clicks.
		CursorManager.showCursor = false;
		CursorManager.effortCursor = false;
		this.evilAnimations.StartAnimation("mouth_idle", true, 4, true);
		this.killBulbboyInProgress = true;
		// Lets the current layer-0 animation finish before resetting the pose and starting the
		// death animations.
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.animations.SetStartPose();
		this.animations.StartAnimation("seed_off", false, 1, true);
		this.animations.StartAnimation("death_start", false, 0, true);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.animations.StartAnimation("death_loop", true, 0, true);
	}

	private void OnLogic()
	{
		// Runs only while this subscene is the active one and the enemy is undefeated. Otherwise
		// any queued click is dropped so it cannot carry over.
		if (GameSceneManager.actualSubScene == this.tongueScene && !this.tongueScene.evilDefeated)
		{
			if (this.killBulbboyInProgress)
			{
				return;
			}
			if (InputManager.clickDown)
			{
				// Clicks count only with the effort cursor shown or when a pad is in use.
				if (CursorManager.effortCursor || UserInterfaceManager.playerUsingPad)
				{
					if ((npc_5_05B_C_BulbBoyTongue.State)this.GetState() == npc_5_05B_C_BulbBoyTongue.State.Closed)
					{
						this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Opening);
					}
					else
					{
						this.clickInQueue = true;
					}
				}
			}
			if (!this.spitAttackingInProgress)
			{
				this.timeToAttackProbabilityCheck += Time.deltaTime;
			}
			// A roll is drawn every frame but only used at a check. The value is 0 to 99, so a
			// chance of 0.25 passes on 25 of the 100 values.
			int num = UnityEngine.Random.Range(0, 100);
			if (this.forceAttack || this.timeToAttackProbabilityCheck > 0.5f)
			{
				this.timeToAttackProbabilityCheck = 0f;
				if (this.forceAttack || (float)num < this.attackProbability * 100f)
				{
					this.forceAttack = false;
					// No spit attack starts while progress is zero, even one that was forced.
					if (this.tongueScene.progress > 0f)
					{
						base.StartCoroutine(this.SpitAttackingSequenceCoroutine());
					}
				}
			}
			if (this.open)
			{
				this.attackingTime += Time.deltaTime;
			}
			else
			{
				this.attackingTime = 0f;
			}
		}
		else
		{
			this.clickInQueue = false;
		}
	}

	public override void AwakeItem()
	{
		this.Initialize<npc_5_05B_C_BulbBoyTongue.State>();
	}

	private void OnOver()
	{
		// The effort cursor is turned off whenever the inventory is even partly shown.
		if (InventoryManager.inventoryShowing.GetProgress() > 0f)
		{
			CursorManager.effortCursor = false;
		}
		else
		{
			CursorManager.effortCursor = true;
		}
	}

	private void OnStart()
	{
		this.bulbBoyToInteract = Globals.bulbBoy;
	}

	public override void RegisterItem()
	{
		// Looks up the scene and the enemy's animation before OnLogic and the event handlers can
		// need them. The tongue starts in Closed.
		this.tongueScene = this.scene.GetComponent<scene_5_05B_C_Tongue2>();
		this.evilAnimations = this.tongueScene.transform.FindChild("Background").FindChild("spine_5_05B_C_evil").GetComponent<AnimationsFramework>();
		this.animations.AddEventCallback("hit", new AnimationsFramework.DelegateOnEvent(this.HitEvent));
		this.animations.AddEventCallback("hit_by_seed", new AnimationsFramework.DelegateOnEvent(this.HitBySeedEvent));
		this.animations.AddEventCallback("death", new AnimationsFramework.DelegateOnEvent(this.DeathEvent));
		this.animations.AddEventCallback("open", new AnimationsFramework.DelegateOnEvent(this.OpenEvent));
		this.animations.AddEventCallback("close", new AnimationsFramework.DelegateOnEvent(this.CloseEvent));
		this.ChangeState(npc_5_05B_C_BulbBoyTongue.State.Closed);
		this.onLogic += new AItem.DelegateOnLogic(this.OnLogic);
		this.onOver += new AItem.DelegateOnOver(this.OnOver);
		this.onSceneStart += new AItem.DelegateOnSceneStart(this.OnStart);
	}
}
