/*
 * Sets up each scene on load. It swaps in a camera prefab chosen by the scene camera's name,
 * copies that camera's brightness, contrast and colour coefficients into Globals, and makes sure a
 * persistent AudioListener object exists. It then adds the manager components to this object, and
 * which ones it adds depends on whether an object tagged BulbBoy is present. It also saves and
 * restores the held inventory as item names, stops time when the app is paused, and resets cursor
 * state after deserialization.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Linq;

[DoNotSerializePublic]
public class InitManagers : MonoBehaviour 
{
	public static Camera cameraMain = null;

    public AudioMixerSnapshot defaultSnapshot;
    public AudioMixerSnapshot gameOverSnapshot;

	static GameSceneManager gameSceneManager;
    static InputManager inputManager;
    static FadeManager fadeManager;
	static UserInterfaceManager userInterfaceManager;
    public static CursorManager cursorManager;
    [SerializeThis]	private static InventoryManager inventoryManager;

	/// <summary>
	/// The inventory is saved as item names. On load, each name is matched against
	/// AllInventoryItemsList and the first match is added. A name with no match is dropped, and a
	/// repeated name adds the same item again.
	/// </summary>
	[SerializeThis]
	public List<string> inventoryManagerListNames
	{
		get
		{
			return InventoryManager.inventoryItemsList.Select(x => x.name).ToList();
		}
		set
		{
			InventoryManager.inventoryItemsList.Clear();
			
			foreach (string itemName in value)
			{
					{
					List<InventoryItemData> matches = InventoryManager.AllInventoryItemsList.Where( item => item.name == itemName ).ToList();
						InventoryItemData found = matches.FirstOrDefault();
						if (found != null)
						{
						InventoryManager.inventoryItemsList.Add(found);
						}
			}
			}
		}
	}
    

#pragma warning disable 414
    public TransparencySortMode m_TransparencySortMode = TransparencySortMode.Default;
#pragma warning restore 414

    void Awake() 
	{
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Globals.lastSaveName = string.Empty;
		// Assigned first so that cameraMain is set even when not playing, where no prefab camera
		// is created.
		cameraMain = Camera.main;
		if (Application.isPlaying) 
		{
			GameObject cameraRes = null;
			if (Camera.main.name == "MainCameraFlashback") cameraRes = Resources.Load<GameObject>("Prefabs/MainCameraFlashback_IOS");
			else												   cameraRes = Resources.Load<GameObject>("Prefabs/MainCameraDark_IOS");
			// From here cameraMain is the new instance, while later lines in this method still use
			// Camera.main.
			cameraMain = ((GameObject)Instantiate (cameraRes)).GetComponent<Camera>();
			Globals.bcg = cameraMain.GetComponent<CC_BrightnessContrastGamma>();
			Globals.greenBrightness = Globals.bcg.brightness;
			Globals.greenContrast = Globals.bcg.contrast;
			Globals.greenGreenCoeff = Globals.bcg.greenCoeff;
			Globals.greenRedCoeff = Globals.bcg.redCoeff;
			Globals.greenBlueCoeff = Globals.bcg.blueCoeff;

        }

		defaultSnapshot.TransitionTo(1.5f);

		Globals.musicObject = GameObject.Find("AudioListener");
        // The listener object is created only if none exists and survives scene loads, so a later
        // scene finds it by name and reuses it.
        if (Globals.musicObject == null)
        {
            Globals.musicObject = new GameObject();
            Globals.musicObject.name = "AudioListener";
            Globals.musicObject.tag = "Music";
            Globals.musicObject.AddComponent<AudioListener>();
            Globals.musicObject.AddComponent<StopRotatingObject>();

            DontDestroyOnLoad(Globals.musicObject);
        }

        Globals.managers = gameObject;

        Globals.ambientObject = GameObject.Find("Ambient");

        Camera.main.transparencySortMode = this.m_TransparencySortMode;
        
        GameObject bulbBoy = GameObject.FindGameObjectWithTag("BulbBoy");
        GameObject mothdog = GameObject.FindGameObjectWithTag("Mothdog");
        
        if (bulbBoy)            
        {
            Globals.bulbBoy = bulbBoy.GetComponent<BulbBoy>(); 

			if (mothdog != null)
				Globals.mothdog = mothdog.GetComponent<BulbBoy>(); 

			// InventoryManager is added only in scenes with a BulbBoy. In other scenes, a
			// UserInterfaceManager is added only for the gammascreen level.
			inventoryManager = gameObject.AddComponent<InventoryManager>();

		    gameSceneManager = gameObject.AddComponent<GameSceneManager>();
		    inputManager = gameObject.AddComponent<InputManager>();
            fadeManager = gameObject.AddComponent<FadeManager>();
		    userInterfaceManager = gameObject.AddComponent<UserInterfaceManager>();
            cursorManager = gameObject.AddComponent<CursorManager>();
			Globals.bubblesManager = gameObject.AddComponent<BubbleManager>();
        }
        else
        {
            fadeManager = gameObject.AddComponent<FadeManager>();
            gameSceneManager = gameObject.AddComponent<GameSceneManager>();
            inputManager = gameObject.AddComponent<InputManager>();
            if (Application.loadedLevelName.ToLower() == "gammascreen") 	userInterfaceManager = gameObject.AddComponent<UserInterfaceManager>();
            cursorManager = gameObject.AddComponent<CursorManager>();
            Globals.bubblesManager = gameObject.AddComponent<BubbleManager>();
        }

        Globals.soundSystem = gameObject.AddComponent<SoundSystem>();
        Globals.soundSystem.soundDesignMode.StartInformationsEvent(gameObject);

        LevelSerializer.CreateMeOnce();
        
    }

    void Start ()
    {

	}

    /// <summary>
    /// Pausing sets timeScale to 0. On resume, LoginToGameCenter(false) is called only if timeScale
    /// is still 0, and time then always resumes at 1.
    /// </summary>
    public void OnApplicationPause(bool pause) {
		if (pause) 
		{
            Time.timeScale = 0.0f;
        }
        else 
		{
            if (Time.timeScale == 0.0f)
            {
                Globals.LoginToGameCenter(false);
            }
            
            Time.timeScale = 1.0f;
		}
    }
	
	void Update()
	{
	}

    /// <summary>
    /// Clears cursor reference counting and the effort cursor flag after this object is
    /// deserialized.
    /// </summary>
    void OnDeserialized() {
        CursorManager.ResetCursorReferenceCount();
        CursorManager.effortCursor = false;
    }
}
