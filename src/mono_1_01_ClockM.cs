using UnityEngine;
using System;

public class mono_1_01_ClockM : MonoBehaviour
{
    Vector3 rot;
    
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
        float minute = DateTime.Now.Minute;
        float hour = DateTime.Now.Hour;
        if (hour > 12)
        {
            hour -= 12;
        }
        Vector3 rot = Vector3.zero;
        // 6 degrees clockwise per minute, so minute 15 gives -90. The hand jumps once a minute.
        rot.z = -90 * minute / 15;
        transform.localRotation = Quaternion.Euler(rot);
	}
}
