/*
 * Targeting this item starts the "Subroom_B_Shelf" sub-scene through a coroutine run with cursor
 * management.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_05B_Shelf : AItem
{
	/****/
	public void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement (this, OnTargetSequenceCoroutine ());
	}
	/****/
	private IEnumerator OnTargetSequenceCoroutine ()
	{		
		GameSceneManager.StartSceneWithName ("Subroom_B_Shelf");
		yield return null;
	}
	/****/
	public override void AwakeItem ()
	{
	}
	/****/
	public override void RegisterItem ()
	{
		onTarget += OnTarget;
	}
}
