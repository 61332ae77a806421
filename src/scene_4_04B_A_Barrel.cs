/*
 * Close-up barrel subscene: AwakeScene finds the hero's AnimationsFramework under Background/Mesh,
 * item_4_04B_A_Barrel reads it, and Start loops its idle.
 */
using UnityEngine;

public class scene_4_04B_A_Barrel : SubGameScene
{
    public AnimationsFramework bulbBoyAnimations;

    public override void AwakeScene()
    {
        bulbBoyAnimations = transform.FindChild("Background").FindChild("Mesh").FindChild("spine_4_04B_A_bulbboy").GetComponent<AnimationsFramework>();
    }

    void Start()
    {
        bulbBoyAnimations.StartAnimation("idle", true, 0);
    }

    public override void Logic()
    {
    }
}
