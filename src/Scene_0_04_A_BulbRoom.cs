/*
 * Pulses the bulb boy's light about once a second while the scene runs, alternating between two
 * fade targets. On the first fade-in it hides the cursor and, five seconds later, requests the
 * dayroom subroom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scene_0_04_A_BulbRoom : SubGameScene
{
    LightManager lightManager;

    float time = 0;
    bool once = false;
    /// <summary>
    /// inex starts at 1, so the first pulse uses the 0.9 target, and later pulses alternate 1.1,
    /// 0.9, 1.1 and so on.
    /// </summary>
    int inex = 1;

    public override void AwakeScene()
    {
        lightManager = GameObject.Find("BulbBoyLight").GetComponent<LightManager>();
    }

    private void Start()
    {
    }

    private IEnumerator PlayIntroSequenceCoroutine()
    {
        CursorManager.showCursor = false;

        yield return new WaitForSeconds(5.0f);
        if(!once)
            GameSceneManager.StartSceneWithName("Subroom_C_Dayroom", string.Empty);
    }

    public override void Logic()
    {
        time += Time.deltaTime;
        if(time > 1.0f && !once)
        {
            // Resetting time instead of subtracting one second means each pulse comes just over a
            // second after the previous one.
            time = 0;
            if(inex % 2 == 0)
            {
                lightManager.StartFade(1.1f, 1.0f, iTween.EaseType.easeInOutSine, 0.0f);
            }
            else
            {
                lightManager.StartFade(0.9f, 1.0f, iTween.EaseType.easeInOutSine, 0.0f);
            }

            inex += 1;
        }
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
        if(firstTime)
            StartCoroutine(PlayIntroSequenceCoroutine());
    }

}
