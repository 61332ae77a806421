/*
 * Makes this camera sort transparent objects orthographically, set once on Awake.
 */
using UnityEngine;

[DoNotSerializePublic()]
public class CameraTransparencyMode : MonoBehaviour 
{
	void Awake ()
    {
        this.GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
	}
	
	void Update () 
    {
		
	}
}
