/*
 * On fade-in, enables the Cloud component on six children under Background/chmurki and puts the
 * three Radish items into FlyingInPlace. Once fade-in completes, a cursor-managed coroutine waits
 * 10 s and exits to level 3_01_SewersLabyrinth. Logic pins the main camera to cameraPosition on
 * every call. Fade-out completion is passed through a coroutine that calls the base handler with
 * the scene stored in _nextScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scene_3_03F_Bubble : SubGameScene
{
    /// <summary>
    /// This field holds the scene passed to FadeOutCompleted so the coroutine can forward it.
    /// </summary>
    SubGameScene _nextScene;
    
    void Start()
    {
    }

    public override void Logic()
    {
        Camera.main.transform.position = cameraPosition;
    }

    IEnumerator NextLevelCoroutine()
    {
        yield return new WaitForSeconds(10.0f);
        GameSceneManager.StartExitToLevel("3_01_SewersLabyrinth");
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();

        // Each lookup is chained without null checks, so every named child must exist under
        // Background/chmurki.
        gameObject.transform.FindChild("Background").FindChild("chmurki").FindChild("chmurka1").GetComponent<Cloud>().enabled = true;
        gameObject.transform.FindChild("Background").FindChild("chmurki").FindChild("chmurka2").GetComponent<Cloud>().enabled = true;
        gameObject.transform.FindChild("Background").FindChild("chmurki").FindChild("chmurka3").GetComponent<Cloud>().enabled = true;
        gameObject.transform.FindChild("Background").FindChild("chmurki").FindChild("chmurka4").GetComponent<Cloud>().enabled = true;
        gameObject.transform.FindChild("Background").FindChild("chmurki").FindChild("radish_key").GetComponent<Cloud>().enabled = true;
        gameObject.transform.FindChild("Background").FindChild("chmurki").FindChild("radish_key2").GetComponent<Cloud>().enabled = true;

        items["Radish1"].GetComponent<item_3_03F_Radish_A>().ChangeState(item_3_03F_Radish_A.State.FlyingInPlace);
        items["Radish2"].GetComponent<item_3_03F_Radish_A>().ChangeState(item_3_03F_Radish_A.State.FlyingInPlace);
        items["Radish3"].GetComponent<item_3_03F_Radish_A>().ChangeState(item_3_03F_Radish_A.State.FlyingInPlace);
    }

    protected override void FadeInCompleted()
    {
        base.FadeInCompleted();

        Globals.StartCoroutineWithCursorManagement(this, NextLevelCoroutine());
    }

    protected override void FadeOutCompleted(SubGameScene nextScene)
    {
        _nextScene = nextScene;
        // StartCoroutine runs the iterator up to its first yield at once, so the base handler runs
        // during this call and the coroutine ends a frame later.
        StartCoroutine(HackFadeOutSequenceCoroutine());
    }

    IEnumerator HackFadeOutSequenceCoroutine()
    {
        base.FadeOutCompleted(_nextScene);
        yield return null;
    }
}
