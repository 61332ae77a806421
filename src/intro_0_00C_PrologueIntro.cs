/*
 * Prologue intro step. It hands the TV set's ManualSoundsHelper to the main scene, hides the
 * cursor and stops music. On its first Logic call it plays the intro animation and moves to
 * Subroom_Main 10.5 seconds later. When its fade-out completes it stops environment sounds and, if
 * the TV manual sound it checks is playing, restarts it on the stored TV helper.
 */
using UnityEngine;
using System.Collections;

public class intro_0_00C_PrologueIntro : SubGameScene
{
    AnimationsFramework animations;

    bool first = true;

    void Awake()
    {
        animations = GameObject.Find("image_0_00C").GetComponent<AnimationsFramework>();
    }
    void Start()
    {
        GameObject helper = GameSceneManager.mainScene.items["TV_Set"].GetComponent<item_0_01_TV>().helpers["ManualSoundsHelper"];
        GameSceneManager.mainScene.GetComponent<scene_0_01_Main>().soundsTVHelper = helper;
        CursorManager.showCursor = false;
        Globals.soundSystem.StopMusic();
    }

    void LoadNextScene()
    {
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
    }

    IEnumerator InputSequenceCoroutine()
    {
        while (true)
        {
            if (Input.anyKeyDown)
            {
                LoadNextScene();
            }
            yield return null;
        }
    }

    IEnumerator PlayIntroSequenceCoroutine()
    {
        animations.StartAnimation("animation", false, 0, true);

        // The two waits add up to 10.5 seconds before the next scene.
        yield return new WaitForSeconds(5);
        yield return new WaitForSeconds(5.5f);

        LoadNextScene();

        yield return null;
    }

    public override void Logic()
    {
        // first ensures the sequence starts on the first Logic call only.
        if (first)
        {
            StartCoroutine(PlayIntroSequenceCoroutine());
            first = false;
        }
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
    }

    protected override void FadeOutCompleted(SubGameScene nextScene)
    {
        Globals.soundSystem.StopEnviroments(0);

        base.FadeOutCompleted(nextScene);

        GameObject helper = GameSceneManager.mainScene.GetComponent<scene_0_01_Main>().soundsTVHelper;
        if (Globals.soundSystem.IsPlayingManual("tvb2_he-man"))
        {
            Globals.soundSystem.StopManual("tvb2_he-man", null);
            Globals.soundSystem.PlayManual("tvb2_he-man", helper, 1, false);
        }
    }
}
