/*
 * Clears saved games, opens the Subroom_Main sub-scene with the cursor hidden and does nothing per
 * frame.
 */
using UnityEngine;

public class scene_trailer : SubGameScene
{

	private GameObject planeTrailer;
	private float time = 0;
	private bool once = false;
	
	void Start()
	{
		Globals.DeleteSaveGames();
		
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
		
		CursorManager.showCursor = false;
		
		
	}


	public override void Logic()
	{
	}
}
