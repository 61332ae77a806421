/*
 * A door whose response to targeting depends on its state. ToHide runs the shared hide sequence,
 * ToOpen plays reach and open animations and then exits to the "2_04_PoopessPuzzle" level, and
 * ToEnter exits to that level directly. The door starts in ToHide, and the eating scene's
 * background item switches it to ToOpen.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_Door : AItem
{
	/// <summary>
	/// The state.
	/// </summary>
	public enum State
	{
		ToHide,
		ToOpen,
		ToEnter
	};

	/****/
	public void OnTarget ()
	{
		if ((State)GetState () == State.ToOpen) {			
			Globals.StartCoroutineWithCursorManagement (this, OpenSequenceCoroutine ());
		} else if ((State)GetState () == State.ToEnter) {			
			Globals.StartCoroutineWithCursorManagement (this, EnterSequenceCoroutine ());
		} else {			
			Globals.StartCoroutineWithCursorManagement (this, mono_1_05B_HideManager.HideSequenceCoroutine (animations, Globals.bulbBoy, -1, true));
		}
	}
	/****/
	private IEnumerator OpenSequenceCoroutine ()
	{		
		Globals.bulbBoy.animations.StartAnimation ("door_reach", false, 0);
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		Globals.bulbBoy.animations.SetStartPose ();
		animations.StartAnimation ("open_start", false, 0);
		// The scene's fade-out time and volume fade are set before StartExitToLevel so the exit
		// uses them.
		scene.fadeOutTime = 3;
		scene.changeVolumeFadeOut = true;
		GameSceneManager.StartExitToLevel ("2_04_PoopessPuzzle");
		// Waits until the door's open animation on track 0 ends.
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
	}
	/****/
	private IEnumerator EnterSequenceCoroutine ()
	{
		GameSceneManager.StartExitToLevel ("2_04_PoopessPuzzle");
		yield return null;
	}
	/****/
	public virtual GameObject GetStandHelper ()
	{
		// In ToEnter the player stands at a separate enter helper; every other state uses
		// StandHelper.
		if ((State)GetState () == State.ToEnter) {
			return helpers ["StandEnterHelper"];
		}
		return helpers ["StandHelper"];
	}
	/****/
	public override void AwakeItem ()
	{		
		Initialize<State>();
	}
	/****/
	public override void RegisterItem ()
	{
		ChangeState (State.ToHide);
		onTarget += OnTarget;
	}
}
