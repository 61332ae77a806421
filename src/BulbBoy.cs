/*
 * Drives the player character: it wires up its light, head helper and pad icon, queues move
 * requests and hands them to the current move system. Each move request runs through a coroutine
 * that waits out dream hints and registered blockers before calling StartMove, and walkInQueue
 * rejects new requests during that wait. FixedUpdate or LateUpdate, depending on lateMoveUpdate,
 * forwards to UpdateMove. StopMove resets the move system's state and pose; the better-not
 * reaction and the distance guard both use it.
 */
using UnityEngine;
using System.Collections;

[DoNotSerializePublic]
public class BulbBoy : ABulbBoy {

	private GameObject headHelper = null;
	public delegate bool DelegateOnStartMove();
	/// <summary>
	/// Called instead of moving when the agent is missing or inactive; the bool it returns is
	/// ignored.
	/// </summary>
	public BulbBoy.DelegateOnStartMove onStartMove;

	/// <summary>
	/// Wyścia na MoveUpdate
	/// </summary>
	public bool lateMoveUpdate = false;

	/// <summary>
	/// Each Awake replaces the static move components with new instances, which every BulbBoy then
	/// shares.
	/// </summary>
	void Awake () {
		// Inicjuj subsystemy
		ABulbBoy.MoveWalk = new MoveWalkComponent();
		ABulbBoy.MoveRoll = new MoveRollComponent();
		ABulbBoy.MoveSwim = new MoveSwimComponent();
		ABulbBoy.MoveFly = new MoveFlyComponent();
		ABulbBoy.MoveVomit = new MoveVomitComponent();
		ABulbBoy.MoveSpider = new MoveSpiderComponent();

		// Pobranie domyślnych referencji -------
		agent = GetComponent<CustomPolyNavAgent>();
		animations = GetComponent<AnimationsFramework>();
		dreamHints = GetComponent<DreamHintManager>();

		// The light manager is stored, and its FakeLight child hidden, only when the light child
		// exists.
		Transform tmpTransform = transform.FindChild("BulbBoyLight");
		if (tmpTransform)
		{
			lightManager = tmpTransform.GetComponent<LightManager>();
			tmpTransform = tmpTransform.FindChild("FakeLight");
			if (tmpTransform)
			{
				tmpTransform.GetComponent<Light2D.LightSprite>().enabled = false; 
				tmpTransform.GetComponent<MeshRenderer>().enabled = false;
			}
		}
		// Runs after the light manager lookup because it reparents that light onto the head
		// helper.
		UpdateHeadHelper();

		// Icon shown above the head for the item pinned while a pad is used; LateUpdate positions
		// it each frame.
		actualPinnedUsingPad = new GameObject();
		actualPinnedUsingPad.name = "InventoryItemPinned (pad)";
		actualPinnedUsingPad.AddComponent<SpriteRenderer>();
		actualPinnedUsingPad.layer = 14;
		actualPinnedUsingPad.transform.parent = transform;
		actualPinnedUsingPad.transform.localPosition = new Vector3(0,0,-0.1f);
		actualPinnedUsingPad.transform.position = GetHeadHelper().transform.position;
	}

	void Start () {
		// Binds the move system to this character and resets its direction, position and moving
		// mode before the observer starts.
		moveSystem.StartMoveObserverWithBulbBoy(this);
		if (fakeLightManager)
			fakeLightManager.StartFadeOut(0);
		StartCoroutine(StartIdleLoopSequenceCoroutine());
	}

	public GameObject actualPinnedUsingPad = null;
	void LateUpdate()
	{
		// With lateMoveUpdate set, movement runs here instead of in FixedUpdate.
		if (lateMoveUpdate)
			moveSystem.UpdateMove(transform);
		if (lightManager && lightManager.transform.parent != null)
			lightManager.transform.localRotation = lightManager.transform.parent.parent.parent.transform.localRotation;
		if (UserInterfaceManager.playerUsingPad)
		{
			float offsX = 2;
			// The icon sits 2 units scaled by body height above the head: at a y scale of 0.5 it
			// is 1 unit up. Its size is 0.8 of the body scale, and its rotation is cleared.
			actualPinnedUsingPad.transform.position = GetHeadHelper().transform.position + new Vector3(0, offsX * transform.localScale.y, -0.1f);
			actualPinnedUsingPad.transform.localScale = 0.8f * new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.y);
			actualPinnedUsingPad.transform.rotation = Quaternion.identity;
			// The pinned icon shows only on the character currently using the pad, or on any
			// character when none is set.
			if (CursorManager.pinnedItem != null && (AMoveComponent.actualUsingBB == this || AMoveComponent.actualUsingBB == null)) {
				actualPinnedUsingPad.GetComponent<SpriteRenderer>().sprite = CursorManager.pinnedItem.iconSprite;
	        } else {
	        	actualPinnedUsingPad.GetComponent<SpriteRenderer>().sprite = null;
			}
		}
	}


	// ----------------------
	/// <summary>
	/// Aktualizacja referencji do aktualnego HeadHelpera.
	/// </summary>
	/// <returns></returns>
	public void UpdateHeadHelper(GameObject helper = null)
	{
		// Without an argument, the default Helpers/HeadHelper child is used; the light then moves
		// onto the chosen helper with zeroed local position and rotation.
		if (helper != null)
			headHelper = helper;
		else
		{
			headHelper = transform.FindChild("Helpers").FindChild("HeadHelper").gameObject;
		}

		if (lightManager)
		{
			lightManager.transform.parent = headHelper.transform;
			lightManager.transform.position = new Vector3(headHelper.transform.position.x, headHelper.transform.position.y, lightManager.transform.position.z);
			lightManager.transform.localPosition = Vector3.zero;
			lightManager.transform.localRotation = Quaternion.identity;
			lightManager.myTransform = headHelper.transform;
		}
	}

	/// <summary>
	/// Aktualny HeadHelper.
	/// </summary>
	/// <returns></returns>
	public GameObject GetHeadHelper()
	{
		return headHelper;
	}
	// ------------------
	public bool betterNotInProgress = false;
	public bool BetterNot(AItem targetItem = null, string otherAnimation = "", string nextAnim = "")
	{
		// Always returns true; the reaction runs asynchronously under cursor management.
		Globals.StartCoroutineWithCursorManagement(this,BetterNotItSequnceCoroutine(targetItem, otherAnimation, nextAnim));
		return true;
	}

	IEnumerator BetterNotItSequnceCoroutine(AItem targetItem, string otherAnimation, string nextAnim = "")
	{
		betterNotInProgress = true;
		StopMove();


		// In a moving scene the character faces the item, plays the reaction once and waits for it
		// to end; otherwise only a sound plays, followed by a 0.6 s wait.
		if (GameSceneManager.actualSubScene.movingScene)
		{
			if (targetItem != null)
			{
				if (targetItem.transform.position.x > transform.position.x)
					moveSystem.FlipX(1);
				else
					moveSystem.FlipX(-1);
			}
			if (otherAnimation == string.Empty)
				animations.StartAnimation("better_not",false);
			else
				animations.StartAnimation(otherAnimation, false);

			yield return new WaitForSeconds(moveSystem.GetActiveAnimation().DurationToAnimationEnd());
			
			CursorManager.SetPinnedItem(null, false);
			// Only the default reaction resets to the start pose; a custom animation is left as it
			// ends until nextAnim or another call changes it.
			if (otherAnimation == string.Empty)
				moveSystem.GetActiveAnimation().SetStartPose();
		} else {
			GameObject listener = null;
			// In this level the sound is heard at the head helper; elsewhere the listener is null.
			if (Application.loadedLevelName == "1_05B_HeadlessChicken")
				listener = Globals.bulbBoy.GetHeadHelper();
			Globals.soundSystem.PlayManual("better_not", listener, 1,true);
			yield return new WaitForSeconds(0.6f);
		}

		if(nextAnim != string.Empty)
			moveSystem.GetActiveAnimation().StartAnimation(nextAnim, false);
		betterNotInProgress = false;
	}
	// ==========================================================================================

	IEnumerator StartIdleLoopSequenceCoroutine()
	{
		yield return new WaitForSeconds(1.0f);
	}

	private IEnumerator StartMoveSequenceCoroutine(Vector3 standPos, AItem it = null, bool animationEnabled = true, bool eventOnStartMove = true, System.Action<bool> arrivedCallback = null)
	{
		moveSystem.moving = false;
		moveSystem.targetItem = null;
		// Without an active agent, the onStartMove handler replaces the move entirely and the
		// coroutine ends.
		if ((agent == null || !agent.isActiveAndEnabled) && eventOnStartMove && onStartMove != null)
		{
			onStartMove();
			yield break;	
		}
		// While a request is waiting in the queue, later requests return without moving.
		if (walkInQueue)
			yield break;
		// A stand position with zero x and y counts as unset and is ignored.
		if (standPos.x == 0 && standPos.y == 0)
			yield break;	// Gdy miejsce stania jest w punkcie początkowym zrzutu.
		if (agent != null)
			agent.itemStandHelper = standPos;

		// Set before waiting, so requests that arrive during dream hints or blockers are dropped.
		walkInQueue = true;

		if (dreamHints != null && dreamHints.show)
			do
			{
				yield return null;
			}
			while (dreamHints.show);
		if (blockingQueue.Count > 0)
			do
			{
				// Blockers leave the set once Blocking returns false; the set is checked once per
				// frame, and the walk starts only when it is empty.
				blockingQueue.RemoveWhere(blocker => !blocker.Blocking());
				
				yield return null;
			}
			while (blockingQueue.Count > 0);

		walkInQueue = false;

		Vector3 startPos = transform.position;
		moveSystem.StartMove(standPos,it,animationEnabled,eventOnStartMove,arrivedCallback);

		// In modes other than Roll and Vomit, a route longer than 50 units is cancelled one frame
		// later, and the character moves back to where it started, with no target item.
		if (moveTypeEnum != ABulbBoy.MoveTypeEnum.Roll && moveTypeEnum != ABulbBoy.MoveTypeEnum.Vomit && agent.remainingDistance > maxMovingDistance) {
			yield return null;
			StopMove();
			moveSystem.StartMove(startPos,null,animationEnabled,eventOnStartMove);
		}
	}

	private float maxMovingDistance = 50f;

	public bool walkInQueue = false;

	public void StartMoveSystem(AItem it, bool animationEnabled = true, bool eventOnStartMove = true, System.Action<bool> arrivedCallback = null)
	{
		// A new request to the current target item is ignored unless the item allows repeated
		// moves; a zero stand position is also ignored.
		if (it.canStartMoveManyTimesToThisItem || (moveSystem.targetItem != it))
		{
			Vector3 standPos = it.GetStandPosition();
			if (standPos != Vector3.zero)
			{
				StartCoroutine(StartMoveSequenceCoroutine(standPos,it,animationEnabled,eventOnStartMove,arrivedCallback));
			}
		}
	}

	/// <summary>
	/// A HashSet, so adding the same blocker twice keeps one entry.
	/// </summary>
	private System.Collections.Generic.HashSet<IWalkObserverBlocker> blockingQueue = new System.Collections.Generic.HashSet<IWalkObserverBlocker>();

	public void AddBlocker(IWalkObserverBlocker blocker)
	{
		blockingQueue.Add(blocker);
	}

	public void ClearBlockers()
	{
		blockingQueue.Clear();
	}

	public void StartMoveSystem(Vector3 t, bool animationEnabled = true, bool eventOnStartMove = true, System.Action<bool> arrivedCallback = null)
	{
		StartCoroutine(StartMoveSequenceCoroutine(t, null, animationEnabled, eventOnStartMove, arrivedCallback));
	}

	public void StopMove(bool stopAnimations = true)
	{
		if (agent) {
			agent.Stop();	
		}
		if (moveSystem.actMoveManualSound != null)
			Globals.soundSystem.StopManual(moveSystem.actMoveManualSound);
		moveSystem.moving = false;
		moveSystem.targetItem = null;
		moveSystem.pinnedItemForUse = null;
		if (animations != null && stopAnimations)
		{
			// Without an idle animation name the start pose is applied; otherwise that idle
			// animation loops.
			if (moveSystem.idleAnimationName == string.Empty)
				animations.SetStartPose();
			else
				animations.StartAnimation(moveSystem.idleAnimationName, true);    	
		}
    }

	public bool CanBeAttacked()
	{
		// Order matters: death, and the eel's electrocution in that scene, make the character
		// attackable even with the cursor hidden. Otherwise it is attackable only while moving, or
		// while the active animation is the default moving one or unnamed.
		if (dead)
			return true;
		if (GameSceneManager.actualSubScene is scene_3_04B_Main && npc_3_04B_Eelpout.electrocuteInProgress)
			return true;
		if (!CursorManager.showCursor)
			return false;
		if (moveSystem.moving ||
			(moveSystem.GetActiveAnimation() != null && moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == moveSystem.defaultMovingAnimationName) ||
			(moveSystem.GetActiveAnimation() != null && moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == null))
			return true;
		return false;
	}

	public void Hide()
	{
		// Only the Mesh child is deactivated; this object and its components keep running.
		transform.FindChild("Mesh").gameObject.SetActive(false);
	}
	public void Show()
	{
		transform.FindChild("Mesh").gameObject.SetActive(true);
	}
	void FixedUpdate () {
		// The default path for movement; LateUpdate takes over when lateMoveUpdate is set.
		if (!lateMoveUpdate) moveSystem.UpdateMove (transform);
	}

	void OnDeserialized()
	{
		// After deserialization, Start runs again to rebind the move system and restart the idle
		// coroutine.
		Start();
	}
}
