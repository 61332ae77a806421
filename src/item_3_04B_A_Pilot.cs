/*
 * Routes a click on the pilot to one of two sequences, depending on the Mine item's canPressPilot
 * flag. When the flag is set, the fin plays "push", and the callback on the fin's "push" event
 * runs the pressed sequence. That sequence disables the main scene's Pilot item and earthworm
 * obstacle, starts the fast light, raises the final-sequence flag and returns to Subroom_Main.
 * When the flag is not set, the fin plays "push_not_yet" and the bulb boy plays "better_not" back
 * in the main room. AwakeItem must find finAnimations before RegisterItem attaches the callback to
 * it.
 */
using System.Collections;
using UnityEngine;

public class item_3_04B_A_Pilot : AItem
{
    AnimationsFramework finAnimations;

    public override void AwakeItem()
    {
        finAnimations = GameObject.Find("spine_3_04B_A_Fin").GetComponent<AnimationsFramework>();
    }

    public void OnClick()
    {
        // The Mine item sets canPressPilot only after the mine lodges in the earthworm's eye.
        if (GameSceneManager.mainScene.items["Mine"].GetComponent<item_3_04B_Mine>().canPressPilot)
        {
            Globals.StartCoroutineWithCursorManagement(this, FinPressSequenceCoroutine());
        }
        else
        {
            Globals.StartCoroutineWithCursorManagement(this, FinDontPressSequenceCoroutine()); 
        }
    }

    IEnumerator FinDontPressSequenceCoroutine()
    {
        finAnimations.StartAnimation("push_not_yet", false, 0, true);
        yield return new WaitForSeconds(2.0f);
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
        yield return new WaitForSeconds(2.0f);
        Globals.bulbBoy.animations.StartAnimation("better_not", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
    }

    IEnumerator FinPressSequenceCoroutine()
    {
        Globals.bulbBoy.dreamHints.ForgetDream("image_3_04B_hint05_use_remote");
        finAnimations.StartAnimation("push", false, 0, true);
        yield return new WaitForSeconds(2.0f);
    }

    IEnumerator PilotPressedSequenceCoroutine()
    {
        GameSceneManager.mainScene.items["Pilot"].GetComponent<item_3_04B_Pilot>().Disable();
        GameSceneManager.mainScene.GetComponent<scene_3_04B_Main>().earthwormObstacle.enabled = false;
        // The pressed pose goes on track 2, and the fast light loop goes on track 1, the same
        // track RegisterItem uses for the slow light.
        animations.StartAnimation("button_pressed", false, 2, true);
        animations.StartAnimation("light_fast", true, 1, true);
        yield return new WaitForSeconds(1.0f);
        GameSceneManager.mainScene.GetComponent<scene_3_04B_Main>().showFinalSequnce = true;
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
    }

    void PressEvent()
    {
        Globals.StartCoroutineWithCursorManagement(this, PilotPressedSequenceCoroutine());
    }

    public override void RegisterItem()
    {
        finAnimations.AddEventCallback("push", PressEvent);
        animations.StartAnimation("idle", true, 3, true);
        animations.StartAnimation("light_slow", true, 1, true);
        this.onClick += OnClick;
    }
}
