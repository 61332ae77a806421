/*
 * This turns the hour hand to the system clock's hour every frame, 30 degrees per hour. The static
 * hour value is kept between 1 and 12.
 */
using UnityEngine;
using System;

public class mono_1_01_ClockH : MonoBehaviour
{
    Vector3 rot;
    public static float hour;

	// Use this for initialization
	void Start () 
	{
        UpdateHour();
	}

    void UpdateHour()
    {
        hour = DateTime.Now.Hour;
        // Hour 13 becomes 1 and hour 0 becomes 12. Hour 3 gives a rotation of -90 degrees.
        if (hour > 12)
        {
            hour -= 12;
        }
        if (hour == 0)
        {
            hour = 12;
        }
    }

	// Update is called once per frame
	void Update () 
	{
        UpdateHour();
        float minute = DateTime.Now.Minute;
        Vector3 rot = Vector3.zero;
        rot.z = -90 * hour / 3;
        transform.localRotation = Quaternion.Euler(rot);
	}
}
