/*
 * Starts the left pot's looping main_idle and grass_idle animations when it registers; the pot has
 * no interaction of its own.
 */
using UnityEngine;

public class item_4_03F_HangingPotLeft : AItem {
    
    public override void AwakeItem() {
      
    }

    public override void RegisterItem() {
        animations.StartAnimation("main_idle", true, 0, true);
        animations.StartAnimation("grass_idle", true, 1, true);
        animations.StartAnimation("grass_idle", true, 1, true);
    }
}
