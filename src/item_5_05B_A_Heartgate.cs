/*
 * Heart gate with four states. It starts in BeginLevel with its light faded out at once.
 * Introduction plays its animation and then switches to Idle. Clicking the gate enters Open, which
 * hides the cursor, disables the item, plays the opening and only then turns off the roll
 * collider.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_A_Heartgate : AItem
{
	public enum State { Idle, Open, BeginLevel, Introduction }
	BoxCollider2D rollCollider;

	void OnTarget ()
	{
		ChangeState(item_5_05B_A_Heartgate.State.Open);
	}

	void Idle_Enter ()
	{
		animations.StartAnimation("idle", true, 0, true);
	}

	void BeginLevel_Enter ()
	{
		animations.SetStartPose();
		animations.StartAnimation("begin_level", false, 0, true);
		lightManager.StartFadeOut(0, iTween.EaseType.linear, 0);
	}
	
	IEnumerator Introduction_Enter ()
	{
		animations.StartAnimation("introduction", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		ChangeState (item_5_05B_A_Heartgate.State.Idle);
	}

	IEnumerator Open_Enter ()
	{
		CursorManager.showCursor = false;
		
		Disable();
		
		animations.StartAnimation("open", false, 0, true);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		rollCollider.enabled = false;

		// The cursor comes back one frame end after the collider is disabled.
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}

	public override void AwakeItem ()
	{
		Initialize<item_5_05B_A_Heartgate.State>();
		rollCollider = transform.FindChild("Collider").FindChild("RollCollider").GetComponent<BoxCollider2D>();
	}
	
	public override void RegisterItem ()
	{
		ChangeState(item_5_05B_A_Heartgate.State.BeginLevel);
		onTarget += OnTarget;
	}
} //class end
