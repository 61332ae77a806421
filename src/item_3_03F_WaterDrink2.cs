/*
 * Item whose awake and register hooks do nothing.
 */
using UnityEngine;

public class item_3_03F_WaterDrink2 : AItem {

    public item_3_03F_WaterDrink2() : base() {
    }

    public override void AwakeItem() {
    }

    public override void RegisterItem() {
    }
}
