/*
 * Holds no behaviour of its own; scene_5_00C_Main drives its animations from outside.
 */
using UnityEngine;

public class item_5_00C_Mothdog : AItem {
	
	void OnLogic()
	{
	}
	public override void AwakeItem() 
	{
	}
	public override void RegisterItem() 
	{
	}
}
