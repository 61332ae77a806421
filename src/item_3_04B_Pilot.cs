/*
 * A remote item with two states whose only visible effect here is which looping animation its
 * light mesh plays; clicking it loads the "Subroom_Pilot" scene. AwakeItem initializes the state
 * machine from the State enum, and RegisterItem enters WaitingForTurnOn. Each *_Enter method
 * carries a state's name and sets that state's light animation.
 */
using System.Collections;
using UnityEngine;

public class item_3_04B_Pilot : AItem
{
	
	public enum State
	{
		WaitingForTurnOn,
		TurnedOn
	}
	
	AnimationsFramework lightAnimations;
	GameObject eyeHoleHelper;
	
	public override void AwakeItem ()
	{
		this.Initialize<item_3_04B_Pilot.State> ();
		lightAnimations = meshes["spine_3_04B_remote_light"].GetComponent<AnimationsFramework>();
	}
	
	public void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement(this, GoToPilotSequenceCoroutine ());
	}
	
	///////////////////////////
	// WaitingForTurnOn CODE //
	///////////////////////////
	
	void WaitingForTurnOn_Enter ()
	{
		lightAnimations.StartAnimation ("idle", true);
	}
	
	//////////////////////
	// TurnedOn CODE //
	//////////////////////
	
	void TurnedOn_Enter ()
	{
		lightAnimations.StartAnimation ("ready", true);
	}
	
	IEnumerator GoToPilotSequenceCoroutine ()
	{
		GameSceneManager.StartSceneWithName ("Subroom_Pilot");
		// A zero-second wait so the coroutine yields after requesting the scene load.
		yield return new WaitForSeconds (0);
	}
	
	public override void RegisterItem ()
	{
		ChangeState (State.WaitingForTurnOn);
		onTarget += OnTarget;
	}
}
