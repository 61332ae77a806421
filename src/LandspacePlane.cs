/*
 * Moves this object against the camera's travel since Start, scaled per axis by offset, with
 * offset.x first divided by a factor based on screen aspect.
 */
using UnityEngine;

public class LandspacePlane : MonoBehaviour 
{
    public Vector3 offset = new Vector3(0, 0, 0);

    private Vector3 cameraStart, planeStart, planeStartBackup, cameraStartBackup;
    private float prop = 0;
    public static float additiveOffset = 0;

    void Start () 
	{		
		planeStartBackup = planeStart = transform.position;
		cameraStart = cameraStartBackup = InitManagers.cameraMain.transform.position;
		// prop is 1 on a 16:9 screen, so offset.x is divided by 1.777. On a 4:3 screen prop is
		// about 1.33, so it is divided by about 2.37.
		prop = 16f/9f/((float)Screen.width/(float)Screen.height);
        offset.x /= prop * 1.777f;
    }
	
	void Update ()
	{
		Vector3 diff = cameraStart - Camera.main.transform.position;
		diff.x *= offset.x;
		diff.y *= offset.y;
		diff.z *= offset.z;
        planeStartBackup = transform.position;
        transform.position = planeStart - diff;
	}
}
