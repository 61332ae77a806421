/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class mono_3_04B_SwarmObject : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
