/*
 * The under-bed subscene adds no behaviour beyond SubGameScene.
 */
using UnityEngine;

class scene_1_01B_UnderBed : SubGameScene
{
    public scene_1_01B_UnderBed()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    public override void Logic()
    {

    }
}
