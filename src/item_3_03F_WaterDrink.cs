/*
 * Each drink re-enables both trees and raises the drink count, which Tree1 turns into stream
 * length and radish count. It also plays the drink animation. The count is serialized, set to 1 in
 * AwakeItem and zeroed by Tree1 after a spawn. A water_splash event on the character's animation
 * shows the character's own splash mesh for three lengths of the splash animation.
 */
using UnityEngine;
using System.Collections;

public class item_3_03F_WaterDrink : AItem {

    [SerializeThis] public int drinkCount = 1;

    public item_3_03F_WaterDrink() : base() {
    }

    void OnTarget() {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine() {
        scene.items["Tree1"].GetComponent<item_3_03F_Tree1>().Enable();
        scene.items["Tree2"].GetComponent<item_3_03F_Tree2>().Enable();

        // Increments before the animation, so the count grows even if the sequence is cut short.
        drinkCount += 1;

        Globals.bulbBoy.animations.StartAnimation("drink", false, 0, true);
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        Globals.bulbBoy.animations.StartAnimation("fly_happy", true, 0, true);
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
    }

    /// <summary>
    /// Picks whichever stand helper is nearer the mouse in XY; a tie goes to the second.
    /// </summary>
    public override GameObject GetStandHelper() {
        GameObject helper1 = helpers["StandHelper1"];
        GameObject helper2 = helpers["StandHelper2"];
        float d1 = Globals.Vector3DistanceXY(InputManager.mousePosition3D, helper1.transform.position);
        float d2 = Globals.Vector3DistanceXY(InputManager.mousePosition3D, helper2.transform.position);
        if (d1 < d2) {
            return helper1;
        }
        else {
            return helper2;   
        }
    }

    void OnLogic() {
    }

    void WaterSplashEvent() {
        StartCoroutine(WaterSplashSequenceCoroutine());
    }

    IEnumerator WaterSplashSequenceCoroutine() {
        GameObject splash = Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_03F_water_spash").gameObject;

        splash.GetComponent<MeshRenderer>().enabled = true;
        splash.GetComponent<AnimationsFramework>().StartAnimation("splash_nosund", true, 0, true);
      
        // The splash loops, so the wait covers three of its lengths before it is hidden.
        yield return new WaitForSeconds(splash.GetComponent<AnimationsFramework>().DurationToAnimationEnd(0) * 3.0f);

        splash.GetComponent<MeshRenderer>().enabled = false;
    }
    
    public override void AwakeItem() {
        drinkCount = 1;
    }

    public override void RegisterItem() {
        Globals.bulbBoy.animations.AddEventCallback("water_splash", WaterSplashEvent);
        onTarget += OnTarget;
        onLogic += OnLogic;
    }
}
