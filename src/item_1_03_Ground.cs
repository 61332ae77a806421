/*
 * Walkable floor. Hovering it moves the player toward the point under the mouse, and its stand
 * helper is moved to that same point.
 */
using UnityEngine;

public class item_1_03_Ground : AItem
{  
  // Methods.
  public override void AwakeItem() 
  { }

  public override GameObject GetStandHelper()
  {
    var targetObject = helpers["StandHelper"];

    targetObject.transform.position = InputManager.mousePosition3D;

    return targetObject;
  }

  private void OnOver() 
  {
    if( IsItemEnabled() && CursorManager.pinnedItem == null) 
    {
      UserInterfaceManager.lastClickedItem = null;

      // Moves the player only in a walking scene with the camera still, and only when the mouse
      // point is more than 0.25 units (XY) from the current move target. This keeps small mouse
      // moves from restarting the path.
      if( GameSceneManager.IsWalkingScene() && !GameSceneManager.actualSubScene.IsCameraMoved() && Globals.Vector3DistanceXY(Globals.bulbBoy.moveSystem.targetPosition, InputManager.mousePosition3D) > 0.25f) 
      {
        Globals.bulbBoy.StartMoveSystem(InputManager.mousePosition3D);
      }
      CursorManager.SetPinnedItem();
    }
  }
  
  public override void RegisterItem() 
  {
    onOver += OnOver;
    // The item starts disabled, so OnOver does nothing until some other code enables it.
    Disable();
  }
}
