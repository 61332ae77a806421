/*
 * Makes the drawer a targetable item that plays the player's reach animation when targeted and
 * then loads the Subroom_Drawer scene.
 */
using UnityEngine;
using System.Collections;

public class item_6_01_Drawer : AItem
{
	private void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}

	IEnumerator TargetSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("drawer_reach", false, 0);
		// The wait covers the reach animation on track 0, so the scene switch starts only once the
		// reach has finished.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		GameSceneManager.StartSceneWithName("Subroom_Drawer", string.Empty);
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
