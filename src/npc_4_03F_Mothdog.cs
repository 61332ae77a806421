/*
 * Controls the moth dog. Clicking it makes Globals.bulbBoy shout at it with a speech bubble, after
 * which the BulbBoy npc plays play_laugh_grandpa. FlySequenceCoroutine, started by
 * npc_4_03F_LightBug, flies it along MothdogPath from the right pot to the left one. Each pot
 * plays main_quake and changes its grass layer, and the watering can's fall starts with the same
 * flight time. At the end the dog is turned around and attached by BoneFollower to the left pot's
 * helper_moth_left bone.
 */
using UnityEngine;
using System.Collections;

public class npc_4_03F_Mothdog : AItem {
  
    public void OnClick() {
        Globals.StartCoroutineWithCursorManagement(this, ClickSequenceCoroutine());
    }

    IEnumerator ClickSequenceCoroutine() {
        yield return new WaitForSeconds(0.1f);
        Globals.bulbBoy.StopMove(true);
        Globals.bulbBoy.animations.StartAnimation("shout_moth", false, 0, true);

        Globals.bubblesManager.StartBubble("image_4_03F_speak_mind_flowers", Globals.bulbBoy.gameObject, BubbleManager.BubbleType.Speach, 2.0f, null, null, null, -1.5f, 0.6f);
        // The wait ends 0.2 s before the shout does, so the npc's laugh overlaps the end of the
        // shout.
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() - 0.2f);
        npc_4_03F_BulbBoy bulbBoy = scene.npcs["BulbBoy"].GetComponent<npc_4_03F_BulbBoy>();
        bulbBoy.animations.StartAnimation("play_laugh_grandpa", false, 0, true);
        
        yield return new WaitForSeconds(bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
    }

    public IEnumerator FlySequenceCoroutine() {
        item_4_03F_HangingPotLeft potLeft = scene.items["HangingPotLeft"].GetComponent<item_4_03F_HangingPotLeft>();
        item_4_03F_HangingPotRight potRight = scene.items["HangingPotRight"].GetComponent<item_4_03F_HangingPotRight>();

        yield return new WaitForSeconds(2.0f);
        potRight.animations.StartAnimation("main_quake", false, 0, true);

        // The quake length is taken right after it starts; the flight loop counts it down to
        // switch the right pot back to main_idle.
        float animWait = potRight.animations.DurationToAnimationEnd();
        BoneFollower boneFollower = GetComponent<BoneFollower>();
        // With BoneFollower off, PutOnPath can place the dog without the pot bone pulling it back.
        boneFollower.enabled = false;

        animations.StartAnimation("trans_fly", true, 0, true);

        scene.items["HangingPotRight"].GetComponent<item_4_03F_HangingPotRight>().animations.StartAnimation("grass_flatten_reverse", false, 2, true);

        // This one value sets both the path progress and FallSequenceCoroutine, whose wait is 9.0
        // - 0.15 = 8.85 s; both follow any change made here.
        float flyTime = 9.0f;
        StartCoroutine(scene.items["WateringCan"].GetComponent<item_4_03F_WateringCan>().FallSequenceCoroutine(flyTime));


        bool animIdle = false;
        float progress = 0.0f;
        do {
            animWait -= Time.deltaTime;
            // animIdle makes the switch to main_idle happen once, on the first frame after the
            // quake runs out.
            if (!animIdle && animWait < 0.0f) {
                animIdle = true;
                potRight.animations.StartAnimation("main_idle", true, 0, true);
            }

            Globals.IncrementProgress(ref progress, flyTime);
            iTween.PutOnPath(gameObject, iTweenPath.GetPath("MothdogPath"), progress);
            yield return null;
        } while (progress < 1.0f);
        animations.SetStartPose();
        animations.StartAnimation("trans_idle", true, 0, true);
        // Mirrors the x scale so the dog faces the other way on the left pot.
        transform.localScale = Globals.FlipVectorX(transform.localScale);

        // The follower is pointed at the new skeleton and bone before Reset, which rebinds it.
        boneFollower.enabled = true;
        boneFollower.SkeletonRenderGameObjectName = "spine_4_03F_hanging_pot_left";
        boneFollower.boneName = "helper_moth_left";
        boneFollower.Reset();
        boneFollower.resetOnDeserialize = true;

        scene.items["HangingPotLeft"].GetComponent<item_4_03F_HangingPotLeft>().animations.StartAnimation("grass_flatten_idle", false, 2, true);

        potLeft.animations.StartAnimation("main_quake", false, 0, true);
        yield return new WaitForSeconds(potLeft.animations.DurationToAnimationEnd());
        potLeft.animations.StartAnimation("main_idle", true, 0, true);
    }

    public override void AwakeItem() {

    }

    public override void RegisterItem() {
        animations.StartAnimation("trans_idle", true, 0, true);
        onClick += new DelegateOnClick(OnClick);
    }
}
