/*
 * Turns raw mouse, touch and gamepad input into static state that the rest of the game reads.
 * UpdateMousePositions sets the 2D cursor position, its 3D world point and the back-button press
 * edge. UpdateClicks sets click, press and release edges, the shoulder buttons and an Alt+R
 * restart. Both are called from UserInterfaceManager.Update, and the playerUsingPad and
 * playerUsingTouch flags pick the branch. Edges are computed against the previous call's values,
 * so calling either method twice in one frame would lose them.
 */
using UnityEngine;

[DoNotSerializePublic]
public class InputManager : MonoBehaviour 
{
    public static bool enabled = true;

	public static Vector2 mousePosition2D;
	public static Vector3 mousePosition3D;

	public static Vector2 analogStick;
	public static Vector2 analogStick2;
	public static bool rb, lb;
	/// <summary>
	/// Values from the previous UpdateClicks call, so rb &amp;&amp; !rbOld holds for exactly one
	/// frame per press.
	/// </summary>
	public static bool rbOld, lbOld;

    public static bool anyButtonDown;

    private static bool clickOld = false;
    private static bool backButton = false;
    private static bool backButtonOld = false;
    public static bool backButtonDown = false;
    public static bool click { get ; set; }
    public static bool clickHighlightAll { get; set; }
    public static bool clickDown { get; set; }     
    public static bool clickUp { get; set; }     

    /// <summary>
    /// Seconds that two touches, or both mouse buttons, have been held; once past 0.5 s,
    /// clickHighlightAll is set.
    /// </summary>
    private static float timer = 0.0f;


    void Awake() 
	{
        click = false;
        clickDown = false;
        clickUp = false;
        anyButtonDown = false;
        clickOld = false;
        backButton = false;
    }

	public static void UpdateMousePositions()
	{
		if (UserInterfaceManager.playerUsingPad) 
		{
			analogStick.x = Input.GetAxis ("Horizontal");
			analogStick.y = Input.GetAxis ("Vertical");
			analogStick2.x = Input.GetAxis ("Horizontal2");
			analogStick2.y = Input.GetAxis ("Vertical2");
			
			if (Globals.bulbBoy && Globals.bulbBoy.moveSystem.enabled) {
				// The stick moves a virtual cursor at up to half the screen width per second,
				// clamped to the screen. On a 1920-wide screen, a full stick held for 0.5 s moves
				// it 480 px.
				float sw2 = Screen.width/2f;				
				mousePosition2D.x += sw2 * analogStick.x * Time.deltaTime;
				mousePosition2D.x = Mathf.Clamp(mousePosition2D.x, 0, Screen.width);
				mousePosition2D.y += sw2 * analogStick.y * Time.deltaTime;
				mousePosition2D.y = Mathf.Clamp(mousePosition2D.y, 0, Screen.height);
			}
		}
		else if (UserInterfaceManager.playerUsingTouch) 
        {
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				clickHighlightAll = false;
				if (Input.touchCount > 1)
				{
					timer += Time.deltaTime;
					if (timer > 0.5f)
					{
						clickHighlightAll = true;
					}
				}
				else
				{
					timer = 0.0f;
					if (Input.touchCount == 1) 
					{
						mousePosition2D = Input.GetTouch (0).position;
						Ray ray = InitManagers.cameraMain.ScreenPointToRay (mousePosition2D);
						// The world point is 10 units along the camera ray, then forced to z -9.
						Vector3 mousePos3D = ray.origin + ray.direction * 10;
						mousePos3D.z = -9f;
						mousePosition3D = mousePos3D;
					}
				}
			}
			else 
			{
				clickHighlightAll = false;
				if (Input.GetMouseButton(0) && Input.GetMouseButton (1))
				{
					timer += Time.deltaTime;
					if (timer > 0.5f)
					{
						clickHighlightAll = true;
					}
				}
				else
				{
					timer = 0.0f;
					if (Input.GetMouseButton(0)) 
					{
						mousePosition2D = Input.mousePosition;
						Ray ray = InitManagers.cameraMain.ScreenPointToRay (mousePosition2D);
						Vector3 mousePos3D = ray.origin + ray.direction * 10;
						mousePos3D.z = -9f;
						mousePosition3D = mousePos3D;
					}
				}
			}
        }
        else
        {
            mousePosition2D = Input.mousePosition;
            Ray ray = InitManagers.cameraMain.ScreenPointToRay(mousePosition2D);
            Vector3 mousePos3D = ray.origin + ray.direction * 10;
            mousePos3D.z = -9f;
            mousePosition3D = mousePos3D;
        }

		backButton = Input.GetAxis ("Cancel") > 0.0f;
		backButtonDown = backButton && !backButtonOld;
		backButtonOld = backButton;
	}

    public static void UpdateClicks()
    {
        // While time is stopped, all click flags keep their last values.
        if (Time.timeScale < 0.01f) return;

        if (UserInterfaceManager.playerUsingPad) 
		{
			click = Input.GetAxis("Fire1") > 0.0f;
			clickDown = !clickOld && click;
            clickOld = click;

			rbOld = rb;			
			lbOld = lb;			
			rb = Input.GetAxis ("RB") > 0.0f;		
			lb = Input.GetAxis ("LB") > 0.0f;		
		}
		else if (UserInterfaceManager.playerUsingTouch)        
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{				
				click = false;
				// On iPhone any touch counts as held. clickDown and clickUp are edges against the
				// previous call.
				if (Input.touchCount > 0) click = true;				
				clickDown = click && !clickOld;		
				clickUp = !click && clickOld;
				clickOld = click;
				anyButtonDown = click;
			}
			else 
			{
				click = false;
				if (Input.GetMouseButton(0))  click = true;
				clickDown = click && !clickOld;				
				clickUp = !click && clickOld;
				clickOld = click;
				anyButtonDown = click;
			}

        }
        else
        {
            // Mouse and keyboard: clickDown comes straight from Unity's per-frame button-down, and
            // click and clickUp are left unchanged.
            clickDown = false;
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) clickDown = true;

            anyButtonDown = false;
            if (Input.anyKeyDown || Input.GetMouseButton(0) || Input.GetMouseButton (1)) 
                anyButtonDown = true;

			// Alt+R stops the sounds and deletes this level's saves. On the title screen it also
			// deletes all saves. Otherwise it marks the level's save as -1, resets time, inventory
			// and cursor, and reloads the level.
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
			{
				if (Input.GetKeyDown(KeyCode.R))
				{
					Globals.soundSystem.StopEnviroments();
					Globals.soundSystem.StopMusic();
					if (SoundSystem.music2 != null){
						SoundSystem.music2.Stop();
					}
					
					Globals.DeleteSaveGamesFromLevel(string.Empty);
					string levelName = Application.loadedLevelName.ToLower();
					if (levelName == "titlescreen") 
					{
						CursorManager.effortCursor = false;
						Globals.DeleteSaveGames();
					}
					else
					{
						PlayerPrefs.SetInt(levelName + "_SavedGame", -1);	
						Time.timeScale = 1.0f;
						InventoryManager.inventoryItemsList.Clear();
						CursorManager.ResetCursorReferenceCount();
						CursorManager.effortCursor = false;
						Globals.LoadLevel(Application.loadedLevelName.ToLower());
					}
				}

			}

        }
    }
}
