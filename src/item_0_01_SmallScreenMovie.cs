/*
 * Registers a targeting handler, but every handler is empty and its coroutine only yields one
 * frame.
 */
using UnityEngine;
using System.Collections;

public class item_0_01_SmallScreenMovie : AItem
{
	private void OnLogic()
	{
	}

	private void OnTarget()
	{
	}

	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		this.onTarget += OnTarget;
	}

	public IEnumerator ExampleSequenceCoroutine()
	{
		yield return null;
	}
}
