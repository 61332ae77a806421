/*
 * Starts the credits item's page sequence when the scene begins to fade in. When it fades out, it
 * stops the credits, moves the camera away, fades to black over 2 s and only then hands over to
 * the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[SceneName("cut_credits_01", 6, SceneScope.SubRoom)]
public class scene_6_01_Credits : SubGameScene
{
    private void Start()
    {
        
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
        items["Credits"].GetComponent<item_6_01_A_Credits>().StartCredits();
    }

    protected override void FadeInCompleted()
    {
        base.FadeInCompleted();
    }

    protected override void FadeOutCompleted(SubGameScene nextScene)
    {
        items["Credits"].GetComponent<item_6_01_A_Credits>().StopCredits();
        // The base FadeOutCompleted is delayed until the coroutine's 2-second fade ends, so the
        // next scene starts only after the screen is black.
        StartCoroutine(ToWhiteSequenceCoroutine(nextScene));
    }

    private IEnumerator ToWhiteSequenceCoroutine(SubGameScene nextScene)
    {
        // The camera moves to y 1000 with a duration of 0, so it leaves the credits view at once.
        MoveCamera(new Vector3(0.0f, 1000.0f, -10.0f), 0.0f, iTween.EaseType.easeOutSine, false, true, false, false);
        FadeManager.fadeOutTime = 2.0f;
        FadeManager.SetFadeColor(Color.black);
        FadeManager.FadeOut();
        yield return new WaitForSeconds(2.0f);
        base.FadeOutCompleted(nextScene);
    }

    public override void OnRestarted()
    {
        
    }

	#region Standard methods

    public override void Logic()
    {
        
    }
	#endregion Standard methods
}
