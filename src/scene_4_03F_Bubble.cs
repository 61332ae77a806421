/*
 * Plays the bubble sub-scene. As the fade-in begins, it stops the animations of the main scene's
 * BulbBoy npc and of Globals.bulbBoy. Ten seconds after the fade-in completes, it exits to level
 * 4_04B_Skullberry.
 */
using UnityEngine;
using System.Collections;

public class scene_4_03F_Bubble : SubGameScene {

    private SubGameScene _nextScene;

    void Start() {

    }

    public override void Logic() {

    }

    IEnumerator NextLevelCoroutine() {
        yield return new WaitForSeconds(10.0f);

        GameSceneManager.StartExitToLevel("4_04B_Skullberry");

        yield return null;
    }

    public override void BeginToFadeIn() {
        GameSceneManager.mainScene.npcs["BulbBoy"].GetComponent<npc_4_03F_BulbBoy>().animations.StopAnimations(-1);
        Globals.bulbBoy.animations.StopAnimations(-1);
        base.BeginToFadeIn();
    }

    protected override void FadeInCompleted() {
        base.FadeInCompleted();
        Globals.StartCoroutineWithCursorManagement(this, NextLevelCoroutine());
    }

    // HACK
    protected override void FadeOutCompleted(SubGameScene nextScene) {
        // The next scene is kept in a field because the coroutine takes no arguments.
        _nextScene = nextScene;
        // Unity runs a coroutine up to its first yield inside StartCoroutine, so
        // base.FadeOutCompleted runs during this call, hosted on this scene's coroutine.
        StartCoroutine(HackFadeOutSequenceCoroutine());
    }

    // HACK
    IEnumerator HackFadeOutSequenceCoroutine() {
        base.FadeOutCompleted(_nextScene);
        yield return null;
    }
}
