/*
 * Subscene with the enemy inside the tongue. Fade-in freezes the bulb boy, shows the effort cursor
 * and starts an idle loop that picks the enemy's eye animation from progress. Once progress
 * reaches 1, the loop hands over to a death sequence. That sequence marks the enemy defeated,
 * plays the bulb boy tongue's happy animations and shakes the camera. Spit effects for hits come
 * from a child SpitParticleManager.
 */
using System.Collections;
using UnityEngine;

public class scene_5_05B_C_Tongue : SubGameScene
{
	/// <summary>
	/// Serialized with the scene, and set as the first step of the death sequence.
	/// </summary>
	[SerializeThis]
	public bool evilDefeated;

	private CC_HueSaturationValue hsv;

	private AnimationsFramework animationsEvil;

	private mono_5_05B_C_SpitParticleManager spitParticleManager;

	private float progress;

	private LightManager lightManager;

	private bool deathOnce;

	private bool open;

	public override void AwakeScene()
	{
		this.hsv = Globals.GetCameraHSV();
		GameObject gameObject = base.transform.FindChild("Background").FindChild("spine_5_05B_C_evil").gameObject;
		this.animationsEvil = gameObject.GetComponent<AnimationsFramework>();
		this.spitParticleManager = base.transform.FindChild("SpitParticleManager").gameObject.GetComponent<mono_5_05B_C_SpitParticleManager>();
		this.lightManager = base.transform.FindChild("Light").GetComponent<LightManager>();
	}

	private void Start()
	{
		this.lightManager.StartShock(0.85f, 1.1f, 0f);
	}

	private void DeathEvent()
	{
		// Makes sure game over starts only once, even if the death event fires again.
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
		this.animationsEvil.StartAnimation("eye_hit_mix", false, 3, true);
		mono_5_05B_C_SpitParticle spitParticle = this.spitParticleManager.GetSpitParticle();
		// If every particle in the pool is busy, the hit shows no spit.
		if (spitParticle != null)
		{
			spitParticle.StartSpitParticle(this.globalHelpers["EyeSpitHelper"].transform.position);
		}
	}

	public override void BeginToFadeIn()
	{
		Globals.bulbBoy.StopMove(true);
		CursorManager.effortCursor = true;
		base.BeginToFadeIn();
		base.StartCoroutine(this.EvilIdleSequenceCoroutine());
	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
	}

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
	}

	public override void OnRestarted()
	{
	}

	private IEnumerator StartBeatingSequenceCoroutine()
	{
		this.animationsEvil.StartAnimation("veintx_mix", true, 5, true);
		this.animationsEvil.StartAnimation("idle", true, 4, true);
		this.animationsEvil.StartAnimation("heart_beat", false, 2, true);
		while (true)
		{
			// Plays the heart beat again every 4 seconds for as long as the coroutine runs.
			yield return new WaitForSeconds(4f);
			this.animationsEvil.StartAnimation("heart_beat", false, 2, true);
		}
	}

	private IEnumerator EvilIdleSequenceCoroutine()
	{
		this.animationsEvil.StartAnimation("idle", true, 1, true);
		// Starting at 0 guarantees the first pass starts an eye animation, because the computed
		// level is always at least 1.
		int idleLevelOld = 0;
		while (true)
		{
			// Turns progress into levels 1 to 3. For example, 0 gives 1, 0.34 gives 2 (2.02
			// truncated) and 0.67 gives 3 (3.01 truncated). The layer-9 eye animation only changes
			// when the level changes.
			int idleLevel = (int)(this.progress * 3f + 1f);
			if (this.progress >= 1f)
			{
				break;
			}
			if (idleLevel != idleLevelOld)
			{
				this.animationsEvil.StartAnimation("eye" + idleLevel + "_idle", true, 9, true);
			}
			idleLevelOld = idleLevel;
			yield return null;
		}
		// Stops the eye animations on layer 9 before the mouth idle and the death sequence begin.
		this.animationsEvil.StopAnimations(9);
		this.animationsEvil.StartAnimation("mouth_idle", true, 4, true);
		base.StartCoroutine(this.EvilDeathSequenceCoroutine());
	}

	private void EndSceneEvent()
	{
		// Hands control back to the main scene.
		GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().ReturnFromInside();
	}

	private IEnumerator EvilDeathSequenceCoroutine()
	{
		this.evilDefeated = true;
		this.animationsEvil.StartAnimation("death_start", false, 6, true);
		// Waits for the layer-0 animation to end, then pauses two more seconds before the bulb boy
		// tongue reacts.
		yield return new WaitForSeconds(this.animationsEvil.DurationToAnimationEnd(0));
		yield return new WaitForSeconds(2f);
		npc_5_05B_C_BulbBoyTongue bulbboyTongue = this.npcs["BulbBoyTongue"].GetComponent<npc_5_05B_C_BulbBoyTongue>();
		bulbboyTongue.animations.SetStartPose();
		bulbboyTongue.animations.StartAnimation("happy_start", false, 0, true);
		yield return new WaitForSeconds(bulbboyTongue.animations.DurationToAnimationEnd(0));
		bulbboyTongue.animations.SetStartPose();
		bulbboyTongue.animations.StartAnimation("happy_loop", true, 0, true);
		yield return new WaitForSeconds(4f);
		this.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 3.5f);
	}

	public override void Logic()
	{
	}
}
