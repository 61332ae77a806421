/*
 * Declares a hiding-hole item that registers no handlers and does nothing.
 */
using UnityEngine;

public class item_3_01_HoleToHide : AItem
{
    bool hidden = false;

    public void OnTarget()
    {

    }

    public override void AwakeItem()
    {

    }

    public override void RegisterItem()
    {
    }
}
