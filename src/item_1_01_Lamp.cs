/*
 * A lamp whose light starts hidden. The cables item drives its animations and light.
 */
using UnityEngine;

public class item_1_01_Lamp : AItem
{



    public item_1_01_Lamp()
    {

    }



    public override void AwakeItem()
    {

    }

    public override void RegisterItem()
    {
        lightManager.Hide();
    }
}
