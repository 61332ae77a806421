/*
 * Drives the bird between the well, two tree branches, the nest and the ball. Each frame, OnLogic
 * plays random idle animations and thought bubbles. Once moveXCanBeFired is set, it also flies the
 * bird between the second branch and the nest depending on the boy's x position and what the nest
 * holds. Each flight is a coroutine that detaches the BoneFollower, steps FlyTo every frame, then
 * reattaches the bird to a branch bone and sets that branch's bending load. All flights share
 * progress, position and the follower. The scripted order goes well, then first branch, then
 * second branch, and only after that do the nest moves start.
 */
using UnityEngine;
using System.Collections;

public class npc_1_04F_Flappy : AItem, ILogic
{
	#region Variables
	public enum BranchState {BranchLight, BranchMedium, BranchHeavy}

	[SerializeThis]
	[HideInInspector]
	public BranchState branchState;

	private item_1_04F_Nest nest;

	/// <summary>
	/// Fraction from 0 to 1 of the current FlyTo leg, shared by every flight coroutine. A value of
	/// 0 means the next FlyTo call captures a new start position.
	/// </summary>
	private float progress;

	private GameObject helperBranch2Nest;
	private GameObject helperBranch2Flappy;

	private GameObject branch2GameObject;

	private BoneFollower boneFollower;

	private tree_1_04F_Branch branch1;
	private tree_1_04F_Branch branch2;

	/// <summary>
	/// Gates MoveXLogic. Every nest or branch flight clears it before its first yield, and it is
	/// set again when the bird settles to wait. It is serialized, so the gate survives a save.
	/// </summary>
	[SerializeThis]
	private bool moveXCanBeFired;

	private SkeletonAnimation hollowSkeletonAnimation;

	private float time;
	
	private float bubbleTime;

	private Vector3 startPosition;
	/// <summary>
	/// Last position FlyTo wrote. Its z comes from RegisterItem and is never changed, because FlyTo
	/// writes only x and y.
	/// </summary>
	private Vector3 position;
	private float offsetY;

	public bool egg;

	private bool flyToBallInProgress;
	private bool waitForBees;

	/// <summary>
	/// True for the whole bee scare. It stops the thought bubble, blocks a second scare, and makes
	/// the hollow pin the egg instead of the stick.
	/// </summary>
	public bool OnFearedByBeeInProgress;
	
	/// <summary>
	/// Stays true for 1 s after deserialization, and during that time OnLogic does nothing.
	/// </summary>
	private bool isDeserializing;
	#endregion

	#region Logics
	public void OnLogic()
	{
		if(!isDeserializing)
		{
			IdleLogic();
			MoveXLogic();
		}
	}
	
	private void MoveXLogic()
	{
		if(moveXCanBeFired)
		{
			if(hollowSkeletonAnimation == null)
			{
				// Looked up on first use and cached for later frames.
				hollowSkeletonAnimation = scene.items["UpperHollow"].GetComponent<item_1_04F_UpperHollow>().animations.skeletonAnimation;
			}
			
			SkeletonAnimation sa = hollowSkeletonAnimation;

			// No move starts while the upper hollow plays any use_egg or use_ball animation, or
			// while the boy plays stick_use.
			if(sa.AnimationName != "use_egg_light" && sa.AnimationName != "use_egg_medium" && sa.AnimationName != "use_egg_heavy" && 
			   sa.AnimationName != "use_ball_light" && sa.AnimationName != "use_ball_medium" && sa.AnimationName != "use_ball_heavy" &&
			   Globals.bulbBoy.animations.skeletonAnimation.AnimationName != "stick_use")
			{
				float barrier = scene.globalHelpers["FlappyXMoveBarrier"].transform.position.x;
				
				// If the boy is left of the barrier, or the nest is not empty, the bird is sent to
				// the nest. If the boy is right of the barrier and the nest is empty, it goes back
				// to the branch. At exactly the barrier x with an empty nest, nothing starts. Each
				// start method also checks the follower's current bone.
				if(Globals.bulbBoy.transform.position.x < barrier || nest.nestState != item_1_04F_Nest.NestState.Empty)
				{
					StartFlyFromSecondBranchToNest();
				}
				else if(Globals.bulbBoy.transform.position.x > barrier)
				{
					StartFlyFromNestToSecondBranch();
				}
			}
		}
	}

	private void IdleLogic()
	{	
		// A null animation name means nothing is playing, and only then does the idle timer run.
		if(animations.skeletonAnimation.AnimationName == null)
		{
			time += Time.deltaTime;

			if(time > 0.5f)
			{
				// Subtracting keeps the overshoot, so 0.52 s becomes 0.02 s. Each tick has a 20%
				// chance (draws 0 to 19 out of 0 to 99) of picking one of the three idles
				// uniformly.
				time -= 0.5f;

				if(UnityEngine.Random.RandomRange(0, 100) < 20)
				{
					switch(UnityEngine.Random.RandomRange(0, 3))
					{
						case 0:	animations.StartAnimation("idle_blink", false, 0, true);
							break;

						case 1:	animations.StartAnimation("idle_look", false, 0, true); 
							break;

						case 2: animations.StartAnimation("idle_tweet", false, 0, true);
							break;

					}
				}
			}
		}

		// Bubble time builds up only when the bird is not scared and either moves are enabled or
		// the nest holds no egg. In every other case it resets to 0.
		if(!OnFearedByBeeInProgress && ((moveXCanBeFired) || (nest.nestState != item_1_04F_Nest.NestState.Egg)))
		{
			bubbleTime += Time.deltaTime;

			bool startBubble = false;

			// An empty nest waits more than 60 s between bubbles, and a filled nest more than 30
			// s.
			if(nest.nestState == item_1_04F_Nest.NestState.Empty)
			{
				if(bubbleTime > 60f)
				{
					startBubble = true;
				}
			}
			else
			{
				if(bubbleTime > 30f)
				{
					startBubble = true;
				}
			}

			if(startBubble)
			{
				bubbleTime = 0f;
				Globals.bubblesManager.StartBubble("image_1_04F_thought_egg", gameObject, BubbleManager.BubbleType.Thought, 2.5f);
			}
		}
		else
		{
			bubbleTime = 0f;
		}
    }

	/// <summary>
	/// Interpolates linearly from the position captured on the first call (progress 0) to target
	/// over time seconds. It returns true on the frame progress reaches 1 and resets progress for
	/// the next leg. For example, with time 0.72 at 60 fps, progress grows by about 0.023 per frame
	/// and arrives after about 44 frames.
	/// </summary>
	private bool FlyTo(Vector3 target, float time)
	{
		if(progress == 0f)
		{
			Globals.bubblesManager.StopBubble("image_1_04F_thought_egg");
			startPosition = transform.position;
			// Faces the bird by the sign of target x minus the last written x. Mathf.Sign gives 1
			// for 0, so a purely vertical leg faces right.
			FlipX((int)Mathf.Sign(target.x - position.x));
		}
		
		progress += Time.deltaTime / time;
		progress = Mathf.Clamp01(progress);
		
		position.x = startPosition.x + (target.x - startPosition.x) * progress;
		position.y = startPosition.y + (target.y - startPosition.y) * progress;

		transform.position = position;
		
		if(progress >= 1f)
		{
			progress = 0f;
			return true;
		}
		
		return false;
	}

	public void StartFlyFromWellToFirstBranch()
	{
		Globals.StartCoroutineWithCursorManagement(this, StartFlyFromWellToFirstBranchSequenceCoroutine());
	}
	private IEnumerator StartFlyFromWellToFirstBranchSequenceCoroutine()
	{
		// The follower is off during flight so it does not pull the bird back onto a bone while
		// FlyTo moves it.
		boneFollower.enabled = false;

		animations.SetStartPose();
		animations.StartAnimation("fly", true, 0, true);

		animations.skeletonAnimation.timeScale = 0.3f;

		Transform target1 = scene.globalHelpers["FlappyFirstBranchMidHelper"].transform;

		do
		{
			yield return null;
		}
		while(FlyTo(target1.position, 2.48f) == false);

		yield return null;

		// The second leg runs from the mid helper to the first branch's bone helper in 1.48 s,
		// after the 2.48 s first leg.
		Transform target2 = GameObject.Find("helper_tree_branch_1").transform;
		
		do
		{
			yield return null;
		}
		while(FlyTo(target2.position, 1.48f) == false);

		animations.SetStartPose();
		animations.skeletonAnimation.timeScale = 0.5f;
		
		FlipX(1);

		boneFollower.enabled = true;

		// A negative load bends the first branch under the bird.
		branch1.SetLoad(-0.4f, false);

		yield return null;
	}

	public void StartFlyFromFirstBranchToSecondBranch()
	{
		Globals.StartCoroutineWithCursorManagement(this, StartFlyFromFirstBranchToSecondBranchSequenceCoroutine());
	}
	private IEnumerator StartFlyFromFirstBranchToSecondBranchSequenceCoroutine()
	{
		branch1.SetLoad(0f, false);

		boneFollower.enabled = false;

		animations.SetStartPose();
		animations.StartAnimation("fly", true, 0, true);
	
		animations.skeletonAnimation.timeScale = 0.3f;
		
		do
			yield return null;
		while(FlyTo(helperBranch2Flappy.transform.position, 0.99f) == false);

		yield return null;

		animations.SetStartPose();
		animations.skeletonAnimation.timeScale = 0.5f;
		
		FlipX(1);

		boneFollower.enabled = true;

		// Moves the follower onto the second branch's flappy bone before reattaching there.
		boneFollower.SkeletonRenderGameObjectName = "branch2";
		boneFollower.boneName = "helper_branch_2_flappy";
		boneFollower.Reset();
		boneFollower.resetOnDeserialize = true;

		// Load and branchState change together: -1.2 goes with BranchHeavy at the flappy bone, and
		// -0.8 with BranchMedium at the nest bone.
		branch2.SetLoad(-1.2f, false);

		branchState = BranchState.BranchHeavy;

		yield return null;
	}

	public void StartFlyFromSecondBranchToNest()
	{ 
		// Starts only while the follower sits on the flappy bone, so it cannot begin from the
		// nest.
		if(boneFollower.boneName == "helper_branch_2_flappy")
		{
			StartCoroutine(StartFlyFromSecondBranchToNestBranchSequenceCoroutine());
		}
	}
	private IEnumerator StartFlyFromSecondBranchToNestBranchSequenceCoroutine()
	{
		moveXCanBeFired = false;
		
		branch2.SetLoad(0f, false);

		boneFollower.enabled = false;

		// Rotation is cleared because the bone follower may have tilted the bird.
		transform.rotation = Quaternion.identity;

		animations.SetStartPose();
		animations.StartAnimation("fly", true, 0, true);

		animations.skeletonAnimation.timeScale = 0.4f;
		
		do
		{
			yield return null;
		}
		while(FlyTo(helperBranch2Nest.transform.position, 0.72f) == false);
		
		FlipX(1);
		
		boneFollower.enabled = true;
		boneFollower.boneName = "helper_branch_2_nest";
		boneFollower.Reset();
		boneFollower.resetOnDeserialize = true;
		
		branch2.SetLoad(-0.8f, false);

		branchState = BranchState.BranchMedium;

		animations.SetStartPose();

		// An egg in the nest ends the nest moves: moveXCanBeFired stays false, the stick leaves
		// the inventory and a blocking save runs. With no egg, the bird waits on the nest and
		// moves are enabled again.
		if(nest.nestState == item_1_04F_Nest.NestState.Egg)
		{
			egg = true;
			animations.StartAnimation("on_nest", true, 0, true);
			GameSceneManager.mainScene.items["Stick"].GetComponent<item_1_04F_Stick>().RemoveFromInventory();

			Globals.SaveGameWithBlocker(this, "EggInNest");
		}
		else
		{
			animations.StartAnimation("on_nest_wait", true, 0, true);

			moveXCanBeFired = true;
		}

		Globals.SaveGame("AfterStartSequence");

		yield return null;
	}

	public void StartFlyFromNestToSecondBranch()
	{
		// Starts only while the follower sits on the nest bone.
		if(boneFollower.boneName == "helper_branch_2_nest")
		{
			StartCoroutine(StartFlyFromNestToSecondBranchSequenceCoroutine());
		}
	}
	private IEnumerator StartFlyFromNestToSecondBranchSequenceCoroutine()
	{
		moveXCanBeFired = false;
		
		branch2.SetLoad(0f, false);

		boneFollower.enabled = false;

		transform.rotation = Quaternion.identity;

		animations.SetStartPose();
		animations.StartAnimation("fly", true, 0, true);

		animations.skeletonAnimation.timeScale = 0.4f;
		
		do
		{
			yield return null;
		}
		while(FlyTo(helperBranch2Flappy.transform.position, 0.72f) == false);
		
		FlipX(1);
		
		boneFollower.enabled = true;

		boneFollower.boneName = "helper_branch_2_flappy";
		boneFollower.Reset();
		boneFollower.resetOnDeserialize = true;
		
		branch2.SetLoad(-1.2f, false);

		branchState = BranchState.BranchHeavy;

		animations.SetStartPose();

		moveXCanBeFired = true;
		
		yield return null;
	}

	public void StartFlyToBall()
	{
		Globals.StartCoroutineWithCursorManagement(this, OnFlyToBall());
	}
	private IEnumerator OnFlyToBall()
	{
		// Marks the ball flight so that a bee scare waiting at the same time skips re-enabling
		// moves when it ends.
		flyToBallInProgress = true;

		moveXCanBeFired = false;

		boneFollower.enabled = false;
		
		transform.rotation = Quaternion.identity;
		
		// The first branch is unloaded because the bird leaves it for the ball.
		branchState = BranchState.BranchLight;
		branch1.SetLoad(0f, false);

		animations.SetStartPose();
		animations.StartAnimation("fly", true, 0, true);
		
		animations.skeletonAnimation.timeScale = 0.45f;
		
		Transform target = scene.globalHelpers["FlappyFlyToBall"].transform;
		
		do
			yield return null;
		while(FlyTo(target.position, 1.25f) == false);
		
		Globals.bulbBoy.animations.SetStartPose();

		animations.skeletonAnimation.timeScale = 0.3f;
		
		// The ball is shown and attached to the bird for the 2.1 s leg to the nest. It is then
		// hidden and detached, and OnBallInNest shows it as a nest animation instead.
		scene.items["Ball"].GetComponent<item_1_04F_Ball>().ShowAndEnable();
		scene.items["Ball"].GetComponent<item_1_04F_Ball>().SetAttachToBird(true);
		
		do
			yield return null;
		while(FlyTo(helperBranch2Nest.transform.position, 2.1f) == false);

		scene.items["Ball"].GetComponent<item_1_04F_Ball>().HideAndDisable();
		scene.items["Ball"].GetComponent<item_1_04F_Ball>().SetAttachToBird(false);
		
		boneFollower.boneName = "helper_branch_2_nest";
		boneFollower.SkeletonRenderGameObjectName = "branch2";
		boneFollower.Reset();
		boneFollower.resetOnDeserialize = true;
		
		branch2.SetLoad(-0.8f, false);
		
		branchState = BranchState.BranchMedium;

		boneFollower.enabled = true;

		FlipX(1);
		animations.SetStartPose();
		animations.StartAnimation("on_nest_wait", true, 0, true);

		nest.OnBallInNest();

		flyToBallInProgress = false;
	}

	public void StartFearedByBees()
	{
		// Ignored while a scare is already running.
		if(!OnFearedByBeeInProgress)
			Globals.StartCoroutineWithCursorManagement(this, OnFearedByBeesSequenceCoroutine());
	}

	/// <summary>
	/// Ends the waiting loop of the bee scare.
	/// </summary>
	public void StopWaitingForBee()
	{
		waitForBees = false;
	}

	private void FallFromTheNest(item_1_04F_Nest nest, string anim)
	{
		// An empty anim means the nest held nothing, so no fall animation plays, but the nest is
		// still set empty.
		if(anim != string.Empty)
		{
			item_1_04F_UpperHollow hollow = scene.items["UpperHollow"].GetComponent<item_1_04F_UpperHollow>();
			hollow.animations.StartAnimation(anim, false, 0, true);
		}

		nest.OnEmptyNest();
	}

	private IEnumerator OnFearedByBeesSequenceCoroutine()
	{
		// Saving stays blocked from the start of the scare until 1 s after OnFearedByBeeInProgress
		// clears.
		Globals.blockSave = true;
		OnFearedByBeeInProgress = true;

		moveXCanBeFired = false;

		string anim = string.Empty;

		// The fall animation is chosen before the flight, because FallFromTheNest empties the nest
		// afterwards.
		if(nest.nestState == item_1_04F_Nest.NestState.Egg)
		{
			anim = "fall_from_nest_egg";
		}
		else if(nest.nestState == item_1_04F_Nest.NestState.Ball)
		{
			anim = "fall_from_nest_ball";
		}

		boneFollower.enabled = false;
		
		branch2.SetLoad(0f, false);
		
		animations.SetStartPose();
		animations.StartAnimation("fly_scared", true, 0, true);
		
		animations.skeletonAnimation.timeScale = 0.6f;
		
		do
		{
			yield return null;
		}
		while(FlyTo(helperBranch2Flappy.transform.position, 0.9f) == false);

		// The nest contents fall only once the bird has reached the flappy bone of the second
		// branch.
		FallFromTheNest(nest, anim);

		boneFollower.enabled = true;
		boneFollower.boneName = "helper_branch_2_flappy";
		boneFollower.Reset();
		boneFollower.resetOnDeserialize = true;

		branch2.SetLoad(-1.2f, false);
		
		branchState = BranchState.BranchHeavy;
		
		animations.SetStartPose();

		animations.SetTimeScale(0.4f);

		animations.StartAnimation("scared_loop", true, 0, true);

		yield return new WaitForEndOfFrame();

		// The cursor is shown after the end of the frame, so the player can act while the bird
		// waits for StopWaitingForBee.
		CursorManager.showCursor = true;

		waitForBees = true;
		do
		{
			yield return null;
		}
		while(waitForBees);

		// If the ball flight started during the wait, moves stay disabled. Otherwise the bird
		// waits until the bee nest's poke and the boy's stick_use end, looks around once and
		// enables moves.
		if(!flyToBallInProgress)
		{
			item_1_04F_BeeNest beeNest = scene.items["BeeNest"].GetComponent<item_1_04F_BeeNest>();

			do
			{
				yield return null;
			}
			while(beeNest.animations.skeletonAnimation.AnimationName == "poke" || 
			      Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "stick_use");

			animations.SetStartPose();
			animations.StartAnimation("idle_look", false, 0, true);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
			
			moveXCanBeFired = true;
		}

		OnFearedByBeeInProgress = false;
		
		yield return new WaitForSeconds(1f);

		Globals.blockSave = false;

		yield return null;
	}

	private void FlipX(int dir)
	{
		Vector3 scale = transform.localScale;
		// Keeps the size of the x scale and sets only its sign. For example, 0.8 with dir -1 gives
		// -0.8.
		scale.x = dir * Mathf.Abs(scale.x);
		transform.localScale = scale;
	}
	#endregion
	#region Utilities
	public override void AwakeItem()
	{
		helperBranch2Nest = GameObject.Find("helper_branch_2_nest");
		helperBranch2Flappy = GameObject.Find("helper_branch_2_flappy");
		branch1 = GameObject.Find("helper1_ik").GetComponent<tree_1_04F_Branch>();
		branch2 = GameObject.Find("helper2_ik").GetComponent<tree_1_04F_Branch>();
	}
	public override void RegisterItem()
	{
		branch1.SetLoad(0, true);
		
		// The nest reference has to be set here, because IdleLogic and MoveXLogic read
		// nest.nestState every frame.
		nest = scene.items["Nest"].GetComponent<item_1_04F_Nest>();

		// The bird starts attached to the first branch's helper_tree_branch_1 bone. Its z stays as
		// it is.
		boneFollower = Globals.UpdateBoneFollower(gameObject, "branch1", "helper_tree_branch_1");
		boneFollower.followZPosition = false;

		// Seeds position, whose z FlyTo keeps for every later leg.
		position = transform.position;

		onLogic += OnLogic;
	}

	private IEnumerator RestoringCoroutine()
	{
		yield return new WaitForSeconds(1f);
		isDeserializing = false;
	}

	void OnDeserialized()
	{
		// Pauses OnLogic for 1 s through RestoringCoroutine.
		isDeserializing = true;
		StartCoroutine(RestoringCoroutine());
	}
	#endregion
}
