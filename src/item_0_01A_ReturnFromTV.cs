/*
 * Clicking returns from the TV subroom to Subroom_Main. shouldPlayAnimation is set on the main
 * room's TV before the switch so that its OnSceneStart plays the reverse reach. The sequence then
 * waits one second plus the rest of bulbBoy's track-0 animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_0_01A_ReturnFromTV : AItem, IExitable
{
    private void OnLogic()
    {
	}

    public void OnExit()
    {
		Globals.StartCoroutineWithCursorManagement(this, ExitSequenceCoroutine());
	}

	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		this.onClick += OnExit;
	}

    public IEnumerator ExitSequenceCoroutine()
	{
		scene_0_01_Main mainScene = (scene_0_01_Main)GameSceneManager.GetSceneWithName ("Subroom_Main");
		mainScene.items["TV_Set"].GetComponent<item_0_01_TV>().shouldPlayAnimation = true;

		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		yield return null;
	}
}
