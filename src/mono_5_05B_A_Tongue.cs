/*
 * Loops the idle clip, and switches to the non-looping kill clip when the player comes within 1
 * unit (XY) of the StandHelper child.
 */
using UnityEngine;

public class mono_5_05B_A_Tongue : MonoBehaviour
{
    AnimationsFramework animations;

    GameObject standHelper;

    bool killed = false;

    void Awake()
    {
        animations = this.GetComponent<AnimationsFramework>();
        standHelper = this.transform.FindChild("Helpers").FindChild("StandHelper").gameObject;

    }
    void Update()
    {
        // The AnimationName check stops kill restarting every frame while the player stays close.
        if (!killed && animations.skeletonAnimation.AnimationName != "kill" && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, standHelper.transform.position) < 1f)
        {
            animations.StartAnimation("kill", false, 0, true);
        }
    }

    void Start()
    {
        animations.StartAnimation("idle", true, 0, true);
    }
}
