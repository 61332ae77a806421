/*
 * Starts Subroom_Main. On the first fade-in it tries to load a save. Each fade-in then saves under
 * StartScene, and movement switches to walk once the fade-in is done.
 */
using UnityEngine;

public class scene_4_03F_Main : SubGameScene {

    void Start() {
        GameSceneManager.StartSceneWithName("Subroom_Main");
    }

    public override void Logic() {

    }

    public override void BeginToFadeIn() {
        if (firstTime) {
            if (Globals.LoadGame()) {
                isLoadingGame = true;
            }
        }

        Globals.SaveGame("StartScene");
        base.BeginToFadeIn();
    }

    protected override void FadeInCompleted() {
        base.FadeInCompleted();
        Globals.bulbBoy.moveSystem.ChangeMovingMode("walk", "idle", 0.5f);
    }
}
