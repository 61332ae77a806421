/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class mono_3_01_BubblesManager : MonoBehaviour 
{
	private void Start () 
	{
		
	}

	private void Update () 
	{
		
	}
}
