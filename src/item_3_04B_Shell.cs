/*
 * Registers the shell hidden and disabled, with an empty logic handler hooked.
 */
using UnityEngine;

public class item_3_04B_Shell : AItem
{
	GameObject eyeHoleHelper;
	bool idle = true;
	
	void OnLogic ()
	{
	}
	
	public override void AwakeItem ()
	{
	}
	
	
	public override void RegisterItem ()
	{
		HideAndDisable ();
		onLogic += OnLogic;
	}
}
