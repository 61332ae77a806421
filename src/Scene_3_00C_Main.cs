/*
 * Runs a short scripted scene. On Start it loads Subroom_Main, tints the camera red and moves the
 * camera up, then down. Logic counts elapsed time, and past 13.2 seconds it starts the exit to
 * 3_03F_Fishing once, together with a timed white sequence. FadeOutCompleted waits for that
 * sequence to finish before handing off to the base class.
 */
using UnityEngine;
using System.Collections;

public class scene_3_00C_Main : SubGameScene
{
	private bool toWhiteInProgress = false;
    /// <summary>
    /// Guards Logic so the exit starts only once.
    /// </summary>
    private bool exit = false;
    private float time = 0.0f;

    private IEnumerator StartSequenceCoroutine()
    {
        CameraMovement cameraMovement = GetComponent<CameraMovement>();

        Globals.StartCoroutineWithCursorManagement(this, cameraMovement.MoveToSequenceCoroutine(new Vector3(0, 3.8f, 0), iTween.EaseType.linear, 0));
        yield return new WaitForSeconds(1);
        // The second move starts one second after the first and targets y -7 with an ease-in-sine
        // curve.
        Globals.StartCoroutineWithCursorManagement(this, cameraMovement.MoveToSequenceCoroutine(new Vector3(0, -7, 0), iTween.EaseType.easeInSine, 16));
    }

    void Start()
	{
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
        Globals.SetCameraRed();

        StartCoroutine(StartSequenceCoroutine());
	}

	private IEnumerator ToWhiteSequenceCoroutine(float time)
	{
        toWhiteInProgress = true;
		
		yield return new WaitForSeconds(1);
		
        // The first second has already been spent waiting, so with 2.5 the loop runs for the
        // remaining 1.5 seconds.
        time -= 1;
        float sDelay = time / 1f;
		float t = 0;
		do
		{
			t += Time.deltaTime;
			sDelay -= Time.deltaTime;
            float p = t / time;
            yield return null;
        } while (t < time);

		toWhiteInProgress = false;
	}

    public override void Logic()
    {
        time += Time.deltaTime;
        if (time > 13.2f && !exit)
        {
            exit = true;
            StartCoroutine(ToWhiteSequenceCoroutine(2.5f));
            GameSceneManager.StartExitToLevel("3_03F_Fishing");
        }
    }

    private IEnumerator FadeOutCompletedSequenceCoroutine(SubGameScene nextScene)
	{
		// Polls each frame until toWhiteInProgress clears, so the scene change waits until the
		// white sequence has ended.
		do
		{
			yield return null;
        } while (toWhiteInProgress);

		base.FadeOutCompleted(nextScene);
    }

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		StartCoroutine(FadeOutCompletedSequenceCoroutine(nextScene));
    }
}
