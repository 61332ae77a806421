/*
 * Clicking the signboard plays the character's bark under cursor management and waits for it to
 * end. It then switches to a happy flying loop and loads the Subroom_A_Signboard scene.
 * Registering only hooks the target handler.
 */
using UnityEngine;
using System.Collections;

public class item_3_03F_Signboard : AItem {

    void OnTarget() {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine() {
        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
        Globals.bulbBoy.animations.StartAnimation("bark", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        Globals.bulbBoy.animations.SetStartPose();

        Globals.bulbBoy.animations.StartAnimation("wings_fly", true, 6, true);
        Globals.bulbBoy.animations.StartAnimation("fly_happy", true, 0, true);

        GameSceneManager.StartSceneWithName("Subroom_A_Signboard", string.Empty);
    }

    public override void AwakeItem() {
    }
    public override void RegisterItem() {
        onTarget += OnTarget;
    }
}
