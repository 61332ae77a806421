/*
 * Holds one static list of larvae that every instance shares; Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class mono_3_01_SwarmObject : MonoBehaviour 
{
	public static List<item_3_01_Larva> larvae = new List<item_3_01_Larva>();

	private void Start () 
	{

	}

	private void Update () 
	{
		
	}
}
