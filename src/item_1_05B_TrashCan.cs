using UnityEngine;
using System.Collections;

public class item_1_05B_TrashCan : AItem
{
	/****/
	public void OnTarget ()
	{
		// A hiding place from the chicken, like the door, the fridge and the pig head; the chicken
		// disables it once it has been eaten.
		Globals.StartCoroutineWithCursorManagement (this, mono_1_05B_HideManager.HideSequenceCoroutine (animations, Globals.bulbBoy, 1, true));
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
