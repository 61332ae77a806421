/*
 * Clicking this exit returns to the Subroom_Main scene, passing reach_reverse as the second
 * argument.
 */
using UnityEngine;

public class item_1_01A_ReturnFromDrawer : AItem, IExitable
{
    public void OnExit()
    {
        GameSceneManager.StartSceneWithName("Subroom_Main", "reach_reverse");
    }

    public override void AwakeItem()
    {
    }
	
	public override void RegisterItem()
	{
        onClick += OnExit;
	}
}
