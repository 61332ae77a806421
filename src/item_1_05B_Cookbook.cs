/*
 * Targeting this item starts the "Subroom_A_Cookbook" sub-scene through a coroutine run with
 * cursor management.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_05B_Cookbook : AItem
{
	/****/
	public void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement (this, OnTargetSequenceCoroutine ());
	}
	/****/
	private IEnumerator OnTargetSequenceCoroutine ()
	{
		GameSceneManager.StartSceneWithName ("Subroom_A_Cookbook");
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
