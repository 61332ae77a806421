/*
 * Clicking the ear turns the bulb boy upright and facing left and plays his ear_look animation. It
 * then starts the Subroom_E_Ear subscene and waits 3 more seconds before the coroutine ends.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_A_Ear : AItem
{
	void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}

	IEnumerator TargetSequenceCoroutine ()
	{
		Globals.bulbBoy.transform.localRotation = Quaternion.identity;
		Globals.bulbBoy.moveSystem.direction = -1;
		Globals.bulbBoy.animations.StartAnimation("ear_look", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

		GameSceneManager.StartSceneWithName("Subroom_E_Ear", string.Empty);

		yield return new WaitForSeconds(3);
	}
	
	public override void AwakeItem ()
	{
		
	}
	
	public override void RegisterItem ()
	{
		onTarget += OnTarget;
	}
} //class end
