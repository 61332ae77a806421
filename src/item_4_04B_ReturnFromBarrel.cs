/*
 * Clicking this close-up item starts Subroom_Main with "barrel_look_reverse" as the second
 * argument.
 */
using UnityEngine;

public class item_4_04B_ReturnFromBarrel : AItem
{
    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onClick += OnClick;
    }

    private void OnClick()
    {
		GameSceneManager.StartSceneWithName("Subroom_Main", "barrel_look_reverse");
	}
}
