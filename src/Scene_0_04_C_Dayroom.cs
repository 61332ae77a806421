/*
 * Runs the dayroom. The grandpa's inhale and exhale animation events grow and shrink his light.
 * After a one-second delay, the evil figure is moved each frame forward along DayroomPath. At
 * fade-in, one of two intros runs. One waits 2.5 s and requests the house subroom. The other shows
 * the evil figure, plays its idle and approach animations, shakes the camera and moves on to the
 * nightmares.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scene_0_04_C_Dayroom : SubGameScene {
    GameObject evil;
    public GameObject light2DVLS;
    LightManager lightManager;
    AnimationsFramework grandpa;

    float progress = 0, time = 0;
    bool once = false;
    float delay = 1.0f;

    /// <summary>
    /// GameObject.Find returns only active objects, so evil has to be found before Start
    /// deactivates it.
    /// </summary>
    public override void AwakeScene()
    {
        evil = GameObject.Find("spine_0_04_c_evil");
        lightManager = GameObject.Find("GrandpaLight").GetComponent<LightManager>();
        grandpa = GameObject.Find("spine_0_04F_grandpa").GetComponent<AnimationsFramework>();
    }

    private void Start()
    {
        evil.SetActive(false);

        // The animation events drive the light: inhale calls StartScale(16, 2.4) and exhale calls
        // StartScale(10, 1.2).
        grandpa.AddEventCallback("inhale", InhaleEvent);
        grandpa.AddEventCallback("exhale", ExhaleEvent);
    }

    private void InhaleEvent()
    {
        lightManager.StartScale(16.0f, 2.4f);
    }

    private void ExhaleEvent()
    {
        lightManager.StartScale(10.0f, 1.2f);
    }

    private IEnumerator Play1IntroSequenceCoroutine()
    {
        yield return new WaitForSeconds(2.5f);
        GameSceneManager.StartSceneWithName("Subroom_B_House", string.Empty);
    }

    private IEnumerator Play2IntroSequenceCoroutine()
    {
        evil.SetActive(true);

        evil.GetComponent<AnimationsFramework>().StartAnimation("simple_mix", true, 2);
        evil.GetComponent<AnimationsFramework>().StartAnimation("idle", true);

        // Timeline from the start of this coroutine: 6.5 s of idle, then the approach animation,
        // then 1 s later a camera thrill, and 5.5 s after that, 13 s in all, the nightmares
        // request.
        yield return new WaitForSeconds(6.5f);

        evil.GetComponent<AnimationsFramework>().StopAnimations(0);
        evil.GetComponent<AnimationsFramework>().StartAnimation("comes", false, 1);

        yield return new WaitForSeconds(1.0f);

        cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.08f, 10.0f);

        yield return new WaitForSeconds(5.5f);

        if(!once)
            GameSceneManager.StartSceneWithName("Subroom_D_Nightmares", string.Empty);
    }

    public override void Logic()
    {
        delay -= Time.deltaTime;
        // The figure stays still for the first second. After that, progress advances and the ease
        // runs from the path's start toward its end.
        if(delay < 0.0f)
        {
            Globals.IncrementProgress(ref progress, 6.0f);
            iTween.PutOnPath(evil, iTweenPath.GetPath("DayroomPath"), iTween.easeOutSine(0.0f, 1.0f, progress));
        }
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
        // firstTime holds until the first fade-in completes, so the first visit, coming from the
        // house, plays the approach that leads to the nightmares; the first intro only on a later one.
        if(!firstTime)
        {
            StartCoroutine(Play1IntroSequenceCoroutine());
        }
        else
        {
            StartCoroutine(Play2IntroSequenceCoroutine());
        }
    }

    protected override void FadeInCompleted()
    {
        base.FadeInCompleted();
    }
}
