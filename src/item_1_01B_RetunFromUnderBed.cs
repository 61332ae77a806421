/*
 * Clicking this item switches to the "Subroom_Main" subscene through GameSceneManager, passing
 * "bed_look_reverse" along with the scene name.
 */
using UnityEngine;

public class item_1_01B_RetunFromUnderBed : AItem, IExitable
{
    public item_1_01B_RetunFromUnderBed()
    {

    }


    public void OnExit()
    {
        GameSceneManager.StartSceneWithName("Subroom_Main", "bed_look_reverse");
    }


    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        this.onClick += new DelegateOnClick(OnExit);
    }
}
