/*
 * Moves Globals.bulbBoy between walking on the ground and crawling on the glass in spider mode.
 * GetStandHelper and GetGlassStandHelper choose where to walk from the click. When reaching the
 * click means changing surface, they set a postpone flag and save the click. OnTarget then starts
 * the matching jump coroutine, which raycasts to the other surface, slides the character along y,
 * changes state and move type, and walks on to the saved item or click. State enter handlers
 * toggle both colliders and set the serialized onGlass/onGround flags, which OnDeserialized uses
 * to rebuild the move type after a load.
 */
using UnityEngine;
using System.Collections;

public class item_4_04B_Ground : AItem
{
	/// <summary>
	/// Roll turns off the ground and glass colliders; the other two states turn them on and record
	/// which surface the character is on.
	/// </summary>
	public enum State
	{
		Roll,
		OnTheGlass,
		OnTheGround
	}

	private AItem glassItem;
	private BoxCollider glassCollides;
	private CapsuleCollider groundCollider;

	private PolyNavObstacle barrierObstacle1;
	private PolyNavObstacle barrierObstacle2;

	/// <summary>
	/// Set by the stand-helper methods when the destination needs a jump, and used once by
	/// OnTarget, which clears it before starting the jump.
	/// </summary>
	[SerializeThis]
	private bool postponeJumpOnGlass = false;
	[SerializeThis]
	private bool postponeJumpOnGround = false;
	/// <summary>
	/// Click saved with a postpone flag. After a jump the character walks to it only if it lies
	/// toward the new surface: above the character after reaching the glass, below after reaching
	/// the ground.
	/// </summary>
	private Vector3 postponePosition = Vector3.zero;
	/// <summary>
	/// Item to walk to after a jump. The jump and restore sequences clear it, and OnTarget clears
	/// it when another item was clicked in the meantime.
	/// </summary>
	public AItem postponeItem  = null;

	/// <summary>
	/// Serialized copies of the state, written by the enter handlers and read by OnDeserialized.
	/// </summary>
	[SerializeThis]
	public bool onGlass = false;
	[SerializeThis]
	public bool onGround = false;

	#region Logic

	#region Debug

	/// <summary>
	/// Ends of the last raycast in each jump sequence, drawn on every logic tick by OnLogic.
	/// </summary>
	private Vector2 groundStartPoint = Vector2.zero;
	private Vector2 groundEndPoint = Vector2.zero;
	private Vector2 glassStartPoint = Vector2.zero;
	private Vector2 glassEndPoint = Vector2.zero;
	private void OnLogic()
	{
		Debug.DrawLine(groundStartPoint, groundEndPoint, Color.red);
		Debug.DrawLine(glassStartPoint, glassEndPoint, Color.blue);

		Debug.DrawRay(Globals.bulbBoy.transform.position, Vector2.down, Color.green);
		Debug.DrawRay(Globals.bulbBoy.transform.position, Vector2.right, Color.green);
	}

	#endregion

	/// <summary>
	/// Hooked to the spider's onStartMove in RegisterItem; it returns true in every case.
	/// </summary>
	public bool OnStartMove()
	{
		return true;
	}

	private void OnOver()
	{
		if(IsItemEnabled() && (State)GetState() == State.OnTheGround && CursorManager.pinnedItem == null)
		{
			UserInterfaceManager.lastClickedItem = null;

			// Walks toward the mouse only when the target is more than 0.25 units from the current
			// one in XY. So a current target of (1,0) and a mouse at (1.2,0), 0.2 apart, keep the
			// move running.
			if(GameSceneManager.IsWalkingScene() && !GameSceneManager.actualSubScene.IsCameraMoved() && Globals.bulbBoy.moveSystem.targetItem == null && Globals.Vector3DistanceXY(Globals.bulbBoy.moveSystem.targetPosition, InputManager.mousePosition3D) > 0.25f)
			{
				Globals.bulbBoy.StartMoveSystem(InputManager.mousePosition3D, true, true);
			}
			CursorManager.SetPinnedItem(null);
		}
	}

	#endregion

	#region Mouse

	private void OnTarget()
	{
		// If a different item was clicked since the postpone, the pending jump and saved item are
		// dropped.
		if(postponeItem != null)
		{
			if(!(UserInterfaceManager.lastClickedItem is item_4_04B_Glass) || !(UserInterfaceManager.lastClickedItem is item_4_04B_Ground))
			{
				if(postponeItem != UserInterfaceManager.lastClickedItem)
				{
					postponeJumpOnGlass = false;
					postponeJumpOnGround = false;
					postponeItem = null;
				}
			}
		}

		if(postponeJumpOnGlass)
		{
			postponeJumpOnGlass = false;
			Globals.StartCoroutineWithCursorManagement(this, JumpOnGlassSequenceCoroutine());
		}
		else if(postponeJumpOnGround)
		{
			postponeJumpOnGround = false;
			Globals.StartCoroutineWithCursorManagement(this, JumpOnGroundSequenceCoroutine());
		}
		// Turns back on the flag that PostponeWalkFromGlassToGroundItem clears.
		Globals.bulbBoy.moveSystem.pinnedItemActiveOnReachDestination = true;
	}

	#endregion

	#region Actions

	#region Sequences

	public void PostponeWalkFromGlassToGroundItem(AItem item, Vector3 standPos)
	{
		postponeItem = item;
		// The character walks to this item, whose stand helper then finds the jump point for the
		// glass state.
		Globals.bulbBoy.StartMoveSystem(this, true, true);
		Globals.bulbBoy.moveSystem.pinnedItemActiveOnReachDestination = false;
	}

	public void PostponeWalkFromGroundToGlassItem(AItem item, Vector3 standPos)
	{
		postponeItem = item;
		Globals.bulbBoy.StartMoveSystem(glassItem, true, true);
	}

	/// <summary>
	/// Moves the character straight along y by dist over time. At progress p its y is startPos.y +
	/// p * dist, so dist -3 at p 0.5 gives startPos.y - 1.5. Both barriers are off during the
	/// slide, and the caller turns them back on after landing.
	/// </summary>
	private IEnumerator JumpMoveSequenceCoroutine(Vector3 startPos, float dist, float time)
	{
		barrierObstacle1.enabled = false;
		barrierObstacle2.enabled = false;

		float progress = 0.0f;
		
		Vector3 targetPos = startPos;
		targetPos.y += dist;
		do
		{
			Globals.IncrementProgress(ref progress, time);
			Globals.bulbBoy.transform.position = startPos + (targetPos - startPos) * progress;
			yield return null;
		} while(progress < 1.0f);
	}

	public IEnumerator JumpOnGlassSequenceCoroutine()
	{
		Globals.bulbBoy.StopMove();
		// Off while on the glass; JumpOnGroundSequenceCoroutine turns both back on at its end.
		Globals.bulbBoy.GetComponent<itemZ>().enabled = false;
		((MoveWalkComponent)Globals.bulbBoy.moveSystem).updatingScale = false;

		Globals.bulbBoy.animations.StartAnimation("jump", false);
		yield return new WaitForSeconds(0.2f);

		Vector2 origin = Globals.Vector3ToVector2(Globals.bulbBoy.transform.position);
		// Casts down from y = -2 at the character's x against layer 28. The signed gap to the hit
		// becomes the slide distance.
		origin.y = -2.0f;
		RaycastHit2D hit = Physics2D.Raycast(origin, -Vector2.up, Mathf.Infinity, 1 << 28);
		float distance = hit.point.y - Globals.bulbBoy.transform.position.y;

		glassStartPoint = hit.point;
		glassEndPoint = Globals.Vector3ToVector2(Globals.bulbBoy.transform.position);

		yield return StartCoroutine(JumpMoveSequenceCoroutine(Globals.bulbBoy.transform.position, distance, 0.16f));

		// The state changes before the move type switches to Spider, so the colliders are on and
		// onGlass is set once spider movement starts.
		ChangeState(State.OnTheGlass);
		Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Spider;
		Globals.bulbBoy.moveSystem.StartMoveObserver(Globals.bulbBoy.gameObject);
		((MoveSpiderComponent)Globals.bulbBoy.moveSystem).MoveRelativeToPivot(2.0f);

		barrierObstacle1.enabled = true;
		barrierObstacle2.enabled = true;

		yield return null;

		Globals.bulbBoy.moveSystem.SetMoveSound("Spider_body_glass_walk");

		if(postponeItem != null)
		{
			Globals.bulbBoy.StartMoveSystem(postponeItem, true, true);
		}
		else
		{
			// With no saved item, the saved click is only followed if it is above the character,
			// on the glass side.
			if(postponePosition.y > Globals.bulbBoy.transform.position.y)
			{
				Globals.bulbBoy.StartMoveSystem(postponePosition, true, true);
			}
		}
		postponeItem = null;

		Globals.bulbBoy.moveSystem.pinnedItemActiveOnReachDestination = true;

	}

	/// <summary>
	/// Turns the character toward z = 180 over 0.2 s, casts up from y = -20 on layer 28 to find the
	/// ground, slides there with an extra 1.5 units, then switches to walking.
	/// </summary>
	public IEnumerator JumpOnGroundSequenceCoroutine()
	{
		Globals.bulbBoy.StopMove();
		Globals.bulbBoy.animations.StartAnimation("jump", false);

		Vector3 start = Globals.bulbBoy.transform.localRotation.eulerAngles;
		Vector3 rot = Vector3.zero;
		float progress = 0.0f;
		do
		{
			Globals.IncrementProgress(ref progress, 0.2f);
			// Interpolates from the starting angle, so a start of 0 at progress 0.5 gives 90.
			rot.z = start.z + (180.0f - start.z) * progress;
			Globals.bulbBoy.transform.localRotation = Quaternion.Euler(rot);
			yield return null;
		} while(progress < 1.0f);

		Vector2 origin = Globals.Vector3ToVector2(Globals.bulbBoy.transform.position);
		origin.y = -20.0f;
		RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up, Mathf.Infinity, 1 << 28);

		groundStartPoint = hit.point;
		groundEndPoint = Globals.Vector3ToVector2(Globals.bulbBoy.transform.position);

		float distance = hit.point.y - Globals.bulbBoy.transform.position.y;
		// Worked numbers: character y 2, hit y -1 gives distance -3 + 1.5 = -1.5. The slide ends
		// at y 0.5, which is above the hit, so the check below snaps it to -1.1.
		distance += 1.5f;

		yield return StartCoroutine(JumpMoveSequenceCoroutine(Globals.bulbBoy.transform.position, distance, 0.16f));

		ChangeState(State.OnTheGround);
		((MoveSpiderComponent)Globals.bulbBoy.moveSystem).MoveRelativeToPivot(-2.0f);
		Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Walk;
		Globals.bulbBoy.moveSystem.StartMoveObserver(Globals.bulbBoy.gameObject);

		if(Globals.bulbBoy.transform.position.y > hit.point.y)
		{
			Globals.bulbBoy.transform.position = Globals.Vector3WithY(Globals.bulbBoy.transform.position, hit.point.y - 0.1f);
		}

		barrierObstacle1.enabled = true;
		barrierObstacle2.enabled = true;

		yield return null;

		Globals.bulbBoy.moveSystem.SetMoveSound("Spider_body_walk_ground");

		if(postponeItem != null)
		{
			Globals.bulbBoy.StartMoveSystem(postponeItem, true, true);
		}
		else
		{
			// With no saved item, the saved click is only followed if it is below the character,
			// on the ground side.
			if(postponePosition.y < Globals.bulbBoy.transform.position.y)
			{
				Globals.bulbBoy.StartMoveSystem(postponePosition, true, true);
			}
		}
		postponeItem = null;

		Globals.bulbBoy.GetComponent<itemZ>().enabled = true;
		((MoveWalkComponent)Globals.bulbBoy.moveSystem).updatingScale = true;
		
		Globals.bulbBoy.moveSystem.pinnedItemActiveOnReachDestination = true;
	}

	#endregion

	#region States
	
	private void Roll_Enter()
	{
		DisableGroundAndGlassColliders();
	}

	private void OnTheGround_Enter()
	{
		EnableGroundAndGlassColliders();
		onGround = true;
		onGlass = false;
	}

	private void OnTheGlass_Enter()
	{
		EnableGroundAndGlassColliders();
		onGlass = true;
		onGround = false;
	}

	#endregion

	/// <summary>
	/// Collider fields must be assigned first; RegisterItem sets them before its first ChangeState.
	/// </summary>
	private void DisableGroundAndGlassColliders()
	{
		groundCollider.enabled = false;
		glassCollides.enabled = false;
	}

	private void EnableGroundAndGlassColliders()
	{
		groundCollider.enabled = true;
		glassCollides.enabled = true;
	}

	/// <summary>
	/// Uses the mouse point, unless the cursor is over another item that is neither this one nor
	/// the glass; then that item's stand helper position is used.
	/// </summary>
	private Vector3 GetClickPosition()
	{
		Vector3 standPos = InputManager.mousePosition3D;
		if(CursorManager.itemOver != null && CursorManager.itemOver != this && CursorManager.itemOver != glassItem)
		{
			standPos = CursorManager.itemOver.GetStandHelper().transform.position;
		}
		return standPos;

	}

	public GameObject GetGlassStandHelper()
	{
		GameObject standHelper = helpers["StandHelper"];
		
		Vector3 clickPos = GetClickPosition();

		// In Roll the helper keeps its last position.
		switch((State)GetState())
		{
			case State.OnTheGround:
			{
				// Right of the pipe waypoint the character is sent to the waypoint, and the jump
				// is postponed until arrival.
				if(Globals.bulbBoy.transform.position.x > scene.globalHelpers["WaypointPipeGroundHelper"].transform.position.x)
				{
					standHelper.transform.position = Globals.Vector3WithZ(scene.globalHelpers["WaypointPipeGroundHelper"].transform.position, Globals.bulbBoy.transform.position.z);
					postponeJumpOnGlass = true;
					postponePosition = clickPos;
				}
				else
				{
					standHelper.transform.position = clickPos;
					// Looks up to 20 units below the click on layer 20 for the glass jump
					// collider, and tries again from the character's x if the first ray misses.
					RaycastHit2D hit = Physics2D.Raycast(clickPos, new Vector2(0, -1), 20.0f, 1 << 20);
					if(!hit.collider || hit.collider.gameObject.name != "GlassJumpCollider")
					{
						Vector3 testPos = clickPos;
						testPos.x = Globals.bulbBoy.transform.position.x;
						hit = Physics2D.Raycast(testPos, new Vector2(0, -1), 20.0f, 1 << 20);
					}
					if(hit.collider && hit.collider.gameObject.name == "GlassJumpCollider")
					{
						standHelper.transform.position = Globals.Vector3WithZ(hit.point, Globals.bulbBoy.transform.position.z);
						postponeJumpOnGlass = true;
						postponePosition = clickPos;
					}
				}
				break;
			}
			case State.OnTheGlass:
			{
				// Subtracts the head-to-root offset so the character's head, not its root, ends at
				// the click.
				Vector3 differenceOffset = Globals.bulbBoy.GetHeadHelper().transform.position - Globals.bulbBoy.transform.position;
				standHelper.transform.position = clickPos - differenceOffset;
				break;
			}
		}
		return standHelper;
	}

	public override GameObject GetStandHelper()
	{
		GameObject standHelper = helpers["StandHelper"];
		
		Vector3 clickPos = GetClickPosition();

		switch((State)GetState())
		{
			case State.OnTheGround:
			{
				standHelper.transform.position = clickPos;
				break;
			}
			case State.OnTheGlass:
			{
				// Mirror of GetGlassStandHelper for the glass state, using the glass waypoint,
				// layer 19 and the ground jump collider.
				if(Globals.bulbBoy.transform.position.x > scene.globalHelpers["WaypointPipeGlassHelper"].transform.position.x)
				{
					standHelper.transform.position = Globals.Vector3WithZ(scene.globalHelpers["WaypointPipeGlassHelper"].transform.position, Globals.bulbBoy.transform.position.z);
					postponeJumpOnGround = true;
					postponePosition = clickPos;
				}
				else
				{
					standHelper.transform.position = clickPos;
					Vector3 origin = Globals.Vector3WithZ(clickPos, 0.0f);
					// Raised 20 units so the 20-unit downward ray spans from above the click down
					// to it. The retry ray starts at the click's own height.
					origin.y += 20.0f;
					RaycastHit2D hit = Physics2D.Raycast(origin, new Vector2(0, -1), 20.0f, 1 << 19);
					if(!hit.collider || hit.collider.gameObject.name != "GroundJumpCollider")
					{
						Vector3 testPos = clickPos;
						testPos.x = Globals.bulbBoy.transform.position.x;
						hit = Physics2D.Raycast(testPos, new Vector2(0, -1), 20.0f, 1 << 19);
					}
					if(hit.collider && hit.collider.gameObject.name == "GroundJumpCollider")
					{
						standHelper.transform.position = Globals.Vector3WithZ(hit.point, Globals.bulbBoy.transform.position.z);
						postponeJumpOnGround = true;
						postponePosition = clickPos;
					}
				}
				break;
			}
		}
		// A negative x scale marks a helper left of the character, giving the facing at arrival.
		Vector3 direction = new Vector3(1, 1, 1);
		if(standHelper.transform.position.x < Globals.bulbBoy.transform.position.x)
		{
			direction.x = -1;
		}
		standHelper.transform.localScale = direction;

		return standHelper;
	}

	#endregion

	#region Scene

	public override void AwakeItem()
	{
		// Sets up the state machine and finds both barriers by object name;
		// JumpMoveSequenceCoroutine needs them.
		this.Initialize<State>();
		barrierObstacle1 = GameObject.Find("BarrierObstacle1").GetComponent<PolyNavObstacle>();
		barrierObstacle2 = GameObject.Find("BarrierObstacle2").GetComponent<PolyNavObstacle>();
	}

	public override void RegisterItem()
	{
		glassItem = scene.items["Glass"].GetComponent<AItem>();
		groundCollider = transform.FindChild("Collider").GetComponent<CapsuleCollider>();
		glassCollides = scene.items["Glass"].transform.FindChild("Collider").GetComponent<BoxCollider>();
		// Must follow the collider lookups, because entering Roll disables both colliders.
		ChangeState(State.Roll);
		
		scene.GetComponent<scene_4_04B_Skullberry>().bulbBoySpider.onStartMove += OnStartMove;
		
		onTarget += OnTarget;
		onLogic += OnLogic;
		onOver += OnOver;
	}

	#endregion

	#region Event

	/// <summary>
	/// Waits until Globals.bulbBoy is the object named BulbBoySpider_4_04B, then applies the end
	/// state of a glass jump without animation, changing state last.
	/// </summary>
	IEnumerator RestoreOnGlassSequenceCoroutine()
	{
		do
		{
			yield return null;
		} while(Globals.bulbBoy.gameObject.name != "BulbBoySpider_4_04B");

		Globals.bulbBoy.StopMove();
		Globals.bulbBoy.GetComponent<itemZ>().enabled = false;
		((MoveWalkComponent)Globals.bulbBoy.moveSystem).updatingScale = false;

		Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Spider;
		Globals.bulbBoy.moveSystem.StartMoveObserver(Globals.bulbBoy.gameObject);
		((MoveSpiderComponent)Globals.bulbBoy.moveSystem).MoveRelativeToPivot(2.0f);

		if(postponeItem != null)
		{
			Globals.bulbBoy.StartMoveSystem(postponeItem, true, true);
		}
		else
		{
			if(postponePosition.y > Globals.bulbBoy.transform.position.y)
			{
				Globals.bulbBoy.StartMoveSystem(postponePosition, true, true);
			}
		}
		postponeItem = null;

		Globals.bulbBoy.moveSystem.SetMoveSound("Spider_body_glass_walk");

		ChangeState(State.OnTheGlass);
	}

	/// <summary>
	/// Ground counterpart of RestoreOnGlassSequenceCoroutine: same wait, walk move type, and the
	/// saved click followed only if it is below.
	/// </summary>
	IEnumerator RestoreOnGroundSequenceCoroutine()
	{
		do
		{
			yield return null;
		} while(Globals.bulbBoy.gameObject.name != "BulbBoySpider_4_04B");

		Globals.bulbBoy.StopMove();

		Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Walk;
		Globals.bulbBoy.moveSystem.StartMoveObserver(Globals.bulbBoy.gameObject);

		if(postponeItem != null)
		{
			Globals.bulbBoy.StartMoveSystem(postponeItem, true, true);
		}
		else
		{
			if(postponePosition.y < Globals.bulbBoy.transform.position.y)
			{
				Globals.bulbBoy.StartMoveSystem(postponePosition, true, true);
			}
		}
		postponeItem = null;

		Globals.bulbBoy.GetComponent<itemZ>().enabled = true;
		((MoveWalkComponent)Globals.bulbBoy.moveSystem).updatingScale = true;

		Globals.bulbBoy.moveSystem.SetMoveSound("Spider_body_walk_ground");

		ChangeState(State.OnTheGround);
	}

	private void OnDeserialized()
	{
		// Neither flag is set in Roll, so nothing is restored then.
		if(onGlass)
		{
			StartCoroutine(RestoreOnGlassSequenceCoroutine());
		}
		else if(onGround)
		{
			StartCoroutine(RestoreOnGroundSequenceCoroutine());
		}
	}

	#endregion 
}
