/*
 * Scene step that, when its fade-in begins, loads the level named in the shared static nextScene.
 */
using UnityEngine;

public class CommonNextScene : SubGameScene
{
    public static string nextScene;

    public override void Logic()
    {
    }

    public override void BeginToFadeIn()
    {
        Application.LoadLevel(nextScene);
    }
}
