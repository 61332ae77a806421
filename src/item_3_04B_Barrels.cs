/*
 * Lets the bulb boy knock the barrels over so the earthworm gets drunk, which opens a timed window
 * in which its eye hole is huge. Targeting plays the bulb boy's "hit_wine" and keeps
 * hittingInProgrss true for its length, and the "hit" event callback starts the hit sequence only
 * inside that window. The hit sequence pans the camera, makes the earthworm drink and sing, and
 * sets eyeHoleHuge, which the Mine item checks when it reaches the eye. It later clears the flag
 * and re-enables the barrels unless the mine has already succeeded.
 */
using System.Collections;
using UnityEngine;

public class item_3_04B_Barrels : AItem
{
    GameObject eyeHoleHelper;
    /// <summary>
    /// This flag gates BarrelsHitEvent because the callback hangs on the bulb boy's animation set
    /// and would otherwise react to any "hit" event there.
    /// </summary>
    bool hittingInProgrss = false;

    public override void AwakeItem()
    {
    }

    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    void BarrelsHitEvent()
    {
        if (hittingInProgrss)
        {
            Globals.StartCoroutineWithCursorManagement(this, HitSequenceCoroutine());
        }
    }

    IEnumerator TargetSequenceCoroutine()
    {
        hittingInProgrss = true;
        Globals.bulbBoy.animations.StartAnimation("hit_wine", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        hittingInProgrss = false;
    }

    IEnumerator HitSequenceCoroutine()
    {
        animations.StartAnimation("hit", false, 0, true);
        // The current camera height is kept so that the first pan uses its negative and the return
        // pan uses its positive value.
        float camOffsetY = Camera.main.transform.position.y;
        StartCoroutine(scene.cameraMovement.MoveToSequenceCoroutine(new Vector3(0.0f, -1.0f * camOffsetY, 0.0f), iTween.EaseType.easeOutSine, 2.0f, true, false));
        Disable();

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

        npc_3_04B_Earthworm earthworm = scene.npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
        earthworm.animations.StartAnimation("drink", false, 0, true);

        yield return new WaitForSeconds(earthworm.animations.DurationToAnimationEnd(0));
        
        earthworm.eyeHoleHuge = true; // will be true after drink
        earthworm.animations.StopAnimations(-1);
        earthworm.animations.StartAnimation("drunken_loop", true, 0, true);
        earthworm.animations.StartAnimation("drunken_sing", true, 0, true);
        float drunkenTime = earthworm.animations.DurationToAnimationEnd(0);

        yield return new WaitForSeconds(drunkenTime);

        StartCoroutine(scene.cameraMovement.MoveToSequenceCoroutine(new Vector3(0.0f, camOffsetY, 0.0f), iTween.EaseType.easeOutSine, 1.0f, false, true));

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;

        // Example: if the drunken animation lasts 2 s, the huge eye hole stays open another 30 s
        // after the camera returns.
        yield return new WaitForSeconds(drunkenTime * 15.0f);

        earthworm.eyeHoleHuge = false;
        // The barrels are re-armed only while the mine has not lodged, because
        // FlyToEyeSequenceCoroutine disables them once it does.
        if (!scene.items["Mine"].GetComponent<item_3_04B_Mine>().canPressPilot)
        {
            Enable();
        }
        // With the "mine" initial skin, the earthworm's current animation is left alone.
        if (earthworm.animations.skeletonAnimation.initialSkinName == "mine")
        {
            yield break;
        }

        if (earthworm.animations.skeletonAnimation.AnimationName != null)
        {
            // Only the drunken animations are reset to idle, so any animation started since then
            // is not cut off.
            if (earthworm.animations.skeletonAnimation.AnimationName == "drunken_loop" || earthworm.animations.skeletonAnimation.AnimationName == "drunken_sing")
            {
                earthworm.animations.SetStartPose();
                earthworm.animations.StartAnimation("idle", true, 0, true);
            }
        }
    }

    public void HideFallenBarrel()
    {
        animations.SetStartPose();
        animations.StartAnimation("idle", true, 0, true);
    }

    void OnLogic()
    {
    }

    public override void RegisterItem()
    {
        Globals.bulbBoy.animations.AddEventCallback("hit", BarrelsHitEvent);

        animations.StartAnimation("idle", true, 0, true);

        this.onTarget += OnTarget;
        this.onLogic += OnLogic;
    }
}
