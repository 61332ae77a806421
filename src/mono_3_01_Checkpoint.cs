/*
 * Saves the game once, under this object's name, the first time the hero comes within its X scale
 * of it in the XY plane.
 */
using UnityEngine;

public class mono_3_01_Checkpoint : MonoBehaviour 
{
	private bool saved;

	private void Start () 
	{

	}

	private void Update () 
	{
		if (!saved)
		{
			if (Globals.Vector3DistanceXY (this.transform.position, Globals.bulbBoy.transform.position) < this.transform.localScale.x) 
			{
				saved = true;
				Globals.SaveGame(this.gameObject.name);
			}
		}
	}
}
