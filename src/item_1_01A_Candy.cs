/*
 * Clicking the candy disables both the candy and the hole, then sets the beetle walking; the hole
 * does the same.
 */
using UnityEngine;

public class item_1_01A_Candy : AItem, IClickable
{
	public void OnClick()
	{
		Disable();

		scene.items["Hole"].GetComponent<item_1_01A_Hole>().Disable();

		scene.npcs["Beetle"].GetComponent<npc_1_01A_Beetle>().StartBug();
	}

	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		onClick += OnClick;
	}
}
