/*
 * Registers an empty target handler, so the door can be targeted but does nothing when it is.
 */
using UnityEngine;

public class item_1_03_Door : AItem
{
  // Methods.
  public void OnTarget() { }

  public override void AwakeItem()
  { }

  public override void RegisterItem()
  {
    onTarget += OnTarget;
  }
}
