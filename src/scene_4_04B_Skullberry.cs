/*
 * Runs a subscene in which the bulb boy arrives through a pipe. On the first fade-in it hides the
 * spider bulb boy and tries to load a save. If nothing loads, it plays the start sequence: the
 * light goes out, the pipe animates, pipe events spawn the bulb boy and switch the pot, the
 * tangled mothdog acts, and the game is saved. After a load, OnDeserialized restores the same
 * state. FinalSequenceCoroutine runs the watering can and kills the Skullberry.
 */
using UnityEngine;
using System.Collections;

public class scene_4_04B_Skullberry : SubGameScene
{
	/// <summary>
	/// Public, but AwakeScene overwrites these with objects found by name.
	/// </summary>
	public BulbBoy bulbBoySpider;
	
	public GameObject rollColliders;
	public GameObject jumpColliders;
	
	AnimationsFramework pipeAnimations;
	
	public override void AwakeScene()
	{
		bulbBoySpider = GameObject.Find("BulbBoySpider_4_04B").GetComponent<BulbBoy>();
		
		rollColliders = transform.FindChild("RollColliders").gameObject;
		jumpColliders = transform.FindChild("JumpColliders").gameObject;
		
		// Roll colliders start active and jump colliders inactive.
		rollColliders.SetActive(true);
		jumpColliders.SetActive(false);
		
		pipeAnimations = transform.FindChild("Background").FindChild("Mesh").FindChild("spine_4_04B_pipe").GetComponent<AnimationsFramework>();
	}
	public IEnumerator StartSequenceCoroutine()
	{
		Globals.bulbBoy.lightManager.StartFadeOut(0, iTween.EaseType.linear, 0);
		// Both callbacks are added only here, and this coroutine runs only on a first fade-in that
		// is not a load.
		pipeAnimations.AddEventCallback("spawn_bulbboy", SpawnBulbBoyEvent);
		pipeAnimations.AddEventCallback("switch_mask", items["HangingPot"].GetComponent<item_4_04B_HangingPot>().SwitchPotEvent);
		
		// The bulb boy stays invisible and has no gravity until SpawnBulbBoySequenceCoroutine
		// restores both.
		Globals.bulbBoy.animations.meshRenderer.enabled = false;
		Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0;
		
		pipeAnimations.StartAnimation("idle", true, TrackSectionID.MainTrack);
		// A zero wait gives one frame between idle and comes.
		yield return new WaitForSeconds(0);
		pipeAnimations.StartAnimation("comes", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(1.8f);
		Globals.bulbBoy.lightManager.StartFadeIn(0.5f, iTween.EaseType.linear, 1.3f);
		// Points the head helper at the pipe light; the spawn coroutine clears it with null.
		Globals.bulbBoy.UpdateHeadHelper(globalHelpers["PipeLightHelper"]);
		yield return new WaitForSeconds(pipeAnimations.DurationToAnimationEnd(0));
		// The spawn event sets z to -0.6 during "comes"; once "comes" ends, this sets it to -1.
		pipeAnimations.transform.position = Globals.Vector3WithZ(pipeAnimations.transform.position, -1);
		
		Globals.bulbBoy.animations.StartAnimation("mothdog_cute", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.SetStartPose();
		
		npc_4_04B_Mothdog mothdog = npcs["Mothdog"].GetComponent<npc_4_04B_Mothdog>();
		mothdog.animations.StartAnimation("tangled_bark", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(mothdog.animations.DurationToAnimationEnd(0));
		// The bark plays twice, each time waited out.
		mothdog.animations.StartAnimation("tangled_bark", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(mothdog.animations.DurationToAnimationEnd(0));
		mothdog.animations.SetStartPose();
		mothdog.animations.StartAnimation("tangled_twitch", true, TrackSectionID.MainTrack);
		// tangled_twitch loops, so only its first pass is waited before idle replaces it.
		yield return new WaitForSeconds(mothdog.animations.DurationToAnimationEnd(0));
		mothdog.animations.SetStartPose();
		mothdog.animations.StartAnimation("tangled_idle", true, TrackSectionID.MainTrack);
		
		yield return new WaitForSeconds(0.75f);
		// This save is the one BeginToFadeIn loads on later entries.
		Globals.SaveGame("AfterStartSequence");
	}
	void SpawnBulbBoyEvent()
	{
		// Started with plain StartCoroutine, without cursor management.
		StartCoroutine(SpawnBulbBoySequenceCoroutine());
	}
	IEnumerator SpawnBulbBoySequenceCoroutine()
	{
		Globals.bulbBoy.animations.meshRenderer.enabled = true;
		Globals.bulbBoy.transform.localRotation = Quaternion.identity;
		// Gravity 1.1 lets the bulb boy drop, and the head-hit sound follows 0.1 s later.
		Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 1.1f;
		pipeAnimations.transform.position = Globals.Vector3WithZ(pipeAnimations.transform.position, -0.6f);
		
		yield return new WaitForSeconds(0.1f);
		Globals.bulbBoy.GetComponent<mono_HeadHitGroundObserver>().PlayHitManual(0.9f);
		
		Globals.bulbBoy.UpdateHeadHelper(null);
	}
	public IEnumerator FinalSequenceCoroutine()
	{
		Globals.bulbBoy.animations.AddEventCallback("watering_can_inventory_remove", items["WateringCan"].GetComponent<item_4_04B_WateringCan>().RemoveFromInventory);
		Globals.bulbBoy.animations.StartAnimation("watering_can_use", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		npcs["Skullberry"].GetComponent<npc_4_04B_Skullberry>().ChangeState(npc_4_04B_Skullberry.State.Dead);
		// Holds for 10 s after the death state before the coroutine ends.
		yield return new WaitForSeconds(10);
	}
	
	void Start() 
	{
		GameSceneManager.StartSceneWithName("Subroom_Main");
	}
	public override void BeginToFadeIn()
	{
		if (firstTime)
		{
			// Both light managers get off = 0 on the first entry only.
			bulbBoySpider.lightManager.off = 0;
			Globals.bulbBoy.lightManager.off = 0;
			
			bulbBoySpider.gameObject.SetActive(false);
			// A successful load marks the scene as loading, which skips the start sequence below.
			if (Globals.LoadGame())
				isLoadingGame = true;
		}
		
		// The base fade-in runs after the loading flag is set and before the sequence starts.
		base.BeginToFadeIn();
		
		if (firstTime && !isLoadingGame)
			Globals.StartCoroutineWithCursorManagement(this, StartSequenceCoroutine());
	}
	
	public override void Logic()
	{
	}
	
	/// <summary>
	/// Repeats the spawn coroutine's setup and the pipe's switch_mask event for a loaded game.
	/// </summary>
	void OnDeserialized()
	{
		Globals.bulbBoy.animations.meshRenderer.enabled = true;
		Rigidbody2D bbody = Globals.bulbBoy.GetComponent<Rigidbody2D>();
		// The rotation and gravity reset are skipped if the bulb boy has no Rigidbody2D.
		if (bbody != null)
		{
			Globals.bulbBoy.transform.localRotation = Quaternion.identity;
			Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 1.1f;
		}
		
		items["HangingPot"].GetComponent<item_4_04B_HangingPot>().SwitchPotEvent();
	}
}
