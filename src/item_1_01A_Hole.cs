/*
 * Clicking the hole disables both the hole and the candy, then starts the beetle walking, just as
 * the candy does.
 */
using UnityEngine;

public class item_1_01A_Hole : AItem, IClickable
{
	public void OnClick()
	{
		Disable();

		scene.items["Candy"].GetComponent<item_1_01A_Candy>().Disable();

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
