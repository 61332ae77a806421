/*
 * Registers targeting and scene-start handlers, both empty, so this stool does nothing.
 */
using UnityEngine;

public class item_0_01_Stool : AItem
{
	private void OnLogic()
	{
	}

	private void OnTarget()
	{
	}

	private void OnSceneStart()
	{
	}
	
	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		this.onTarget += OnTarget;
		this.onSceneStart += OnSceneStart;
	}
}
