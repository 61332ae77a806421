/*
 * Defines an item with no behavior: the target and logic handlers and both overridden hooks are
 * empty.
 */
using UnityEngine;

public class npc_3_03F_Grandpa : AItem
{
    private void OnTarget()
    {
    }

    private void OnLogic()
    {
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
    }
}
