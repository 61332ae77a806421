/*
 * Requests a login through Globals.LoginToGameCenter(false) when the object starts.
 */
using UnityEngine;

public class iOSIntegrationScript : MonoBehaviour
{
    void Start()
    {
		Globals.LoginToGameCenter(false);
    }
}
