/*
 * Makes the chair a targetable item: targeting it runs, under cursor management, a coroutine that
 * yields one frame and ends.
 */
using UnityEngine;
using System.Collections;

public class item_6_01_Chair : AItem
{
	private void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}

	IEnumerator TargetSequenceCoroutine()
	{
		yield return null;
	}

	private void OnLogic()
	{
	}

	public override void AwakeItem()
	{
	}

	public override void RegisterItem()
	{
		onTarget += OnTarget;
	}
}
