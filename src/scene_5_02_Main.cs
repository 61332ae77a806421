/*
 * Sets up room 5_02. Start caches item and npc references, hides the mothdog and sets its flying
 * flag, looks up colliders and obstacles by name and starts Subroom_Main. BeginToFadeIn checks for
 * a saved game on the first visit and runs the crash-landing intro only on a fresh start.
 * ChangeGroundCollidersToWalking swaps the colliders and obstacles to the walking layout, and the
 * ending coroutine moves the mothdog and keeps it facing the bulb boy.
 */
using UnityEngine;
using System.Collections;

public class scene_5_02_Main : SubGameScene
{
	private GameObject groundColliderUnderFloor;
	private GameObject groundColliderRoom;

	public GameObject mothdogBottomObstacle;
	public GameObject walkingBottomObstacle;
	public GameObject walkingTopObstacle;
	public GameObject snottyEndingObstacle;
	public GameObject snottyEatingObstacle;
	
	public npc_5_02_Moths moths;
	public item_5_02_Vacuum vacuum;
	public item_5_02_Lamp lamp;
	public item_5_02_LampSwitch lampSwitch;
	public item_5_02_Cables cables;
	
	void Start ()
	{
		// Fades stay blocked until BeginToFadeIn, which unblocks them only when no game is being
		// loaded.
		FadeManager.blockFadeManager = true;
		
		moths = npcs["Moths"].GetComponent<npc_5_02_Moths>();
		vacuum = items["Vacuum"].GetComponent<item_5_02_Vacuum>();
		lamp = items["Lamp"].GetComponent<item_5_02_Lamp>();
		lampSwitch = items["LampSwitch"].GetComponent<item_5_02_LampSwitch>();
		cables = items["Cables"].GetComponent<item_5_02_Cables>();

		Globals.mothdog.gameObject.SetActive(false);
		((MoveFlyComponent)Globals.mothdog.moveSystem).flying502 = true;
	
		// Each object is looked up only if not already assigned, so assigned references are kept.
		if (groundColliderUnderFloor == null)
		{
			groundColliderUnderFloor = GameObject.Find("GroundColliderUnderFloor");
		}
		
		if (groundColliderRoom == null)
		{
			groundColliderRoom = GameObject.Find("GroundColliderRoom");
		}
		
		if (mothdogBottomObstacle == null)
		{
			mothdogBottomObstacle = GameObject.Find("MothdogBottomObstacle");
		}
		
		// Obstacles found here are deactivated right after lookup, while assigned ones keep their
		// active state; the mothdog bottom obstacle is left active until
		// ChangeGroundCollidersToWalking.
		if (walkingBottomObstacle == null)
		{
			walkingBottomObstacle = GameObject.Find("WalkingBottomObstacle");;
			walkingBottomObstacle.SetActive(false);
		}
		
		if (walkingTopObstacle == null)
		{
			walkingTopObstacle = GameObject.Find("WalkingTopObstacle");;
			walkingTopObstacle.SetActive(false);
		}
		
		if (snottyEndingObstacle == null)
		{
			snottyEndingObstacle = GameObject.Find("SnottyEndingObstacle");;
			snottyEndingObstacle.SetActive(false);
		}
		
		if (snottyEatingObstacle == null)
		{
			snottyEatingObstacle = GameObject.Find("SnottyEatingObstacle");;
			snottyEatingObstacle.SetActive(false);
		}

		GameObject.Find ("BulbBoyWalking_5_02").GetComponent<DreamHintManager>().enabled = false;

		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
	}
	
	public override void AwakeScene ()
	{
	}
	
	public void ChangeGroundCollidersToWalking ()
	{
		// Tags the room collider as ground and enables the walking obstacles while removing the
		// under-floor collider, the mothdog obstacle and the bunny's collider.
		groundColliderRoom.tag = "GroundCollider";
		groundColliderUnderFloor.SetActive(false);
		walkingTopObstacle.SetActive(true);
		walkingBottomObstacle.SetActive(true);
		mothdogBottomObstacle.SetActive(false);
		npcs["SnottyBunny"].transform.FindChild("Collider").gameObject.GetComponent<BoxCollider>().enabled = false;
	}
	
	public IEnumerator StartMothdogEndingCoroutineSequence ()
	{
		Globals.mothdog.agent.enabled = false;
		Globals.mothdog.moveSystem.FlipX(-1);
		Globals.mothdog.GetComponent<MoveTo>().StartMove ( globalHelpers["MothdogEndHelper"].transform.position, 
		                                                  4, false, 1, 1);

		yield return new WaitForSeconds(4);

		// Never ends on its own, so it keeps running until its coroutine is stopped. Each frame
		// FlipX(1) is used when the bulb boy is to the right of the mothdog and -1 otherwise.
		while (true)
		{
			if (Globals.bulbBoy.transform.position.x > Globals.mothdog.transform.position.x)
			{
				Globals.mothdog.moveSystem.FlipX(1);
			}
			else
			{
				Globals.mothdog.moveSystem.FlipX(-1);
			}
			yield return null;
		}
	}
	
	private IEnumerator StartSequenceCoroutine ()
	{
		// Both characters start hidden with the light off. After 3 seconds the bulb boy
		// crash-lands at depth -3 with the window breaking and the box falling. 2.9 seconds later
		// the mothdog runs its start, loop and end crash animations.
		Globals.bulbBoy.lightManager.StartFadeOut(0, iTween.EaseType.linear, 0);
		Globals.mothdog.gameObject.SetActive(true);

		Globals.mothdog.animations.LookForSkeletonAnimation();
		Globals.bulbBoy.animations.LookForSkeletonAnimation();
		Globals.mothdog.animations.StopAnimations(-1);
		Globals.mothdog.animations.meshRenderer.enabled = false;
		Globals.bulbBoy.animations.meshRenderer.enabled = false;

		yield return new WaitForSeconds(3);

		Globals.bulbBoy.animations.StartAnimation("crashland", false, 0, true);

		Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -3);

		Globals.bulbBoy.animations.meshRenderer.enabled = true;
		
		GameSceneManager.mainScene.items["Window"].GetComponent<item_5_02_Window>().animations.StartAnimation("break", false, 0, true);
		
		items["Box"].GetComponent<item_5_02_Box>().FallFromShelf();
		
		Globals.bulbBoy.lightManager.StartFadeIn(0.4f, iTween.EaseType.linear, 0);

		yield return new WaitForSeconds(0.3f);

		Globals.bulbBoy.lightManager.StartScale(11, 3f, 0.5f);

		yield return new WaitForSeconds(2.6f);

		Globals.mothdog.animations.SetStartPose();
		Globals.mothdog.animations.StartAnimation("crashland_start", false, 0, true);
		// Applying the animation at zero time before the renderer is turned on makes the first
		// visible frame show the crashland_start pose.
		Globals.mothdog.animations.skeletonAnimation.Update(0);

		Globals.mothdog.transform.position = Globals.Vector3WithZ(Globals.mothdog.transform.position, -3);
		Globals.mothdog.animations.meshRenderer.enabled = true;

		yield return new WaitForSeconds(1f);

		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd(0));

		Globals.mothdog.animations.StartAnimation("crashland_loop", true, 0, true);

		// Waits one full length of the looping animation before switching to crashland_end.
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd(0) * 1.0f);
	
		Globals.mothdog.animations.StartAnimation("crashland_end", false, 0, true);

		
		yield return new WaitForSeconds(Globals.mothdog.animations.DurationToAnimationEnd(0));
		Globals.mothdog.animations.SetStartPose();
		Globals.mothdog.animations.StartAnimation("fly_happy", true, 0, true);
		((MoveRollComponent)Globals.bulbBoy.moveSystem).rollSpeed = 400;

		Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -1.45f);
		
		items["Window"].GetComponent<item_5_02_Window>().HideMaskAndFront();

		// The save is written only once the whole intro has finished.
		Globals.SaveGame("AfterStart");
	}
	
	public override void BeginToFadeIn ()
	{
		base.BeginToFadeIn();
		if (firstTime)
		{
			npcs["SnottyBunny"].transform.FindChild("EatingLight").GetComponent<LightManager>().StartFadeOut(0, iTween.EaseType.linear, 0);

			// A successful load on the first visit marks the scene as loading, which keeps fades
			// blocked and skips the intro.
			if (Globals.LoadGame())
			{
				isLoadingGame = true;
			}
		}
		if (!isLoadingGame)
		{
			FadeManager.blockFadeManager = false;
		}

		if (firstTime && !isLoadingGame)
		{
			Globals.StartCoroutineWithCursorManagement(this, StartSequenceCoroutine());
		}
		else
		{
			// When the intro does not run, only the light scaling from the intro is applied.
			Globals.bulbBoy.lightManager.StartScale(11, 3f, 0.5f);
		}
	}

	protected override void FadeInCompleted ()
	{
		base.FadeInCompleted();
	}

	public override void OnRestarted ()
	{

	}

	public override void Logic ()
	{

	}

} //class end
