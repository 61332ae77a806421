/*
 * Starts the right pot at time scale 0.4 with looping main_idle and grass_idle and a one-shot
 * grass_flatten_idle.
 */
using UnityEngine;

public class item_4_03F_HangingPotRight : AItem {

    public override void AwakeItem() {
       
    }

    public override void RegisterItem() {
        animations.SetTimeScale(0.4f);
        animations.StartAnimation("main_idle", true, 0, true);
        animations.StartAnimation("grass_idle", true, 1, true);
        animations.StartAnimation("grass_flatten_idle", false, 2, true);
    }
}
