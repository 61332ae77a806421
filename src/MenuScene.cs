/*
 * Acts as the pause menu as a sub-scene: it moves the camera to itself, freezes scaled time, and
 * later puts the camera and the scene behind it back. StartMenuScene fades out;
 * FadeOutToMenuCompleted then calls BeginToFadeIn, sets timeScale to 0, saves the camera's
 * orthographic size and fades in. ReturnFromMenuScene fades out, and FadeOutFromMenuCompleted
 * restores time, camera following, position, camera sizes and the inventory. GameSceneManager
 * reads the static isVisible to skip its wait for environment sounds. Update measures its own
 * delta from real time, which keeps advancing while timeScale is 0.
 */
using UnityEngine;

public class MenuScene : SubGameScene {
    CC_HueSaturationValue hsv = null;

    /// <summary>
    /// Set when the interface camera's hue is non-zero on entry, so the red tint can be put back on
    /// exit after the menu shows green.
    /// </summary>
    bool shouldTurnCameraToRedOnExit = false;

    public float oldTime= 0;
    /// <summary>
    /// Stays -1 until the first Update runs.
    /// </summary>
    public float deltaTime = -1;
    public static bool isVisible = false;
    /// <summary>
    /// Replaced by the camera's real size each time the menu opens, then written back when it
    /// closes.
    /// </summary>
    float orthoRemember = 7.68f;

    void Start () {

    }

    public override void BeginToFadeIn() {
        
        // Stops the player's analog movement before showing the menu, except in the fishing level.
        if (Globals.bulbBoy.moveSystem.updateAnalogEnabled && Application.loadedLevelName != "3_03F_Fishing") {
            Globals.bulbBoy.StopMove(true);
        }

        MenuScene.isVisible = true;

        if(hsv != null ) {
                if (hsv.hue != 0f) {
                shouldTurnCameraToRedOnExit = true;
            } else {
                shouldTurnCameraToRedOnExit = false;
            }

        }
        if(hsv != null) Globals.SetCameraGreen(hsv);

        cameraPosition = Globals.Vector3WithZ(gameObject.transform.position, -10);

        // actualSubScene is still the gameplay scene behind the menu, because opening the menu
        // does not change it; its camera following is paused so the camera stays on the menu.
        CameraMovement cm = GameSceneManager.actualSubScene.GetComponent<CameraMovement>();
        if(cm != null) {
            cm.shouldUpdateing = false;
        }
        Camera.main.transform.position = cameraPosition;

        InputManager.mousePosition3D = new Vector3(0,0,0);       

        InventoryManager.inventoryShowing.Hide();
    }

    public override void AwakeScene() {
        items["ButtonResume"].GetComponent<MainMenu_Button>().onClicked += ReturnFromMenuScene;
        var interfaceCameraT = Camera.main.transform.FindChild("InterfaceCamera");
        if(interfaceCameraT) {
            hsv = interfaceCameraT.GetComponent<CC_HueSaturationValue>();
        }
        // Starts the real-time clock that Update uses.
        oldTime = Time.realtimeSinceStartup;
        isVisible = false;
    }

    public override void  OnRestarted() {
        
    }

    public override void  Logic() {
        
    }

    void Update() {
            // A zero oldTime is reset to now, so the first delta comes out as 0.
            if (this.oldTime == 0)this.oldTime = Time.realtimeSinceStartup;

            this.deltaTime = Time.realtimeSinceStartup - this.oldTime;
            this.oldTime = Time.realtimeSinceStartup;
    }

    public void ReturnFromMenuScene() {
        
      FadeManager.FadeOut(this.gameObject, "FadeOutFromMenuCompleted", this, this);
    }

    void FadeOutFromMenuCompleted() {

        if(shouldTurnCameraToRedOnExit) Globals.SetCameraRed(hsv);

        // Restores scaled time, which FadeOutToMenuCompleted set to 0.
        Time.timeScale = 1;
        CameraMovement cm = GameSceneManager.actualSubScene.GetComponent<CameraMovement>();
        if(cm != null) {
            cm.shouldUpdateing = true;
        }


        // The camera goes back to the gameplay scene's position, again at z -10.
        cameraPosition = Globals.Vector3WithZ(GameSceneManager.actualSubScene.gameObject.transform.position, -10);
        Camera.main.transform.position = cameraPosition;
                    
        FadeManager.FadeIn(this.gameObject, "LastSceneFadeInCompleted", this);

        Transform inventoryG = InitManagers.cameraMain.transform.FindChild("InventoryParent");

        // Writes back the size saved when the menu opened, on the main camera and on every child
        // that has a Camera.
        InitManagers.cameraMain.orthographicSize = orthoRemember;
        for(int  i = 0; i < InitManagers.cameraMain.transform.childCount; i++) {
            Camera childCamera = InitManagers.cameraMain.transform.GetChild(i).GetComponent<Camera>();
            if(childCamera != null) childCamera.orthographicSize = orthoRemember;
        }
        // Puts the inventory at a height equal to the orthographic size, the top edge of the view.
        inventoryG.localPosition = Globals.Vector3WithY(inventoryG.localPosition, InitManagers.cameraMain.orthographicSize);
        InventoryManager.inventoryShowing.Show();
        isVisible = false;
    }
    
    void LastSceneFadeInCompleted() {
        isVisible = false;
    }
    
    public void StartMenuScene() {

        FadeManager.FadeOut(this.gameObject, "FadeOutToMenuCompleted", this, this);
    }

    void FadeOutToMenuCompleted() {

        BeginToFadeIn();    
        Time.timeScale = 0;
        FadeManager.FadeIn(this.gameObject, "MenuFadeInCompleted", this);

        // Saved before the menu sizes below replace it.
        orthoRemember = InitManagers.cameraMain.orthographicSize;

        Transform inventoryG = InitManagers.cameraMain.transform.FindChild("InventoryParent");

        float menuTargetOrtho = 7.68f;
        InitManagers.cameraMain.orthographicSize = menuTargetOrtho;

        // For example, a 4:3 screen gives about 1.33, which is below 16/9 (about 1.78). If
        // changeCameraForScreenProportions is set, the size then comes from
        // CalculateOrthographicSize; screens at 16:9 or wider keep 7.58.
        float targetProportion = (float)Screen.width / (float)Screen.height;
        float orthoSize = 7.58f;
        if(targetProportion < 16f/9f && changeCameraForScreenProportions) {
            orthoSize = SubGameScene.CalculateOrthographicSize(targetProportion);

        }
        InitManagers.cameraMain.orthographicSize = orthoSize;
        for(int  i = 0; i < InitManagers.cameraMain.transform.childCount; i++) {
                var cameraTransform = InitManagers.cameraMain.transform.GetChild(i);
            if(cameraTransform != null && cameraTransform.GetComponent<Camera>() != null) {
                    cameraTransform.GetComponent<Camera>().orthographicSize = orthoSize;
            }
            }
            inventoryG.localPosition = Globals.Vector3WithY(inventoryG.localPosition, InitManagers.cameraMain.orthographicSize);
    }
    
    void MenuFadeInCompleted() {
        // The cursor shows only once the menu has finished fading in.
        CursorManager.showCursor = true;
    }
}
