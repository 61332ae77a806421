/*
 * A two-state TV item whose states come from the State enum. Registration puts it in TurnedOff,
 * which disables it. TurnedOn loops the "on" animation and enables it. While it is enabled,
 * targeting loads the Subroom_Credits scene.
 */
using UnityEngine;
using System.Collections;

public class item_6_01_TV : AItem
{
	public enum State
	{
		TurnedOff = 0,
		TurnedOn
	}

	private void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	IEnumerator TargetSequenceCoroutine()
	{
		GameSceneManager.StartSceneWithName("Subroom_Credits", string.Empty); 
		yield return null;
	}

	private void TurnedOff_Enter()
	{
		Disable();
	}

	private void TurnedOn_Enter()
	{
		animations.StartAnimation("on", true, 0);
		Enable();
	}

	public override void AwakeItem()
	{
		// The state handlers are the private methods named after each State value with an _Enter
		// suffix.
		Initialize<State>();
	}

	public override void RegisterItem()
	{
		ChangeState(State.TurnedOff);
		onTarget += OnTarget;
	}
}
