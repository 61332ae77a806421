/*
 * Stops the hero and starts a chaotic camera shake on the first frame he is within 2 units of this
 * object in the XY plane. 1.2 s later it activates every child object, which Start had hidden. The
 * children are collected once in Awake, so children added later are not affected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mono_3_01_ThrillScenario : MonoBehaviour 
{
	private List<GameObject> debrisGameObjects = new List<GameObject>();
	private bool once;

	private void Awake()
	{
		for (int i = 0; i < this.transform.GetChildCount(); i++) 
		{
			debrisGameObjects.Add(this.transform.GetChild(i).gameObject);
		}
	}

	private void Start () 
	{
		foreach (GameObject go in debrisGameObjects) 
		{
			go.SetActive(false);
		}
	}

	private IEnumerator StartThrillSequenceCoroutine()
	{
		Globals.bulbBoy.StopMove (true);
		GameSceneManager.actualSubScene.cameraThrilling.StartThrill (CameraThrilling.ThrillType.ChaoticSine, 0.08f, 1.5f);
		yield return new WaitForSeconds (1.2f);
		foreach (GameObject go in debrisGameObjects) 
		{
			go.SetActive(true);
		}
	}

	private void Update () 
	{
		if (!once && Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, this.transform.position) < 2.0f) 
		{
			Globals.StartCoroutineWithCursorManagement (this, StartThrillSequenceCoroutine ());
			once = true;
		}
	}
}
