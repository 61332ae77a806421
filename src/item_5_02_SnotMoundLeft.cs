/*
 * Handles the left snot mound. Each frame it checks whether the walking bulb boy is between the
 * left and right helpers and stores the result in the static inSnot. On entering, it switches the
 * boy to a silent slow snot walk at 0.6; on leaving, it switches back to the floor walk at 3.5. In
 * both cases it restarts any pending move. Clicking shows a two-second thought bubble.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_SnotMoundLeft : AItem
{
	/// <summary>
	/// Static so other code can read it; it is reset in AwakeItem and recomputed each frame.
	/// </summary>
	public static bool inSnot = false;
	public BulbBoy walkingBulbBoy;
	private bool inSnotOld;
	private bool lookAtBodyInProgress;

	public override void AwakeItem() {
		inSnot = false;
		walkingBulbBoy = GameObject.Find("BulbBoyWalking_5_02").GetComponent<BulbBoy>();
	}
	
	private void OnLogic() {
    	Vector3 boyPosition = Globals.bulbBoy.transform.position;
    	Vector3 helperLeftPosition = helpers["LeftHelper"].transform.position;
    	Vector3 helperRightPosition = helpers["RightHelper"].transform.position;
		inSnot = false;
		// Only the body named BulbBoyWalking_5_02 counts, so when another bulb boy object is
		// current, inSnot is false and is handled as leaving.
		if (Globals.bulbBoy.name == "BulbBoyWalking_5_02" && boyPosition.x > helperLeftPosition.x && boyPosition.x < helperRightPosition.x) {
			inSnot = true;
		}
		// The target is captured before StopMove and then used to restart the walk in the new
		// mode. A zero position with no item means there is nothing to resume.
		Vector3 targetPosition = Globals.bulbBoy.moveSystem.targetPosition;
		AItem targetItem = Globals.bulbBoy.moveSystem.targetItem;
		if (inSnot && !inSnotOld) {
			animations.StartAnimation("wiggle", false, 0, true);
			Globals.bulbBoy.StopMove();
			Globals.bulbBoy.moveSystem.SetMoveSound(null);
			Globals.bulbBoy.moveSystem.ChangeMovingMode("snot_walk", string.Empty, .6f);
			if (targetItem != null || targetPosition.x != 0 || targetPosition.y != 0 || targetPosition.z != 0) {
				Globals.bulbBoy.moveSystem.StartMove(targetPosition, targetItem);
			}
		}
		if (!inSnot && inSnotOld) {
			animations.StartAnimation("wiggle", false, 0, true);
			Globals.bulbBoy.StopMove();
			Globals.bulbBoy.moveSystem.SetMoveSound("walk_floor");
			Globals.bulbBoy.moveSystem.ChangeMovingMode("walk", string.Empty, 3.5f);
			if (targetItem != null || targetPosition.x != 0 || targetPosition.y != 0 || targetPosition.z != 0) {
				Globals.bulbBoy.moveSystem.StartMove(targetPosition, targetItem);
			}
		}
		inSnotOld = inSnot;
	}
	
	private void OnClick() {
		// The flag blocks a second bubble while the two-second one is showing.
		if (!lookAtBodyInProgress) {
			Globals.StartCoroutineWithCursorManagement(this, LookAtBodySequenceCoroutine());
		}
	}
	
	private IEnumerator LookAtBodySequenceCoroutine() {
		if (Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Roll) {
			// When rolling with zero gravity, the bubble is skipped without setting the flag.
			if (Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale == 0) {
				yield break;
			}
		}
		lookAtBodyInProgress = true;
		Globals.bulbBoy.StopMove();
		Globals.bubblesManager.StartBubble("image_5_02_thought_body", Globals.bulbBoy.gameObject, BubbleManager.BubbleType.Thought, 2);
		yield return new WaitForSeconds(2);
		lookAtBodyInProgress = false;
	}
	
	public override GameObject GetStandHelper() {
		GameObject helper = helpers["StandHelper"];
		// The stand helper is moved to the mouse point, so each click gives a fresh place to
		// stand.
		helper.transform.position = InputManager.mousePosition3D;
		return helpers["StandHelper"];
	}

	public override void RegisterItem() {
		onClick += OnClick;
		onLogic += OnLogic;
	}
}
