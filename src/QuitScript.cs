using UnityEngine;

/// <summary>
/// Escape quits. Application.Quit does nothing in the editor.
/// </summary>
public class QuitScript : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
	
	    if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}
}
