/*
 * Targeting the wardrobe plays a look-in animation while the player's light fades out and back in,
 * then plays a refusal animation. Afterwards the wardrobe disables itself, so it can only be
 * looked into once.
 */
using UnityEngine;
using System.Collections;

public class item_1_01_Wardrobe: AItem
{


    public item_1_01_Wardrobe()
    {

    }

    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, LookClosetSequenceCoroutine());
    }

    private IEnumerator LookClosetSequenceCoroutine()
    {
        Vector3 closetDoorPos = meshes["image_1_01_wardrobe_door"].transform.position;
        Vector3 closetDoorPosOld = closetDoorPos;
        // The door mesh is moved to z = -5 for the sequence. Its saved position is restored at the
        // end.
        closetDoorPos.z = -5;
        meshes["image_1_01_wardrobe_door"].transform.position = closetDoorPos;

        Globals.bulbBoy.lightManager.StartFadeOut(0.3f, iTween.EaseType.easeInSine, 1.35f);
        Globals.bulbBoy.animations.StartAnimation("look_closet");
        // The light fade-in starts 0.5 s before the look animation ends, and 0.7 s passes before
        // the refusal animation.
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() - 0.5f);
        Globals.bulbBoy.lightManager.StartFadeIn(0.3f, iTween.EaseType.easeOutSine, 0);
        yield return new WaitForSeconds(0.7f);
        Globals.bulbBoy.animations.StartAnimation("better_not");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
        meshes["image_1_01_wardrobe_door"].transform.position = closetDoorPosOld;
        
        this.Disable();
        yield return null;
    }


    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onTarget += new DelegateOnTarget(OnTarget);
    }
}
