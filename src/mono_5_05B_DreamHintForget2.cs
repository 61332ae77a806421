/*
 * The first time the player comes within 1 unit (XY), forgets a different dream hint; the once
 * flag prevents repeats.
 */
using UnityEngine;

public class mono_5_05B_DreamHintForget2 : MonoBehaviour
{
    bool once;
    public mono_5_05B_DreamHintForget2 ()
    {
    }

    void Update()
    {
        if(!once && Globals.Vector3DistanceXY(transform.position,Globals.bulbBoy.transform.position) < 1)
        {
            once = true;

            //heal condition
            Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint06_vomit");
        }
    }
}
