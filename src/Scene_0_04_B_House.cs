/*
 * Plays the house intro. On fade-in it starts the house animation and, 0.9 s later, the intro
 * sound on the main camera. After a 3 s delay, each frame moves the evil figure along EvilPath
 * while shrinking it, and requests the dayroom once it is far enough along. Start also requests
 * the house subroom and hides the cursor. The shadow light is parked off to one side for the first
 * Logic frame and put back afterwards. After one second, a collider copies the EvilHelper's
 * position and scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scene_0_04_B_House : SubGameScene
{
    GameObject evil;
    AnimationsFramework house;

    GameObject collider2DVLS, evilHelper;

    public GameObject light2DVLS;

    /// <summary>
    /// progress is the 0 to 1 position along the path. time counts seconds since the first Logic
    /// call.
    /// </summary>
    float progress = 0, time = 0;
    bool once = false, fadeout = false;
    float delay = 3.0f;
    Vector3 oldpos = Vector3.zero;

    private void Start()
    {
        evil = GameObject.Find("spine_0_04_B_Evil");
        house = GameObject.Find("image_0_00C").GetComponent<AnimationsFramework>();

        GameSceneManager.StartSceneWithName("Subroom_B_House", string.Empty);
        CursorManager.showCursor = false;

        collider2DVLS = transform.FindChild("Collider2DVLS").gameObject;
        evilHelper = transform.FindChild("EvilHelper").gameObject;
        light2DVLS = transform.FindChild("Light2DVLS").gameObject;

        light2DVLS.transform.FindChild("Shadow2DVLS").GetComponent<VLight2D>().renderIfNotVisible = true;
    }

    public override void Logic()
    {
        light2DVLS.transform.FindChild("Shadow2DVLS").GetComponent<VLight2D>().renderIfNotVisible = true;

        // time is exactly 0 only on the first Logic call. That frame saves the light's position
        // and parks it at (-10, 0, -5); every later frame restores the saved position.
        if(time == 0)
        {
            oldpos = light2DVLS.transform.position;
            light2DVLS.transform.position = new Vector3(-10.0f, 0.0f, -5.0f);
            light2DVLS.SetActive(true);
        }
        else
        {
            light2DVLS.transform.position = oldpos;
        }

        time += Time.deltaTime;

        if(time > 1.0f)
        {
            // Only x and y come from the helper; the collider keeps its own z.
            collider2DVLS.transform.position = Globals.Vector3WithZ(evilHelper.transform.position, collider2DVLS.transform.position.z);
            collider2DVLS.transform.localScale = evilHelper.transform.localScale;
        }

        delay -= Time.deltaTime;
        if(delay < 0.0f)
        {
            Globals.IncrementProgress(ref progress, 12.0f);
            // Capped at 0.99, so progress never reaches the end value of the path or the scale
            // ease.
            if(progress >= 1.0f)
                progress = 0.99f;

            // Passing 1 then 0 runs the ease backwards. The figure starts at the path's end and
            // moves toward its start, while its scale eases from 3.5 down to 0.15 in step.
            iTween.PutOnPath(evil, iTweenPath.GetPath("EvilPath"), iTween.easeOutSine(1.0f, 0.0f, progress));

            Vector3 scale = new Vector3();
            float scaling = iTween.easeOutSine(3.5f, 0.15f, progress);
            scale.x = scale.y = scale.z = scaling;

            evil.transform.localScale = scale;

            // At 68% along the path the dayroom is requested. The once flag stops later frames
            // from requesting it again.
            if(progress >= 0.68f)
            {
                if(!fadeout && !once)
                {
                    once = true;
                    GameSceneManager.StartSceneWithName("Subroom_C_Dayroom", string.Empty);
                }
                fadeout = true;
            }
        }
    }

    private IEnumerator PlayIntroSoundsCoroutineSequence()
    {
        yield return new WaitForSeconds(0.9f);
        Globals.soundSystem.PlayManual("intro_sounds", Camera.main.gameObject, 1.0f, false);
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
        house.StartAnimation("animation", false);

        StartCoroutine(PlayIntroSoundsCoroutineSequence());
    }
}
