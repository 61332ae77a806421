using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class mono_3_04B_LarvaeStopper : MonoBehaviour
{
	public GameObject helper;
	bool inCoroutine = false;
	public float radius = 5f;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	/// <summary>
	/// For magic larvae the flag is cleared after the return finishes, so they can be stopped
	/// again; other types leave it set, so this stopper acts on them only once.
	/// </summary>
	IEnumerator StopSequenceCoroutine (item_3_01_Larva larva)
	{
		inCoroutine = true;
	
		yield return StartCoroutine (larva.StartReturnToHelperLoopSequenceCoroutine (true));
	
		// Magic larva.
		if (larva.larvaType == item_3_01_Larva.Type.Magic)
			inCoroutine = false;
	}

	public void Stop (item_3_01_Larva larva)
	{
		if (larva.larvaType == item_3_01_Larva.Type.Magic)
		{
			// Only stops a larva while the hero is further than radius from the helper, and one at
			// a time.
			if (!inCoroutine && helper != null && Globals.Vector3DistanceXY (helper.transform.position, Globals.bulbBoy.transform.position) > radius)
				StartCoroutine (StopSequenceCoroutine (larva));
		}
		else
		{
			if (!inCoroutine && helper != null && Globals.Vector3DistanceXY (helper.transform.position, Globals.bulbBoy.transform.position) > radius)
				StartCoroutine (StopSequenceCoroutine (larva));
		}
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
