/*
 * When targeted, switches to the "Subroom_A_Inside" scene through a coroutine handed to
 * Globals.StartCoroutineWithCursorManagement.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_GrandpaInside : AItem
{
	public void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, StartTargetSequenceCoroutine());
	}

	private IEnumerator StartTargetSequenceCoroutine()
	{
		GameSceneManager.StartSceneWithName("Subroom_A_Inside");
		yield return null;
	}

	public override void	AwakeItem()
	{
	}
	
	public override void	RegisterItem()
	{
		onTarget += OnTarget;
	}
}
