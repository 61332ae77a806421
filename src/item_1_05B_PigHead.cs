/*
 * A pig-head item with a lid. Targeting it while Closed opens it; the player's lid_open animation
 * raises an event that opens the lid mesh and, 1.5 seconds later, plays the head's reveal. Once it
 * is open, targeting it runs the shared hide sequence, and the player stands at whichever of two
 * helpers is nearer. After a load in the Open state, the animations jump to their end poses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_05B_PigHead : AItem
{
	public enum State
	{
		Closed,
		Open
	}

	/// <summary>
	/// lidObstacle is found by name in AwakeItem, turned off in RegisterItem, and turned on after
	/// the lid opens.
	/// </summary>
	private GameObject		lidObstacle;
	private bool			isDeserializing = false;
	/****/
	public void OnTarget ()
	{
		if ((State)GetState () == State.Closed) {			
			ChangeState (State.Open);
		
		} else {			
			Globals.StartCoroutineWithCursorManagement (this, mono_1_05B_HideManager.HideSequenceCoroutine (animations, Globals.bulbBoy, 1, true));
		}
	}
	/****/
	private IEnumerator Open_Enter ()
	{
		if (isDeserializing == false) {
			CursorManager.showCursor = false;

			Globals.bulbBoy.StopMove (true);
			Globals.bulbBoy.animations.StartAnimation ("lid_open", false, 0);

			yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
			// The pose is reset only if the player is still in lid_open or has no animation, so an
			// animation started in the meantime is not cut off.
			if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == null || Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "lid_open")
				Globals.bulbBoy.animations.SetStartPose ();
			lidObstacle.SetActive (true);

			// The coroutine waits to the end of the frame before showing the cursor again.
			yield return new WaitForEndOfFrame ();

			CursorManager.showCursor = true;
		} else {
			// The flag set by OnDeserialized is cleared here, so the opening sequence is not
			// replayed after a load.
			isDeserializing = false;
		}
	}
	/****/
	private void LidOpenEvent ()
	{
	
		meshes ["spine_1_05B_lid"].GetComponent<AnimationsFramework> ().StartAnimation ("open", false, 0);
		StartCoroutine (PigHeadRevealSequenceCoroutine ());
	}
	/****/
	private IEnumerator PigHeadRevealSequenceCoroutine ()
	{
		yield return new WaitForSeconds (1.5f);
		animations.SetStartPose ();
		animations.StartAnimation ("reveal", false, 0);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
		animations.StartAnimation ("idle", false, 0);
	}
	/****/
	private void LidShowEvent ()
	{
	}
	/****/
	public override GameObject GetStandHelper ()
	{
		if ((State)GetState () == State.Closed)
			return helpers ["StandHelperClosed"];
		
		GameObject helper1 = helpers ["StandHelperOpen1"];
		GameObject helper2 = helpers ["StandHelperOpen2"];



		float dist1 = Globals.Vector3DistanceXY (helper1.transform.position, Globals.bulbBoy.transform.position);
		float dist2 = Globals.Vector3DistanceXY (helper2.transform.position, Globals.bulbBoy.transform.position);

		// The helper nearer in the XY plane is chosen; for example, distances of 2.0 and 3.5 pick
		// helper1, and a tie picks helper2.
		return (dist1 < dist2) ? helper1 : helper2;
	}
	/****/
	public override void AwakeItem ()
	{
		Initialize<State> ();

		lidObstacle = GameObject.Find ("LidObstacle");
	}
	/****/
	public override void RegisterItem ()
	{
		Globals.bulbBoy.animations.AddEventCallback ("lid_open", LidOpenEvent);
		Globals.bulbBoy.animations.AddEventCallback ("lid2_show", LidShowEvent);

		lidObstacle.SetActive (false);
		ChangeState (State.Closed);			
		onTarget += OnTarget;
	
	}
	/****/
	private void OnDeserialized ()
	{
		if ((State)GetState () == State.Open) {
			AnimationsFramework lidAnimations = meshes ["spine_1_05B_lid"].GetComponent<AnimationsFramework> ();

			isDeserializing = true;

			// The head and lid are sped up (the lid to time scale 100) so idle and open reach
			// their end poses at once.
			SpeedUpAnimation ();
			lidAnimations.SetTimeScale (100);

			animations.StartAnimation ("idle", false, 0);
			lidAnimations.StartAnimation ("open", false, 0);

			SlowDownAnimation ();
		}
	}
}
