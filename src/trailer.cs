using UnityEngine;

public class trailer : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		Globals.DeleteSaveGames();
	}
	
	// Update is called once per frame
	void Update ()
	{
		InputManager.UpdateMousePositions();
		InputManager.UpdateClicks();
		// Click to restart
		if (InputManager.clickDown)
		{			
			// A click loads the level at build index 2.
			Application.LoadLevel(2);
		}
	}
}
