/*
 * Toilet scene trigger. Targeting runs one scripted sequence: the bowl opens, the hero strains,
 * the farting manager is deactivated, and fear builds through light-fear calls, flush shakes and
 * camera thrill until Poopess emerges and screams. toiletState is serialized at each bowl change,
 * so RestoreCoroutine can replay the matching bowl animation after loading. The NiceOpen and
 * PoopesComes states also set the static silverfish flag. The bowl ends the sequence disabled,
 * with the hero back in the start pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class item_2_04_ToiletBowl : AItem {

	/// <summary>
	/// NiceClosed is the enum's first value, so it is the state of a save that never used the
	/// toilet.
	/// </summary>
	public enum ToiletAnimationState {
		NiceClosed,
		NiceOpen,
		PoopesComes
	}


	[SerializeThis]
	ToiletAnimationState toiletState;

	public item_2_04_ToiletBowl() 
	{
		
	}

	public override void AwakeItem()
	{
		
	}

	public void OnTarget() 
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}

	public IEnumerator TargetSequenceCoroutine() 
	{
		// The toilet hint dream is forgotten as soon as the toilet is used.
		Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint0_use_toilet");

		animations.StartAnimation("nice_open");
		// Saved right as the open animation starts, so a save during the sequence restores an open
		// bowl.
		toiletState = ToiletAnimationState.NiceOpen;

		Globals.bulbBoy.animations.StartAnimation("toilet_start");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

		// The effort animation plays twice, each followed by a 0.8 s pause.
		Globals.bulbBoy.animations.StartAnimation("toilet_sit_effort");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		yield return new WaitForSeconds(0.8f);
		Globals.bulbBoy.animations.StartAnimation("toilet_sit_effort");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		yield return new WaitForSeconds(0.8f);

		scene.items["FartingManager"].GetComponent<item_2_04_FartingManager>().ChangeState(item_2_04_FartingManager.State.Disactivated);
		Globals.bulbBoy.animations.StartAnimation("toilet_sit_happy");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

		Globals.bulbBoy.animations.StartAnimation("toilet_sit_fear");
		// Fear arguments rise through the sequence: 1.1/1.2 here, 1.4/1.5 while crawling away,
		// 1.6/1.8 as Poopess comes and 2.5/3 at the scream.
		Globals.bulbBoy.lightManager.StartFear(1.1f, 1.2f, 2f, 5);
		item_2_04_Flush flush = scene.items["Flush"].GetComponent<item_2_04_Flush>();
		// The flush shake is started without waiting; ShakeSequenceCoroutine disables and
		// re-enables the flush around it.
		StartCoroutine(flush.ShakeSequenceCoroutine("shake"));
		scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 0.6f);

		Globals.soundSystem.PlayManual("Poopess_approach", helpers["SoundHelper"]);

		// A static field, so this is one flag for the whole class rather than per object.
		enviroment_2_04_Silverfish.activated = true;

		// Waits out toilet_sit_fear, which the shake, thrill and sound run alongside.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

		Globals.bulbBoy.animations.StartAnimation("toilet_reverse");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();

		Globals.bulbBoy.lightManager.StartFear(1.4f, 1.5f, 5f, 8);
		Globals.bulbBoy.moveSystem.FlipX(-1);
		Globals.bulbBoy.animations.StartAnimation("fear_crawl", true);
		Globals.bulbBoy.GetComponent<MoveTo>().StartMove(helpers["RunAwayHelper"].transform.position, 1.5f, false, 1f, 1f);

		StartCoroutine(flush.ShakeSequenceCoroutine("shake"));
		scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 0.6f);

		// The 1.5 s wait lets the crawl run before the hero's pose is reset.
		yield return new WaitForSeconds(1.5f);
		Globals.bulbBoy.animations.SetStartPose();

		// Yielding the nested coroutine makes this sequence wait for Poopess's whole entrance.
		yield return StartCoroutine(TargetRestartSequenceCoroutine(flush));

		yield return new WaitForSeconds(1.5f);

		yield return null;
	}

	public IEnumerator TargetRestartSequenceCoroutine(item_2_04_Flush flush) {

		yield return null;

		npc_2_04_Poopess poopess = scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>();

		StartCoroutine(flush.ShakeSequenceCoroutine("shake"));

		// Poopess enters at 0.3 time scale and switches to 0.5 once the entrance animation's
		// duration has passed.
		poopess.animations.SetTimeScale(0.3f);
		animations.StartAnimation("poopess_comes");
		toiletState = ToiletAnimationState.PoopesComes;

		Globals.bulbBoy.lightManager.StartFear(1.6f, 1.8f, 6f, 12);

		poopess.Show();
		poopess.animations.StartAnimation("poopess_comes");
		scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 3.5f);

		// The mask mesh, hidden at registration, is turned on only for Poopess's entrance.
		meshes["image_2_04_kibel_mask"].SetActive(true);
		yield return new WaitForSeconds(poopess.animations.DurationToAnimationEnd());
		poopess.animations.SetTimeScale(0.5f);		

		StartCoroutine(scene.GetComponent<scene_2_04_Main>().CameraUpSequenceCoroutine());
		// The camera rise and the scream run in parallel and are not awaited.
		StartCoroutine(poopess.ScreamSequenceCoroutine(true, "shake_big"));

		Globals.bulbBoy.lightManager.StartFear(2.5f, 3f, 1.7f, 6);

		yield return new WaitForSeconds(0.5f);

		Globals.bulbBoy.animations.StartAnimation("fear");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

		Globals.bulbBoy.animations.StopAnimations();
		Globals.bulbBoy.animations.SetStartPose();
		Disable();

		// Poopess is set idle last, after the hero is reset and the bowl disabled.
		poopess.idle = true;
		yield return null;
	}

	public override void RegisterItem() 
	{
		meshes["image_2_04_kibel_mask"].SetActive(false);
		onTarget += OnTarget;
	}



	IEnumerator RestoreCoroutine()
	{
		// The saved state's animation plays to its end before SlowDownAnimation runs.
		SpeedUpAnimation();
		switch (toiletState)
		{
			// NiceClosed leaves the silverfish flag untouched; the other two states set it as the
			// live sequence did.
			case ToiletAnimationState.NiceClosed:
				animations.StartAnimation("nice_closed");
				break;
			case ToiletAnimationState.NiceOpen:
				animations.StartAnimation("nice_open");
				enviroment_2_04_Silverfish.activated = true;
				break;
			case ToiletAnimationState.PoopesComes:
				animations.StartAnimation("poopess_comes");
				enviroment_2_04_Silverfish.activated = true;
				break;
		}
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		SlowDownAnimation();
	}

	void OnDeserialized() {
		StartCoroutine(RestoreCoroutine());
	}

}
