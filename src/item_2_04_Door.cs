/*
 * Targeting the door runs the main scene's IllSequenceCoroutine under cursor management; OnUse
 * returns false for every item.
 */
using UnityEngine;

public class item_2_04_Door : AItem
{
	// Logic ~~
	private void OnLogic()
	{
	}


	// Events ~~
	public void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, scene.GetComponent<scene_2_04_Main>().IllSequenceCoroutine());
	}

	public bool OnUse(AItem targetItem)
	{
		return false;
	}
	
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		/** Events */
		onTarget += OnTarget;

		/** Logic */
		onLogic += OnLogic;
	}
}
