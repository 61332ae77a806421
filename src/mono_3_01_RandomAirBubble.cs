/*
 * After a random 1 to 3 second delay, spawns an air bubble at this position every 2 to 10 seconds.
 * When the hero is more than 16 units away in the XY plane, that cycle spawns nothing and adds an
 * extra 2 s wait. CreateBubble gets dX, multiplyScale and a value picked between distanceY.x and
 * distanceY.y.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mono_3_01_RandomAirBubble : MonoBehaviour 
{
	public Vector2 distanceY;
	public float dX;
	public float multiplyScale = 1;

	private void Start () 
	{
		StartCoroutine (RandomThisBubbleSequenceCoroutine ());
	}

	private IEnumerator RandomThisBubbleSequenceCoroutine()
	{
		yield return new WaitForSeconds (Random.Range (1.0f, 3.0f));

		while (true) 
		{
			// A null bulbBoy counts as near, so bubbles still spawn before the hero exists.
			if(Globals.bulbBoy != null && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, this.transform.position) > 16.0f)
			{
				yield return new WaitForSeconds(2.0f);
			}
			else
			{
				AirBubblesManager.CreateBubble(this.transform.position, dX, Random.Range(distanceY.x, distanceY.y), 0.05f, multiplyScale);
			}

			yield return new WaitForSeconds (Random.Range (2.0f, 10.0f));
		}
	}

	private void Update () 
	{
		
	}
}
