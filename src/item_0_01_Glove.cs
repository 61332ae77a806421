/*
 * Targeting the glove disables it and asks the main room's TV to start the game, which enables the
 * glove again when the TV is unplugged.
 */
using UnityEngine;

public class item_0_01_Glove : AItem
{
    private bool used = false;

	private void OnLogic()
	{
	}

	private void OnTarget()
	{
		scene_0_01_Main mainScene = (scene_0_01_Main)scene;
		item_0_01_TV tv = mainScene.items["TV_Set"].GetComponent<item_0_01_TV>();

		Disable ();
		tv.StartGameOnTV ();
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
