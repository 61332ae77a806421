/*
 * Moves the bulb boy's light to the cursor position while the sub-scene two levels above this
 * object is the active one. It also rescales that light when the scene becomes active or inactive.
 * Scene changes are detected by comparing the active sub-scene with lastScene, which is refreshed
 * at the end of every Update.
 */
using UnityEngine;

public class CursorFollower : MonoBehaviour 
{
    public bool x = true;
    public bool y = true;
    public bool z = false;
    float targetSize;
    float size;
    float smallSize = 0.8f;
    float bigSize = 1.8f;

    Vector3 orginalScale;

    Vector3 pos;

    public bool enabledLightResizing = true;

    public static float lightScaleUp = 1.5f;

    SubGameScene lastScene = null;

    void Awake() 
    {
        enabledLightResizing = true;
    }

	// Use this for initialization
	void Start () 
    {
        size = bigSize;
        orginalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (GameSceneManager.actualSubScene == null)
        {
            return;
        }

        // Needs a parent and a grandparent; the grandparent's SubGameScene is the scene this
        // follower belongs to.
        SubGameScene myScene = transform.parent.parent.GetComponent<SubGameScene>();

        // Entering this scene enlarges the light by lightScaleUp, and leaving it restores scale 1.
        // Comparing with lastScene makes each fire once per change.
        if ((GameSceneManager.actualSubScene == myScene) && (lastScene != myScene))
        {
            Globals.bulbBoy.lightManager.SetSize2(lightScaleUp);
        }
       
        if ((GameSceneManager.actualSubScene != myScene) && (lastScene == myScene))
        {
            Globals.bulbBoy.lightManager.SetSize2(1);
        }

        Vector3 pos2 = InputManager.mousePosition3D;
        pos2.z = 0.0f;

        pos = transform.position;
        pos.z = 0.0f;
     
        // fade
        bool fadeIsIn = FadeManager.direction == -1;
        bool overButtons = false;
        

            
        if (InventoryManager.inventoryShowing.inventoryButton.IsTouchOver())
        {
            overButtons = true;
        }
        if (InventoryManager.inventoryShowing.menuButton.IsTouchOver())
        {
            overButtons = true;
        }
        if (GameSceneManager.actualSubScene != null)
        {
            if (GameSceneManager.actualSubScene.backButtonFromSubScene != null)
            {
                if (GameSceneManager.actualSubScene.backButtonFromSubScene.IsTouchOver())
                {
                    overButtons = true;
                }
            }
        }


        
	    if ((GameSceneManager.actualSubScene == myScene) && 
	        !fadeIsIn &&
            !overButtons)
	    {
            // On switching in from another scene, the cursor is recentred on the scene's position
            // before following resumes. This is skipped on the very first frame, when lastScene is
            // null.
            if (lastScene != GameSceneManager.actualSubScene && lastScene != null)
            {
                InputManager.mousePosition3D = GameSceneManager.actualSubScene.transform.position;
                pos2 = InputManager.mousePosition3D;
                pos2.z = 0;

                transform.position = pos2;

                pos = transform.position;
                pos.z = 0;
            }


	        // x and y choose which axes copy the cursor; an axis that is not chosen keeps the
	        // light's current value.
	        if (x)
	        {
	            pos.x = pos2.x;
	        }
	        if (y)
	        {
	            pos.y = pos2.y;
	        }
	        if (z)
	        {
	            pos.z = pos2.z;
	        }

	        Globals.bulbBoy.lightManager.myTransform.position = pos;
	      
	    }

        lastScene = GameSceneManager.actualSubScene;
	}
}
