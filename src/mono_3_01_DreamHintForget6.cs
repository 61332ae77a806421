/*
 * Clears the hide_hole dream hint the first time the hero comes within one unit of this object in
 * the XY plane.
 */
using UnityEngine;

public class mono_3_01_DreamHintForget6 : MonoBehaviour 
{
	private bool once;
	
	private void Update () 
	{
		if(!once && Globals.Vector3DistanceXY (this.transform.position, Globals.bulbBoy.transform.position) < 1.0f)
		{
			once = true;
			Globals.bulbBoy.dreamHints.ForgetDream ("image_3_01_hint09_hide_hole");
		}
	}
}
