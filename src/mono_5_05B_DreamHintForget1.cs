/*
 * The first time the player comes within 1 unit (XY) of this object, one dream hint is forgotten;
 * once blocks repeats.
 */
using UnityEngine;

public class mono_5_05B_DreamHintForget1 : MonoBehaviour
{
    bool once;
	public mono_5_05B_DreamHintForget1 ()
	{
	}

    void Update()
    {
        if(!once && Globals.bulbBoy && Globals.Vector3DistanceXY(transform.position,Globals.bulbBoy.transform.position) < 1)
        {
            once = true;

            //heal condition
            Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint01_teeth");
        }
    }
}
