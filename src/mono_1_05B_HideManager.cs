using UnityEngine;
using System.Collections;

/// <summary>
/// Hiding from the headless chicken in 1_05B. While bbHidden is set the chicken cannot kill the
/// hero; he stays hidden until the player clicks or HideCancel is called.
/// </summary>
public class mono_1_05B_HideManager : MonoBehaviour
{
	public static bool bbHidden = false;

	/// <summary>
	/// Set by HideCancel or a click; the running hide sequence then brings the hero out.
	/// </summary>
	private static bool hideCanceled = false;

	void Awake()
	{
		bbHidden = false;
		hideCanceled = false;
	}

	public static void HideCancel()
	{
		hideCanceled = true;
	}

	/// <summary>
	/// Hides bb at the hiding place facing direction (1 or -1). With hideHead he only tucks his
	/// head away (hide_head, hide_head_loop, hide_head_reverse); without it the hiding place opens
	/// and he goes inside. A click brings him out and sends him to the clicked point.
	/// </summary>
	public static IEnumerator HideSequenceCoroutine(AnimationsFramework hidingPlace, BulbBoy bb, int direction, bool hideHead)
	{
		bbHidden = true;
		hideCanceled = false;

		bb.StopMove(true);
		bb.moveSystem.direction = direction;
		bb.moveSystem.UpdateFlipX(bb.transform);
		bb.moveSystem.enabled = false;

		bb.animations.SetStartPose();
		if (hideHead)
		{
			bb.animations.StartAnimation("hide_head", false, 0, true);
			yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0));
			bb.animations.StartAnimation("hide_head_loop", true, 0, true);
		}
		else
		{
			bb.animations.StartAnimation("hide", false, 0, true);
			hidingPlace.StartAnimation("open_start", false, 0, true);
			yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0));
			hidingPlace.StartAnimation("open_reverse", false, 0, true);
			bb.Hide();
		}

		// The cursor comes back while hidden, so the player can click to come out.
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;

		// The clicked point is kept so the hero walks there straight after leaving.
		Vector3 clickPosition = Vector3.zero;
		bool clicked = false;
		do
		{
			yield return null;
			if (InputManager.clickDown)
			{
				clicked = true;
				clickPosition = InputManager.mousePosition3D;
				hideCanceled = true;
			}
		}
		while (!hideCanceled);

		CursorManager.showCursor = false;

		if (hideHead)
		{
			bb.animations.StartAnimation("hide_head_reverse", false, 0, true);
			yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0));
		}
		else
		{
			hidingPlace.StartAnimation("open_start", false, 0, true);
			bb.Show();
			bb.animations.StartAnimation("hide_reverse", false, 0, true);
			yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0));
			hidingPlace.StartAnimation("open_reverse", false, 0, true);
		}
		bb.animations.SetStartPose();

		bb.moveSystem.enabled = true;
		bbHidden = false;
		hideCanceled = false;

		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		if (clicked)
		{
			bb.StartMoveSystem(clickPosition);
		}
	}
}
