/*
 * Tracks the sub-scenes of the loaded level and drives switching between them and exiting to
 * another level. Awake instantiates the menu prefab off to the side and collects every object
 * tagged "GameScene" into the static scene list. StartScene, or StartSceneWithName, either shows
 * the first scene straight away or asks the current scene to fade out. OnSceneFadedOut then checks
 * the shared exitLevel field: if an exit is pending, a coroutine waits for sounds and loads that
 * level; otherwise another coroutine waits for sounds to load and fades the scene in. All state is
 * static, so calls that use scenes or menuScene depend on Awake having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[DoNotSerializePublic]
public class GameSceneManager : MonoBehaviour {

	public static List<SubGameScene> scenes;
	public static SubGameScene actualSubScene;
	public static SubGameScene mainScene;
	public static MenuScene menuScene;
	private static string lastSceneName = string.Empty;
	
	public static bool stopMusicOnFadeOut;
	
	/// <summary>
	/// Empty means no level exit is pending. StartExitToLevel sets it, the exit coroutine clears it
	/// after loading, and OnSceneFadedOut branches on it.
	/// </summary>
	private static string exitLevel = string.Empty;
	
	void Awake () {
		
		GameObject menuG = (GameObject)Instantiate(Resources.Load("Prefabs/Subroom_Menu"));
		menuScene = menuG.GetComponent<MenuScene>();
		// Keeps the menu's content far from the playable sub-scenes; MenuScene.BeginToFadeIn moves
		// the camera there when the menu opens.
		menuG.transform.position = new Vector3(-500,0,0);
		
		scenes = new List<SubGameScene>();
		GameObject[] gsGOList = GameObject.FindGameObjectsWithTag("GameScene");
		foreach (var subsceneGameObject in gsGOList) {
			SubGameScene subScene = subsceneGameObject.GetComponent<SubGameScene>();
			if(subScene == null) {
				//error
				Debug.LogError("==== GameSceneManager ERROR: "+subsceneGameObject.name+"(SubGameScene) = null; Item tagged but have no script?");
			} else {
				subScene.name = subsceneGameObject.name;
				if(subScene.name == "Subroom_Main") {
					mainScene = subScene;		
				}
			}
			// Instantiate appends "(Clone)" to the name, so this keeps the menu copy out of the
			// list even if it carries the tag.
			if(subScene != null && subScene.name != "Subroom_Menu(Clone)")
				scenes.Add(subScene);
		}
	}
	
	public static void OnSceneFadedOut(SubGameScene subscene) {
		
		actualSubScene = subscene;
	    
		// For example, after StartExitToLevel("Titlescreen") this holds "Titlescreen" and the
		// loading coroutine runs; on an ordinary scene change it is empty and the scene fades in.
		if(exitLevel != string.Empty) {
			
			Globals.StartCoroutineWithCursorManagement(subscene, BeginFadeOutAndWaitForVolumeChangingSequencecoroutine(subscene));
			
		} else {
					
			Globals.StartCoroutineWithCursorManagement(subscene, BeginFirstFadeInAndWaitForSoundsLoadingSequencecoroutine(subscene));
		}
	}
	
	private static IEnumerator BeginFirstFadeInAndWaitForSoundsLoadingSequencecoroutine(SubGameScene subscene) {
		
		if(subscene.alwaysShowDonTouch)
			CursorManager.dontTouchSpriteRenderer.enabled = true;
		// Holds the screen fully faded so nothing shows while sounds are still loading.
		FadeManager.SetTotalFadeOutImmediately(subscene.fadeDestinationColor2);

		//wait for the subscene to laod the sounds
		do { yield return null; } while(!Globals.soundSystem.IsSoundsLoaded());

		if(subscene.GetComponent<CameraMovement>() != null) {
			subscene.GetComponent<CameraMovement>().hideUntilFirstShow = false;
		}
		// Same object as subscene, because OnSceneFadedOut assigned it before starting this
		// coroutine.
		actualSubScene.BeginToFadeIn();
	}
	
	private static IEnumerator  BeginFadeOutAndWaitForVolumeChangingSequencecoroutine(SubGameScene subscene)  {
	
		Globals.soundSystem.StopEnviroments(FadeManager.fadeOutTime);
		
		// When the scene asks for a volume fade, waits until the global volume reaches zero before
		// going on.
		if(subscene.changeVolumeFadeOut) {
			do { yield return null; } while(Globals.audioVolume != 0);
		}
		
		// While the menu is open, the wait for environment sounds to stop is skipped.
		if(!MenuScene.isVisible) {
			do { yield return null; } while(Globals.soundSystem.IsEnviromentsPlaying());
		}
		
		Globals.LoadLevel(exitLevel);
		
		// Cleared after the load call so the next fade-out takes the fade-in path again.
		exitLevel = string.Empty;
	}
	
	public static void StartExitToLevel(string e) {
		// An empty name loads build index 0 at once, with no fade-out.
		if(e == string.Empty) {
			Application.LoadLevel(0);
			return;
		}

		var repeatLevel = PlayerPrefs.GetInt("RepeatLevel");
		// With the "RepeatLevel" pref set to 1, every target except "Titlescreen" becomes the
		// epilogue; for example "3_01_SewersLabyrinth" turns into "6_01_Epilog".
		if(repeatLevel == 1 && e != "Titlescreen") e = "6_01_Epilog";

		actualSubScene.lastTime = true;

		// A second exit only logs; the newer target then replaces the pending one.
		if(exitLevel != string.Empty) Debug.LogError ("StartExitToLevel('"+e+"') Level is already exiting to '"+exitLevel+"'");
		if(actualSubScene.stopMusicAtExit) stopMusicOnFadeOut = true;
		exitLevel = e;
		// The current scene is passed as its own target; once OnSceneFadedOut is reached, the
		// non-empty exitLevel selects the loading coroutine.
		actualSubScene.BeginToFadeOut(actualSubScene, string.Empty);
	}
	
	//don't show the "SNEAK" text
	public static bool IsWalkingScene() {
		if(actualSubScene == null) return false;
		return actualSubScene.movingScene;

	}
	
	//FIRST FADE IN BEGIN
	private static void OnFirstFadeIn(SubGameScene subscene) {
		actualSubScene = subscene;
		
		OnSceneFadedOut(actualSubScene);
	}
	
	private static void OnStartFadeOut(SubGameScene subscene, string bbReverseAnim) {
		actualSubScene.BeginToFadeOut(subscene, bbReverseAnim);
	}
	
	public static void StartSceneWithName(string s, string bbReverseAnim = "") {
		if(actualSubScene != null) lastSceneName = actualSubScene.name;
		SubGameScene theScene = GetSceneWithName(s);
		if(!theScene) {
			Debug.LogError("==== StartScene("+theScene+") ERROR: Scene doesn't exist?");
		} else {
			StartScene(theScene, bbReverseAnim);
		}
	}

	public static void StartScene(SubGameScene subscene, string bbReverseAnim = "") {

		if(actualSubScene != subscene) {
			// With no current scene there is nothing to fade out, so the screen is blacked out and
			// the fade-in path starts directly.
			if(actualSubScene == null) {
				FadeManager.SetTotalFadeOutImmediately(subscene.fadeDestinationColor2);
				OnFirstFadeIn(subscene);
			} else {
				OnStartFadeOut(subscene, bbReverseAnim);
			}

		} else {
			Debug.LogError ("==== StartScene("+subscene.name+") ERROR: Scene started twice.");
		}
	}

	public static SubGameScene GetSceneWithName(string s) {
		// Compares GameObject names and returns null when nothing matches.
		return scenes.Find(subscene => subscene.gameObject.name == s);
	}

	public static void ReturnFromMenuScene() {
		menuScene.ReturnFromMenuScene();
	}
	
	public static void StartMenuScene() {
		CursorManager.SetPinnedItem(null, false);
		menuScene.StartMenuScene();
	}
}
