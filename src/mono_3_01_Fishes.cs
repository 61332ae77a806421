/*
 * Moves a flock of fish between waypoints. Awake gathers the children Fish1, Fish2, ... and the
 * positions of Helpers/Helper1, Helper2, ..., and each scan stops at the first missing number. The
 * flock's own start position becomes waypoint 0. Once a second, with a 30% chance, Update picks a
 * random waypoint and hands it to the MoveTo component.
 */
using System.Collections.Generic;
using UnityEngine;

public class mono_3_01_Fishes : MonoBehaviour 
{
	private List<mono_3_01_Fish> fishesList = new List<mono_3_01_Fish> ();
	private List<Vector3> helpersList = new List<Vector3> ();
	private int actHelperIndex;

	private float time;
	
	private MoveTo moveTo;

	private void Awake()
	{
		moveTo = this.GetComponent<MoveTo> ();

		int i = 1;
		Transform tr = null;
		do
		{
			tr = this.transform.FindChild("Fish" + i);
			if (tr != null) 
			{
				fishesList.Add(tr.gameObject.GetComponent<mono_3_01_Fish>());
			}
			++i;
		}
		while(tr != null);

		i = 1;
		Transform trHelpers = this.transform.FindChild ("Helpers");

		// Index 0 is the starting position, so the random pick can send the flock back to where it
		// began.
		helpersList.Add (this.transform.position);
		do
		{
			tr = trHelpers.FindChild("Helper" + i);
			if (tr != null) 
			{
				helpersList.Add(tr.position);
			}
			++i;
		}
		while(tr != null);
	}

	private void Start ()
	{

	}

	public void StartMoveTo(Vector3 target)
	{
		// The XY distance to the target is passed as MoveTo's speed argument, so a waypoint 5
		// units away is given 5.
		float startMoveSpeed = Globals.Vector3DistanceXY (this.transform.position, target);
		moveTo.StartMove (target, startMoveSpeed, false, 1.0f, 1.0f);
	}

	private void Update () 
	{
		time += Time.deltaTime;
		if (time > 1.0f) 
		{
			time = 0.0f;
			// Random.Range with ints excludes the upper bound, so 30 of the values 0 to 99 pass,
			// giving the 30% chance.
			if(UnityEngine.Random.Range(0, 100) < 30)
			{
				int randomHelperIndex = Random.Range (0, helpersList.Count);
				if(randomHelperIndex != actHelperIndex)
				{
					StartMoveTo(helpersList[randomHelperIndex]);
				}
			}
		}
	}
}
