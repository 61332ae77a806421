/*
 * Draws a pause panel with IMGUI, toggled by the P key. Update, OnGUI and the scene list are all
 * skipped when Globals.IsDemo() is true. Awake fills a fixed list of level names. Update flips
 * paused and the scaled clock. OnGUI draws one of two pages, chosen by mode. The main page saves,
 * restarts, deletes saves, clears settings, loads a saved entry of the current level or resumes.
 * The scenes page hands a level name to GameSceneManager.StartExitToLevel, which fades out the
 * current scene before loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PauseMenu : MonoBehaviour {
	
	private bool paused = false;
	private GUITexture pausedGUI;
	
	private enum Mode
	{
		Main,
		Scenes
	};
	
	/// <summary>
	/// Every P press resets this to Main, so the panel always opens on the main page.
	/// </summary>
	Mode mode = Mode.Main;
	
	/// <summary>
	/// Name passed to Globals.SaveGame.
	/// </summary>
	string gameName = "BulbBoy";
	
	List<string> scenes = new List<string>();
	
	
	void Awake() {
        // Demo: do not create the list of scenes
        if(Globals.IsDemo()) {
            return;
        }

		// In demo builds the early return leaves this list empty.
		scenes.Clear();
		
		scenes.Add("0_00C_PrologueIntro");
		scenes.Add("0_01_Dayroom1");
		scenes.Add("0_04_BulbRoom1");
		
		scenes.Add("1_01_BulbRoom2");
		scenes.Add("1_02_Corridor2");
		scenes.Add("1_03_Dayroom2");
		scenes.Add("1_04F_Picnic");
		scenes.Add("1_05B_HeadlessChicken");
		
		scenes.Add("2_04_PoopessPuzzle");
		
		scenes.Add("3_00C_SewersIntro");
		scenes.Add("3_01_SewersLabyrinth");
		scenes.Add("3_03F_Fishing");
		scenes.Add("3_04B_Earthworm");
		
		scenes.Add("4_00C_GlasshouseIntro");
		scenes.Add("4_03F_WateringStrawberries");
		scenes.Add("4_04B_Skullberry");
		
		scenes.Add("5_00C_AtticIntro");
		scenes.Add("5_02_SnottyBunny");
		scenes.Add("5_05B_PossessedGrandpa");
		
		scenes.Add("6_01_Epilog");
	}
	
	void Start() {
		if (pausedGUI) 
		{
			pausedGUI.enabled = false;
			mode = Mode.Main;
		}
	}
	
	void Update() {
        if (Globals.IsDemo()) {
            return;
        }
		// P opens the panel and stops the scaled clock; P again closes it, as Resume Game does.
		if (Input.GetKeyDown(KeyCode.P))
		{
			paused = !paused;
			mode = Mode.Main;
			Time.timeScale = paused ? 0 : 1;
			if (pausedGUI) pausedGUI.enabled = paused;
		}
	}

	void OnGUI()
	{
        // Demo: no need to show the console menu
        if (Globals.IsDemo()) {
            return;
        }

        // The panel draws only while paused, which P toggles in Update.
        if (!paused)
        {
            return;
        }
		
		// The string converts to the style of that name in the current GUI skin.
		GUIStyle gsFrame = "box";
					
		switch (mode)
		{
		case Mode.Main:
			// A 400 by 600 area centred on the screen.
			GUILayout.BeginArea(new Rect( Screen.width / 2 - 200, Screen.height/2- 300, 400, 600),gsFrame);
		
			GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("Choose Scene"))
				{
					mode = Mode.Scenes;
				}
				if (GUILayout.Button("Save Game"))
				{
					Globals.SaveGame(gameName);
				}
				if (GUILayout.Button("Restart Level"))
				{
					// fix: restart error after 0_00C - stop sounds before the 
					// sounds was destroyed in DontDestroyOnLoad
					Globals.soundSystem.StopEnviroments(0);
					Globals.soundSystem.StopMusic();
					if (SoundSystem.music2 != null) {
						SoundSystem.music2.Stop();
					}			
					
					// The "<level>_SavedGame" pref holds -1 here, while a saved-entry button below
					// stores that entry's index instead. The key uses the lower-case level name.
					PlayerPrefs.SetInt(Application.loadedLevelName.ToLower()+"_SavedGame",-1);
					Time.timeScale = 1;
					// Static state lives on across a level load, so the inventory and cursor
					// counters are reset by hand before reloading.
					InventoryManager.inventoryItemsList.Clear();
                    CursorManager.ResetCursorReferenceCount();
                    CursorManager.effortCursor = false;
					Globals.LoadLevel(Application.loadedLevelName.ToLower());
				}
				if (GUILayout.Button("Delete Saved Games For This Level"))
				{
					Globals.DeleteSaveGamesFromLevel(String.Empty);
				}
				if (GUILayout.Button("Delete All Saved Games and Settings"))
				{
					Globals.DeleteSaveGames();
				}
				if (GUILayout.Button("Clear settings"))
				{
					PlayerPrefs.DeleteKey("GameSettingsGamma");
					PlayerPrefs.DeleteKey("GameSettingsBrightness");
					PlayerPrefs.DeleteKey("GameSettingsVolume");
				}
				if (GUILayout.Button("Clear Steam Stats and Achievements"))
				{
				}
				
				GUILayout.Space(20);
				// One button per saved entry for the current level, looked up by the lower-case
				// level name; the chosen index goes into the same pref before the reload.
				for (int i = 0; i < LevelSerializer.SavedGames[Application.loadedLevelName.ToLower()].Count; i++)
				{
					LevelSerializer.SaveEntry entry = LevelSerializer.SavedGames[Application.loadedLevelName.ToLower()][i];
					if (GUILayout.Button(entry.Caption))
					{
						PlayerPrefs.SetInt(Application.loadedLevelName.ToLower()+"_SavedGame",i);
						Time.timeScale = 1;
						Globals.soundSystem.StopMusic();
						Globals.LoadLevel(Application.loadedLevelName.ToLower());
					}
				}
				
				
				GUILayout.Space(20);
				// Does the same as pressing P a second time.
				if (GUILayout.Button("Resume Game"))
				{
					mode = Mode.Main;

					paused = false;
                    Time.timeScale = 1;
					if (pausedGUI) pausedGUI.enabled = false;
				}
				
				GUILayout.FlexibleSpace();
			GUILayout.EndVertical();

			GUILayout.EndArea();
			break;
			
		case Mode.Scenes:
			GUILayout.BeginArea(new Rect( Screen.width / 2 - 200, Screen.height/2- 300, 400, 600),gsFrame);
		
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			
			for (int i = 0; i < scenes.Count; i++ )
			{
				if (GUILayout.Button(scenes[i]))
				{
					// Sounds are stopped at once, before the exit fade begins.
					Globals.soundSystem.StopEnviroments(0);
					Globals.soundSystem.StopMusic();
					if (SoundSystem.music2 != null) {
						SoundSystem.music2.Stop();
					}
					
					// StartExitToLevel may still redirect this name to the epilogue when the
					// RepeatLevel pref is 1.
					GameSceneManager.StartExitToLevel(scenes[i]);
					
					// The panel closes and scaled time resumes so the fade-out can run.
					paused = false;
                    Time.timeScale = 1;
					if (pausedGUI) pausedGUI.enabled = false;
				}
			}
			
			GUILayout.Space(20);
			if (GUILayout.Button("Back"))
			{
				// Only switches the page; the game stays paused.
				mode = Mode.Main;
			}
			
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();

			GUILayout.EndArea();
			break;
		}
	}
}
