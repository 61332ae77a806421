/*
 * Glass item that defers to the Ground item: its stand point comes from Ground, targeting it runs
 * Ground's target handler, and hovering it while Ground is OnTheGlass can start the hero walking.
 */
using UnityEngine;

public class item_4_04B_Glass : AItem
{
    item_4_04B_Ground ground;

    public override GameObject GetStandHelper()
    {
        return ground.GetGlassStandHelper();
    }

    public override void AwakeItem()
    {
    }

    void OnOver()
    {
        if (IsItemEnabled() && (item_4_04B_Ground.State)ground.GetState() == item_4_04B_Ground.State.OnTheGlass)
        {
            if (CursorManager.pinnedItem == null)
            {
                UserInterfaceManager.lastClickedItem = null;

                // With no item pinned, hovering walks the hero to the mouse only in an unmoved
                // walking scene with no target item, when the mouse is over 0.25 XY units from the
                // current target.
                if (GameSceneManager.IsWalkingScene() &&
                    !GameSceneManager.actualSubScene.IsCameraMoved() &&
                    Globals.bulbBoy.moveSystem.targetItem == null &&
                    Globals.Vector3DistanceXY(Globals.bulbBoy.moveSystem.targetPosition, InputManager.mousePosition3D) > 0.25f)
                {
                    Globals.bulbBoy.StartMoveSystem(InputManager.mousePosition3D);
                }

                CursorManager.SetPinnedItem(null, false);
            }
        }
    }

    public override void RegisterItem()
    {
        ground = scene.items["Ground"].GetComponent<item_4_04B_Ground>();
        onTarget += ground.onTarget;
        onOver += OnOver;
    }

}
