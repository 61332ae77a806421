/*
 * Exit item. Clicking it returns to the main subscene with "reach_reverse".
 */
using UnityEngine;

public class item_1_04FA_WellReturn : AItem, IExitable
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
        // OnExit is hooked to click events, not to an exit event.
        onClick += OnExit;
    }
}
