/*
 * Keeps the larvae under the Group0 object disabled until the hero first comes within this
 * object's X scale of it, measured in the XY plane. It then enables them in array order, 0.1 s
 * apart, and the once flag stops the trigger from firing again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mono_3_01_AwakeScenario : MonoBehaviour 
{
	private bool once;
	private GameObject group0;
	private item_3_01_Larva[] group0larvae;

	private void Start () 
	{
		group0 = GameObject.Find ("Group0");
		group0larvae = group0.GetComponentsInChildren<item_3_01_Larva> ();

		for (int i = 0; i < group0larvae.Length; i++) 
		{
			group0larvae [i].SetEnabled (false);
		}
	}

	private IEnumerator StartGroup0LarvaeSequenceCoroutine() 
	{
		for (int i = 0; i < group0larvae.Length; i++) 
		{
			group0larvae [i].SetEnabled(true);
			yield return new WaitForSeconds (0.1f);
		}
	}

	private void Update () 
	{
		if (!once) 
		{
			if (Globals.Vector3DistanceXY(this.transform.position, Globals.bulbBoy.transform.position) < this.transform.localScale.x)
			{
				once = true;
				StartCoroutine (StartGroup0LarvaeSequenceCoroutine ());
			}
		}
	}
}
