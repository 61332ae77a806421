/*
 * Each frame, this grows the player's light to 1.6 when its own subscene (the grandparent object)
 * becomes active, and sets it back to 1 when that subscene is left. While the under-bed subscene
 * is active, it slides this object horizontally after the pointer. It does not move during a
 * fade-out, while the pointer is over the inventory, menu or back button, or before any scene has
 * been recorded. lastScene holds the previous frame's subscene and drives both checks.
 */
using UnityEngine;

public class mono_1_01_B_LightMoving: MonoBehaviour
{
    Vector3 pos;
    SubGameScene lastScene;


    public mono_1_01_B_LightMoving()
    {

    }

    void Update()
    {
        if(!GameSceneManager.actualSubScene)
        {
            return;
        }
        SubGameScene thisScene = transform.parent.parent.GetComponent<SubGameScene>();

        if(GameSceneManager.actualSubScene == thisScene && lastScene != thisScene)
        {
            Globals.bulbBoy.lightManager.SetSize2(1.6f);
        }
        if(GameSceneManager.actualSubScene != thisScene && lastScene == thisScene)
        {
            Globals.bulbBoy.lightManager.SetSize2(1f);
        }

        bool block = false;
        block = FadeManager.direction == -1 || InventoryManager.inventoryShowing.inventoryButton.IsTouchOver() || InventoryManager.inventoryShowing.menuButton.IsTouchOver() || (GameSceneManager.actualSubScene != null && GameSceneManager.actualSubScene.backButtonFromSubScene != null && GameSceneManager.actualSubScene.backButtonFromSubScene.IsTouchOver());
        if(GameSceneManager.actualSubScene != null && GameSceneManager.actualSubScene.name == "Subroom_UnderBed" && !block && lastScene != null)
        {
            Vector3 pos3 = InputManager.mousePosition3D;
            pos3.z = 0;
            pos = transform.position;
            pos.z = 0;

            // On the frame of a switch, the shared pointer x is shifted by the distance between
            // the two scenes so that it lines up with the new scene.
            if(lastScene != GameSceneManager.actualSubScene)
            {
                InputManager.mousePosition3D.x += GameSceneManager.actualSubScene.transform.position.x - lastScene.transform.position.x;
                pos3 = InputManager.mousePosition3D;
                pos3.z = 0;
                transform.position = Globals.Vector3WithX(pos3, GameSceneManager.actualSubScene.transform.position.x);
                pos = transform.position;
                pos.z = 0;
            }
            else
            {
                pos.x = pos3.x;

                float cameraX = Camera.main.transform.position.x;
                // The object follows the pointer at 60% of its distance from the camera centre.
                // For example, camera 10 and pointer 15 give 13.
                pos.x = cameraX + 0.6f * (pos.x - cameraX);
            }

            transform.position = pos;
        }

        lastScene = GameSceneManager.actualSubScene;
    }
}
