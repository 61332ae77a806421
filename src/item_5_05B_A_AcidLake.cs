/*
 * Runs an acid pool with two states. While FullOfAcid, each logic tick tests whether the bulb boy
 * is inside the pond or lake rectangle. It adds up time spent in acid, spawns surface bubbles and
 * starts a death sequence once that time passes 2. Entering Empty normally plays a scripted drying
 * cutscene with camera moves, the torch stopping, a camera shake and a return to the main scene,
 * then enables the earwax blocker. RestoryEmptyState reaches Empty without the cutscene by setting
 * the restoring flag first.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_A_AcidLake : AItem
{
	public enum State { FullOfAcid, Empty }

	AnimationsFramework pondAnimations;
	GameObject pondLeftHelper;
	GameObject pondRightHelper;
	GameObject pondTopHelper;
	GameObject lakeLeftHelper;
	GameObject lakeRightHelper;
	GameObject lakeTopHelper;
	mono_5_05B_A_AcidBubblesManager bubblesManager;
	/// <summary>
	/// Set by RestoreEmptyStateCoroutine before it changes state, so Empty_Enter skips its
	/// cutscene; nothing here clears it again.
	/// </summary>
	bool restoring = false;
	/// <summary>
	/// Cleared at the end of the death sequence, after which OnLogic returns at once for good.
	/// </summary>
	bool logicEnabled = true;
	/// <summary>
	/// Grows at twice the frame time in the pond and at frame time in the lake, and drops to 0
	/// outside both. Death starts above 2, so after about 1 second in the pond or 2 seconds in the
	/// lake.
	/// </summary>
	float timeInAcid;
	/// <summary>
	/// Timer for bubble spawning, only advanced while timeInAcid is above zero.
	/// </summary>
	float timeInPondMiniBubbles;
	/// <summary>
	/// Set when the death coroutine starts so later logic ticks above the limit do not start it
	/// again.
	/// </summary>
	bool deathInAcidInProgress = false;

	void OnTarget ()
	{
		
	}

	public bool InAcid ()
	{
		return (timeInAcid > 0);
	}
	
	void FullOfAcid_Enter ()
	{
		animations.StartAnimation("idle", true, 0, true);
		pondAnimations.StartAnimation("idle_mix", true, 0, true);
	}

	IEnumerator Empty_Enter ()
	{
		if (restoring == false)
		{
			CursorManager.showCursor = false;
			
			// Only in the inside subroom is the bulb boy stopped and switched to rolling to the
			// right with rotation locked.
			if (GameSceneManager.actualSubScene.name == "Subroom_A_Inside")
			{
				Globals.bulbBoy.StopMove(true);
				Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Roll;
				Globals.bulbBoy.moveSystem.direction = 1;
				Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;
			}
			
			mono_5_05B_A_Torch.PrepareToExitFromInside(1.8f);
			
			scene.MoveCamera ( scene.globalHelpers["CameraViewLakeHelper"].transform.position, 4, iTween.EaseType.easeInOutSine, false, true, false, false);
			
			yield return new WaitForSeconds(3.6f);
			
			animations.StartAnimation("get_dry", false, 0, true);
			
			// Waits the remaining length of the track 0 animation before stopping all tracks.
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
			
			animations.StopAnimations(-1);
			
			yield return new WaitForSeconds(1);
			
			StartCoroutine(Globals.ChangeLocalPositionToZero(Globals.musicObject, 2.5f));
			
			scene.MoveCamera ( scene.globalHelpers["CameraViewLakeSmallHelper2"].transform.position, 2.5f, iTween.EaseType.easeInOutSine, true, false, false, true);

			yield return new WaitForSeconds(4);

			pondAnimations.StartAnimation("get_dry", false, 0, true);

			yield return new WaitForSeconds(pondAnimations.DurationToAnimationEnd(0));

			pondAnimations.StopAnimations(-1);

			yield return new WaitForSeconds(1);

			scene.GetComponent<scene_5_05B_A_Inside>().torches[0].StopTorch(0.6f);
			
			yield return new WaitForSeconds(2);

			scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.1f, 8);
			
			yield return new WaitForSeconds(4);

			GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().ReturnFromInside();

			yield return new WaitForSeconds(2);

			scene.items["Blocker1_Earwax"].GetComponent<item_5_05B_A_Blocker1_Earwax>().ChangeState(item_5_05B_A_Blocker1_Earwax.State.Enabled);
			
			yield return new WaitForSeconds(1);

			yield return new WaitForEndOfFrame();

			CursorManager.showCursor = true;
		}
	}

	IEnumerator RestoreEmptyStateCoroutine ()
	{
		SpeedUpAnimation();
		
		// Must be set before ChangeState so Empty_Enter returns at once; the dry animations are
		// then started directly here instead.
		restoring = true;
		
		ChangeState (item_5_05B_A_AcidLake.State.Empty);
		
		animations.StartAnimation("get_dry", false, 0, true);

		pondAnimations.StartAnimation("get_dry", false, 0, true);

		scene.items["Blocker1_Earwax"].GetComponent<item_5_05B_A_Blocker1_Earwax>().ChangeState(item_5_05B_A_Blocker1_Earwax.State.Enabled);;

		// The animations run for one frame between SpeedUpAnimation and SlowDownAnimation.
		yield return null;

		SlowDownAnimation();

		Globals.bulbBoy.moveSystem.direction = 1;
	}

	public void RestoryEmptyState ()
	{
		StartCoroutine( RestoreEmptyStateCoroutine() );
	}

	void OnLogic ()
	{
		if (logicEnabled == false)
		{
			return;
		}

		if ((item_5_05B_A_AcidLake.State) GetState() == item_5_05B_A_AcidLake.State.FullOfAcid)
		{
			Vector3 bbPos = Globals.bulbBoy.transform.position;
			GameObject topHelper = null;

			// The left helper marks the top-left corner and the right helper the bottom-right
			// corner. The pond is tested first, so where the two rectangles overlap the pond rate
			// applies.
			if ( (bbPos.x > pondLeftHelper.transform.position.x) &&
			    (bbPos.x < pondRightHelper.transform.position.x) &&
			    (bbPos.y < pondLeftHelper.transform.position.y) && 
			    (bbPos.y > pondRightHelper.transform.position.y))
			{
				timeInAcid += Time.deltaTime * (1.0f / 0.5f);
				topHelper = pondTopHelper;
			}
			else if ( (bbPos.x > lakeLeftHelper.transform.position.x) &&
			         (bbPos.x < lakeRightHelper.transform.position.x) &&
			         (bbPos.y < lakeLeftHelper.transform.position.y) && 
			         (bbPos.y > lakeRightHelper.transform.position.y))
			{
				// The hurt animation starts only on the frame the counter is still 0, so entering
				// the pond first does not start it.
				if (timeInAcid == 0)
				{
					Globals.bulbBoy.animations.StartAnimation("acid_hurt", true, 0, true);
				}

				timeInAcid += Time.deltaTime;
				topHelper = lakeTopHelper;
			}
			else
			{
				// The start pose is reset only when leaving acid, not on every frame outside it.
				if (timeInAcid != 0)
				{
					Globals.bulbBoy.animations.SetStartPose();
				}
				timeInAcid = 0;
				topHelper = null;
			}

			if (timeInAcid > 0)
			{
				timeInPondMiniBubbles += Time.deltaTime;
				// At most one bubble spawns per frame once more than 0.05 has built up; resetting
				// to 0 drops the remainder.
				if (timeInPondMiniBubbles > 0.05f)
				{
					timeInPondMiniBubbles = 0;
					InstatiateMiniBubble(topHelper);
				}
			}
			
			if (deathInAcidInProgress == false)
			{
				if (timeInAcid > 2)
				{
					Globals.StartCoroutineWithCursorManagement(this, DeathInAcidSequenceCoroutine());
				}
			}
		}
	}

	void InstatiateMiniBubble (GameObject topHelper)
	{
		// Picks a random point within radius 0.9 around the bulb boy in polar form. Its y is then
		// clamped to a band from the top helper down to 0.16 below it. Example: top at 5.0 and boy
		// at 4.5 gives a y between 4.84 and 5.0.
		float rnd = Random.Range(0, 0.9f);
		float rnd2 = Random.Range(0, Mathf.PI * 2);
		Vector3 pos = Globals.bulbBoy.transform.position;

		pos.x += rnd * Mathf.Cos(rnd2);
		pos.y += rnd * Mathf.Sin(rnd2);
		pos.z = -3.1f;

		if (pos.y > topHelper.transform.position.y)
		{
			pos.y = topHelper.transform.position.y;
		}

		if (pos.y < (topHelper.transform.position.y - 0.16f))
		{
			pos.y = (topHelper.transform.position.y - 0.16f);
		}

		mono_5_05B_A_AcidMiniBubble acidMiniBubble = bubblesManager.GetAcidMiniBubble();

		// No bubble appears when the manager returns none.
		if (acidMiniBubble != null)
		{
			acidMiniBubble.StartMiniBubble(pos);
		}
	}

	IEnumerator DeathInAcidSequenceCoroutine ()
	{
		deathInAcidInProgress = true;

		Globals.bulbBoy.StopMove(true);

		Globals.bulbBoy.animations.StartAnimation("death_acid", false, 0, true);
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());

		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

		Globals.bulbBoy.animations.StartAnimation("death_acid_loop", true, 0, true);

		// Disabling logic only after the loop animation starts freezes the acid timers in their
		// last values.
		logicEnabled = false;

	}

	public override void AwakeItem ()
	{
		Initialize<item_5_05B_A_AcidLake.State>();
		bubblesManager = transform.FindChild("AcidBubblesManager").gameObject.GetComponent<mono_5_05B_A_AcidBubblesManager>();
	}

	public override void RegisterItem ()
	{
		pondAnimations = meshes["spine_5_05B_A_acid_pond"].GetComponent<AnimationsFramework>();
		
		pondLeftHelper = helpers["PondLeftHelper"];
		pondRightHelper = helpers["PondRightHelper"];
		pondTopHelper = helpers["PondTopHelper"];
		
		lakeLeftHelper = helpers["LakeLeftHelper"];
		lakeRightHelper = helpers["LakeRightHelper"];
		lakeTopHelper = helpers["LakeTopHelper"];

		// The pool always starts full of acid.
		ChangeState (item_5_05B_A_AcidLake.State.FullOfAcid);

		onTarget += OnTarget;
		onLogic += OnLogic;
	}
} //class end
