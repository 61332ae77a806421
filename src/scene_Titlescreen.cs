/*
 * Runs the title screen. It polls input itself each Logic call, quits on Escape, and after the
 * first second starts the saved level on the first click, or the prologue when no save exists.
 */
using UnityEngine;

public class scene_Titlescreen : SubGameScene {
	
	private bool once = false;
	
	private float time = 0;
	
	// Implementation of MonoBehaviour ------------------------------------	
	private void Start() {		
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);		
		
		CursorManager.effortCursor = true;
		
		Time.timeScale = 1;
		
		time = 0;
		
		// Cleared so scene 6_01 does not resume inside the drawer.
		PlayerPrefs.SetInt("Scene6_01ShouldStartInsideDrawer", 0);
	}
	
	public override void Logic()
	{
		
		InputManager.UpdateMousePositions();
		InputManager.UpdateClicks();
		
		time += Time.deltaTime;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("quit");
			Application.Quit();
			return;
		}

		// time > 1 ignores clicks in the first second; once limits this to a single exit.
		if ( !once && InputManager.clickDown && time>1)
		{
			
			once = true;
		
			CursorManager.effortCursor = false;
			CursorManager.showCursor = false;

			string levelToPlay = Globals.GetSavedLevelName();

			if (levelToPlay == string.Empty)
			{
				levelToPlay = "0_00C_PrologueIntro";
			}
			// A saved level named "trailer" clears all saves before it starts.
			if (levelToPlay == "trailer")
			{
				Globals.DeleteSaveGames();
			}
			
			GameSceneManager.StartExitToLevel(levelToPlay);			
		}				
	}
	
	public override void BeginToFadeIn() {
		base.BeginToFadeIn();
	}
	
	// Protected functions ---------------------------------------------------
	protected override void FadeInCompleted() {
		base.FadeInCompleted();
	}
	
	// Implementation of AScene ----------------------------------------------
	public override void AwakeScene() {

	}
}
