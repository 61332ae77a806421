/*
 * The tongue subscene that drives npc_5_05B_C_BulbBoyTongue. It exposes the shared progress,
 * idleLevel, spit pool and enemy animation. Fade-in flags insideSubsceneC on the main scene, turns
 * the camera red, switches the music and starts EvilIdleSequenceCoroutine. That coroutine maps
 * progress to idleLevel each frame and forces a spit attack when the level changes to 2 or 3.
 * Reaching progress 1 runs the death sequence, whose end_scene animation event hands control back
 * to the main scene. Fade-out clears the flag.
 */
using System.Collections;
using UnityEngine;

public class scene_5_05B_C_Tongue2 : SubGameScene
{
	[SerializeThis]
	public bool evilDefeated;

	private CC_HueSaturationValue hsv;

	public mono_5_05B_C_SpitParticleManager spitParticleManager;

	private npc_5_05B_C_BulbBoyTongue bulbBoyTongue;

	public AnimationsFramework animationsEvil2;

	private AnimationsFramework animationsHeart2;

	/// <summary>
	/// Raised by 0.006 for each tongue hit, kept at zero or above by the idle loop, and ends the
	/// fight when it reaches 1.
	/// </summary>
	public float progress;

	/// <summary>
	/// Read by the tongue's UpdateAttackCoefficients. It is 4 on the frame progress reaches 1, and
	/// that function ignores this value.
	/// </summary>
	public int idleLevel;

	private LightManager lightManager;

	public override void AwakeScene()
	{
		this.hsv = Globals.GetCameraHSV();
		this.bulbBoyTongue = this.npcs["BulbBoyTongue"].GetComponent<npc_5_05B_C_BulbBoyTongue>();
		GameObject gameObject = base.transform.FindChild("Background").FindChild("spine_5_05B_C_evil").gameObject;
		this.animationsEvil2 = gameObject.GetComponent<AnimationsFramework>();
		this.animationsHeart2 = base.transform.FindChild("Background").FindChild("spine_5_05B_C_heart").GetComponent<AnimationsFramework>();
		this.spitParticleManager = base.transform.FindChild("SpitParticleManager").gameObject.GetComponent<mono_5_05B_C_SpitParticleManager>();
		this.lightManager = base.transform.FindChild("Light").GetComponent<LightManager>();
	}

	private void Start()
	{
		this.lightManager.StartShock(0.85f, 1.1f, 0f);
		// The end_scene callback is registered here so the death animation can return the player
		// to the main scene.
		this.animationsEvil2.AddEventCallback("end_scene", new AnimationsFramework.DelegateOnEvent(this.EndSceneEvent));
	}

	public override void BeginToFadeIn()
	{
		Globals.bulbBoy.StopMove(true);
		GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().insideSubsceneC = true;
		base.BeginToFadeIn();
		base.StartCoroutine(this.EvilIdleSequenceCoroutine());
		Globals.SetCameraRed(this.hsv);
		Globals.soundSystem.StopMusic();
		base.StartCoroutine(GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().PlayMusic2SequenceCoroutine());
	}

	public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
	{
		GameSceneManager.GetSceneWithName("Subroom_Main").GetComponent<scene_5_05B_Main>().insideSubsceneC = false;
		base.BeginToFadeOut(nextScene, bbReverseAnim);
	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
	}

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
		CursorManager.showCursor = true;
		// The game is saved only after the fade-in has completed.
		Globals.SaveGame("InsideTongueSubscene");
	}

	private IEnumerator StartBeatingSequenceCoroutine()
	{
		this.animationsEvil2.StartAnimation("veintx_mix", true, 5, true);
		this.animationsHeart2.StartAnimation("veintx_mix", true, 5, true);
		this.animationsEvil2.StartAnimation("heart_beat", false, 2, true);
		this.animationsHeart2.StartAnimation("heart_beat", false, 2, true);
		while (true)
		{
			yield return new WaitForSeconds(4f);
			this.animationsEvil2.StartAnimation("heart_beat", false, 2, true);
			this.animationsHeart2.StartAnimation("heart_beat", false, 2, true);
		}
	}

	private IEnumerator EvilIdleSequenceCoroutine()
	{
		this.animationsHeart2.StartAnimation("idle", true, 4, true);
		this.animationsEvil2.StartAnimation("idle", true, 4, true);
		this.idleLevel = 1;
		int idleLevelOld = this.idleLevel;
		// Each fade-in resets progress to 0.16, which is level 1 (1.48 truncated), so the fight
		// always restarts from the beginning.
		this.progress = 0.16f;
		while (true)
		{
			this.idleLevel = (int)(this.progress * 3f + 1f);
			if (this.progress >= 1f)
			{
				break;
			}
			if (this.idleLevel != idleLevelOld)
			{
				this.animationsEvil2.StartAnimation("eye" + this.idleLevel + "_idle", true, 9, true);
				// Any change that lands on level 2 or 3 forces an immediate spit attack. A change
				// back to level 1 does not.
				if (this.idleLevel != 1)
				{
					this.bulbBoyTongue.forceAttack = true;
				}
			}
			idleLevelOld = this.idleLevel;
			yield return null;
			// Clamped after the yield so a change to progress made during the frame cannot leave
			// it negative.
			if (this.progress < 0f)
			{
				this.progress = 0f;
			}
		}
		this.animationsEvil2.StopAnimations(9);
		base.StartCoroutine(this.EvilDeathSequenceCoroutine());
	}

	private void EndSceneEvent()
	{
		GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().ReturnFromInside();
	}

	private IEnumerator EvilDeathSequenceCoroutine()
	{
		CursorManager.showCursor = false;
		CursorManager.effortCursor = false;
		// The tongue is disabled and the cursor hidden before the death animations, so no more
		// clicks or spit attacks happen.
		this.bulbBoyTongue.Disable();
		this.evilDefeated = true;
		base.StartCoroutine(Globals.MusicChangeVolume(SoundSystem.music2, 0f, 1f));
		this.animationsEvil2.StartAnimation("death_start", false, 6, true);
		this.animationsHeart2.StartAnimation("death_start", false, 6, true);
		// The bulb boy tongue's happy animation waits until the enemy's layer-0 animation has
		// ended.
		yield return new WaitForSeconds(this.animationsEvil2.DurationToAnimationEnd(0));
		this.bulbBoyTongue.animations.StartAnimation("happy_start", false, 0, true);
		yield return new WaitForSeconds(this.bulbBoyTongue.animations.DurationToAnimationEnd(0));
		this.bulbBoyTongue.animations.SetStartPose();
		this.bulbBoyTongue.animations.StartAnimation("happy_loop", true, 0, true);
		yield return new WaitForSeconds(5f);
		// Two camera shakes run in a row, with larger values in the second call.
		this.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 2f);
		yield return new WaitForSeconds(2f);
		this.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.1f, 4f);
	}

	public override void Logic()
	{
	}
}
