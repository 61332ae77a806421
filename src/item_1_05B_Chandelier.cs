/*
 * An AItem subclass whose awake and registration hooks do nothing.
 */
using UnityEngine;

public class item_1_05B_Chandelier : AItem
{
	/****/
	public override void AwakeItem ()
	{
	}
	/****/
	public override void RegisterItem ()
	{
	}
}
