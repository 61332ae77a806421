/*
 * Clicking switches straight back to the main subroom, with no animation or delay.
 */
using UnityEngine;

public class item_5_02_ReturnFromVacuum : AItem {
	
	void OnClick()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main");
	}
	
	void OnLogic()
	{
	}
	public override void AwakeItem() 
	{
	}
	public override void RegisterItem() 
	{
		onClick += OnClick;
		onLogic += OnLogic;
	}
}
