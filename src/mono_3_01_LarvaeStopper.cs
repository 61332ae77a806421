using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Decides when a larva should stop chasing and return to its helper; inCoroutine blocks
/// overlapping returns.
/// </summary>
public class mono_3_01_LarvaeStopper : MonoBehaviour 
{
	public float radius = 1.0f;

	public GameObject helper;
	private GameObject earthworm;
	private float distanceEarthworm = 10.0f;

	private bool inCoroutine;

    private void Awake()
    {
        // Only the level of the For304B larvae has the earthworm; Stop takes a missing one as far
        // away.
        if(this.GetComponent<item_3_01_Larva>().larvaType == item_3_01_Larva.Type.For304B)
        {
            earthworm = GameSceneManager.mainScene.npcs["Earthworm"];
        }
    }

    private void Start()
    {
        // Each stopper gets its own random threshold between 8 and 15 units.
        distanceEarthworm = Random.Range(8.0f, 15.0f); 
    }

    public void Restart()
	{
		inCoroutine = false;
	}

	/// <summary>
	/// Only magic larvae clear inCoroutine afterwards; others stay blocked until Restart is called.
	/// </summary>
	private IEnumerator StopSequenceCoroutine(item_3_01_Larva larva)
	{
		inCoroutine = true;
		yield return StartCoroutine(larva.StartReturnToHelperLoopSequenceCoroutine(true));
		if (larva.larvaType == item_3_01_Larva.Type.Magic) 
		{
			inCoroutine = false;
		}
	}

	public void Stop(item_3_01_Larva larva)
	{
		if(larva.dead)
		{
			return;
		}
		// Magic larvae stop once this object is within radius of the helper.
		if (larva.larvaType == item_3_01_Larva.Type.Magic) 
		{
			if(!inCoroutine && helper != null && Globals.Vector3DistanceXY(helper.transform.position, this.transform.position) < radius)
			{
				StartCoroutine(StopSequenceCoroutine(larva));
			}
		} 
		else 
		{
			// Other larvae stop when the hero is beyond radius from the helper and the earthworm
			// is farther than distanceEarthworm, or missing.
			if(!inCoroutine && helper != null && Globals.Vector3DistanceXY(helper.transform.position, Globals.bulbBoy.transform.position) > radius &&
				(earthworm == null || Globals.Vector3DistanceXY(this.transform.position, earthworm.transform.position) > distanceEarthworm))
			{
				StartCoroutine(StopSequenceCoroutine(larva));
			}
		}
	}

	private void Update () 
	{
		
	}
}
