/*
 * A bunny the player can hug. During the hug, the player's events hide the bunny and show it
 * again. When the bunny's own animation raises "red_screen", the music is silenced, the camera
 * turns red, and its light jitters. Outside the demo, the scene then fades out and exits to
 * "1_02_Corridor2".
 */
using UnityEngine;
using System.Collections;

public class npc_1_01_Bunny : AItem
{

    public npc_1_01_Bunny()
    {

    }


    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, HugSequenceCoroutine());
    }

    private IEnumerator HugSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("bunny_hug");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
    }

    public override void AwakeItem()
    {

    }

    private void RedScreenEvent()
    {
        Globals.StartCoroutineWithCursorManagement(this, RedScreenSequenceCoroutine());
    }

    private IEnumerator RedScreenSequenceCoroutine()
    {
        yield return new WaitForSeconds(0.65f);

        if(SoundSystem.music != null)
            SoundSystem.music.volume = 0;
        CC_HueSaturationValue hsv = Globals.GetCameraHSV();
        Globals.SetCameraRed(hsv);

        // The light was faded out at registration and is brought back here for the red screen.
        lightManager.StartFadeIn(0, iTween.EaseType.linear, 0);


        // The countdown subtracts one frame's deltaTime per pass, with a random wait of up to
        // 0.075 s between passes.
        float timeToChangeScene = 6.5f;
        Vector3 basePos = lightManager.gameObject.transform.position;
        do
        {
            timeToChangeScene -= Time.deltaTime;

            Vector3 lightManagerPos = Vector3.zero;

            // The light swings up to 0.66 units around its starting point, with different x and y
            // frequencies.
            lightManagerPos.x = basePos.x + 0.66f * Mathf.Sin(timeToChangeScene * 5.2f);
            lightManagerPos.y = basePos.y + 0.66f * Mathf.Sin(timeToChangeScene * 6.4f);

            lightManager.transform.position = lightManagerPos;
            yield return new WaitForSeconds(Random.Range(0f, 0.075f));
        }
        while(timeToChangeScene > 0);

        if(!Globals.IsDemo())
        {
            // The fade length is set before FadeOut is called. The volume fade is switched on one
            // second later, just before the level exit.
            scene.fadeOutTime = 4f;
            FadeManager.FadeOut();
            yield return new WaitForSeconds(1f);
            scene.changeVolumeFadeOut = true;
            GameSceneManager.StartExitToLevel("1_02_Corridor2");
        }
    }


    public override void RegisterItem()
    {
        Globals.bulbBoy.animations.AddEventCallback("bunny_hide", HideAndDisable);
        Globals.bulbBoy.animations.AddEventCallback("bunny_show", ShowAndEnable);
        animations.AddEventCallback("red_screen", RedScreenEvent);

        lightManager.StartFadeOut(0, iTween.EaseType.linear, 0);

        this.onTarget += new DelegateOnTarget(OnTarget);
    }
}
