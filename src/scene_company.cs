/*
 * Runs the opening logo scene. After 2.6 seconds, or on any button after the first second, it
 * chooses the gamma screen if gamma was never set and the title screen otherwise. It exits to that
 * scene only when the data path contains ".obb". A file named "clear" in the working directory
 * wipes all saves and prefs at start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class scene_company : SubGameScene
{
	
	private bool once = false;
	private float time = 0;
	private bool obbisok = false;
	
	private string nextscene = string.Empty;

	/// <summary>
	/// Static, so the count survives the level reloads done in Logic and stops after three.
	/// </summary>
	private static int runHack=0;
	void Start()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);		
		
		CursorManager.showCursor = false;
		
		if (File.Exists("clear"))
		{
			// Empties each saved-game list, stores the empty data and then deletes every pref.
			foreach(KeyValuePair<string,List<LevelSerializer.SaveEntry>> entry in LevelSerializer.SavedGames) {
	    		LevelSerializer.SavedGames[entry.Key].Clear();
			}
			LevelSerializer.SavedGames.Clear();
			LevelSerializer.SaveDataToPlayerPrefs();
			PlayerPrefs.Save();
			PlayerPrefs.DeleteAll();
		}
		
		Time.timeScale = 1;
	}
	
	// Other functions -------------------------------------------------------
	public override void AwakeScene() {
		// Cleared here and again in BeginToFadeIn so scene 6_01 starts normally.
		PlayerPrefs.SetInt("Scene6_01ShouldStartInsideDrawer", 0);
	}

	// Implementation of ALogicObserver -------------------------------------

	public override void Logic()
	{
		//hack for crash fix trying to fix crash in galaxy
		if (runHack<3)
		{
			Application.LoadLevel(Application.loadedLevel);	
			++runHack;
		}
		
		
		time += Time.deltaTime;
		//popper logo runtime 2.6
		if ( !once && time > 2.6f )
		{
			
			once = true;
			
			// Both the timeout and the button path choose the next scene the same way; once makes
			// sure only the first of them does.
			int alreadySetGamma = PlayerPrefs.GetInt("AlreadySetGamma", 0);
			
			if (alreadySetGamma == 0)
			{
				nextscene = "gammascreen";
			}
			else
			{
				nextscene = "Titlescreen";
			}
		}
		
		InputManager.UpdateMousePositions();
		InputManager.UpdateClicks();
		if ( !once && InputManager.anyButtonDown && time>1)
		{
			
			once = true;
			
			int alreadySetGamma = PlayerPrefs.GetInt("AlreadySetGamma", 0);
			
			if (alreadySetGamma == 0)
			{
				nextscene = "gammascreen";
			}
			else
			{
				nextscene = "Titlescreen";
			}
		}
		
		// obbisok makes the exit start once, and only after a scene has been chosen.
		if (nextscene != string.Empty && Application.dataPath.Contains(".obb") && !obbisok)
		{
			
			obbisok = true;
			
			GameSceneManager.StartExitToLevel(nextscene);
		}
	}
	
	// Implementation of SubGameScene ----------------------------------------
	public override void BeginToFadeIn() {
		PlayerPrefs.SetInt("Scene6_01ShouldStartInsideDrawer", 0);
		base.BeginToFadeIn();
	}
	
	// Protected functions ---------------------------------------------------
	protected override void FadeInCompleted() {
		base.FadeInCompleted();
	}

}
