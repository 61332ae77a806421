/*
 * Targeting the drawer makes the player reach for it and then opens the drawer subscene. When the
 * player walks with the aquarium, it plays a refusal instead.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class item_1_03_Drawer : AItem
{
  // Methods.
  public void OnTarget()
  {
    Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
  }
  
  private IEnumerator TargetSequenceCoroutine()
  {
    if( Globals.bulbBoy.moveSystem.currentMovingAnimationName == "walk_quarium" )
    {
      yield return null;
      Globals.bulbBoy.BetterNot(this, "better_not_aquarium");
      yield break;
    }
    
    Globals.bulbBoy.animations.StartAnimation("drawer_reach");
    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
    
    // The scene switch happens only after the reach animation ends. The item is then disabled so
    // it cannot be targeted again.
    GameSceneManager.StartSceneWithName("Subroom_Drawer");
    Disable();
  }
  
  public override void AwakeItem() 
  { }

  public override void RegisterItem()
  {
    onTarget += OnTarget;
  }
}
