using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class item_5_05B_A_IntestineSmall : AItem {
    public enum State
    {
        Disconnected,
        Connected,
        ConnectedRemoveMothsGas,
        ConnectedRemoveSmallGas
    };

    public mono_5_05B_A_GasParticlesManager gasManager;
    public mono_5_05B_A_GasParticlesManager gasSmallManager;

#if CASE_03_FIX
    [SerializeThis]
#endif
    private bool clicked = false;

    private GameObject killingAreaHelperLeft = null;
    private GameObject killingAreaHelperRight = null;
    private bool gasKillingInProgress = false;

	public item_5_05B_A_IntestineSmall() {}

    void OnTarget() 
    {
        clicked = true;
        ChangeState(State.Connected);
    }

    IEnumerator Connected_Enter()
    {
        Disable();
        CursorManager.showCursor = false;
        Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint04a_intestine");

        Globals.bulbBoy.animations.AddEventCallback("intestine_start", IntetineStartEvent);
        Globals.bulbBoy.transform.localRotation = Quaternion.identity;
        Globals.bulbBoy.animations.StartAnimation("intestine_use", false);

        mono_5_05B_A_Torch.PrepareToExitFromInside(2.4f);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() - 0.5f);

        scene.MoveCamera(scene.globalHelpers["CameraViewMothsHelper"].transform.position, 3.5f, iTween.EaseType.linear, false, true);

        yield return new WaitForSeconds(4.5f);
        gasManager.EndGasParticleManager();
        ChangeState(State.ConnectedRemoveMothsGas);

        yield return new WaitForSeconds(1f);
        scene.npcs["Moths"].GetComponent<npc_5_05B_A_Moths>().ChangeState(npc_5_05B_A_Moths.State.FallingDead);

        yield return new WaitForSeconds(3f);
        StartCoroutine(Globals.ChangeLocalPositionToZero(Globals.musicObject, 2f));
        scene.MoveCamera(scene.globalHelpers["CameraViewGasHelper"].transform.position, 2f, iTween.EaseType.easeInOutSine, true, true);

        yield return new WaitForSeconds(1f);
        ChangeState(State.ConnectedRemoveSmallGas);

        yield return new WaitForSeconds(1f);
        var farterAnimations = meshes["spine_5_05B_A_farter"].GetComponent<AnimationsFramework>();
        farterAnimations.StartAnimation("off");
        yield return new WaitForSeconds(farterAnimations.DurationToAnimationEnd());

        yield return new WaitForSeconds(2f);
        scene.GetComponent<scene_5_05B_A_Inside>().torches[1].StopTorch(0.6f);

        yield return new WaitForSeconds(2f);
        scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.1f, 5f);

        yield return new WaitForSeconds(4f);
        GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().ReturnFromInside();

        yield return new WaitForSeconds(2f);
        scene.items["Blocker3_Shit"].GetComponent<item_5_05B_A_Blocker3_Shit>().ChangeState(item_5_05B_A_Blocker3_Shit.State.Enabled);
    }

    void Disconnected_Enter()
    {
        StartCoroutine(GasSpawningSequenceCoroutine());
    }

    void IntetineStartEvent()
    {
        StartCoroutine(IntetineStartEventSequenceCoroutine());
    }

    IEnumerator IntetineStartEventSequenceCoroutine()
    {
        scene.cameraFollowingX.DisableFollowing();
        scene.cameraFollowingY.DisableFollowing();
        scene.npcs["Moths"].GetComponent<npc_5_05B_A_Moths>().ChangeState(npc_5_05B_A_Moths.State.WaitForDeath);
        animations.StartAnimation("connect_start", false, 1);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
        animations.StartAnimation("connect_loop", true, 1);
    }

    void SpawnCloudEvent()
    {
    }

    bool InKillingGasArea()
    {
        if(killingAreaHelperLeft==null)killingAreaHelperLeft = helpers["KillingAreaHelperLeft"];
        if(killingAreaHelperRight==null)killingAreaHelperRight = helpers["KillingAreaHelperRight"];

        var p = Globals.bulbBoy.transform.position;
        if(p.x > killingAreaHelperLeft.transform.position.x &&
           p.x < killingAreaHelperRight.transform.position.x &&
           Mathf.Abs(p.y - killingAreaHelperLeft.transform.position.y) < 2.0f)
        {
            return true;
        }
        return false;
    }

    void OnLogic()
    {
        if(!gasKillingInProgress && (State)GetState() == State.Disconnected && InKillingGasArea())
        {
            StartCoroutine(GasKillingSequenceCoroutine());
        }
    }

    IEnumerator GasKillingSequenceCoroutine()
    {
        gasKillingInProgress = true;
        Globals.bulbBoy.animations.StartAnimation("hold_breath", true);

        float time = 2.0f;
        do
        {
            time -= Time.deltaTime;
            if(!InKillingGasArea())
            {
                gasKillingInProgress = false;
                Globals.bulbBoy.animations.SetStartPose();
                yield break;
            }
            yield return null;
        }while(time>0f);

        Globals.bulbBoy.StopMove(true);
        CursorManager.showCursor = false;
        Globals.bulbBoy.animations.StartAnimation("death_choke");
        Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
        yield return null;
    }

    IEnumerator GasSpawningSequenceCoroutine()
    {
        while(true)
        {
            if((State)GetState() == State.Disconnected)
            {
                gasManager.StartGasParticle();
            }
            if((State)GetState() != State.ConnectedRemoveSmallGas)
            {
                gasSmallManager.StartGasParticle();
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
    }

    public override void AwakeItem()
    {
        Initialize<State>();
        gasManager = transform.FindChild("GasParticlesManager").GetComponent<mono_5_05B_A_GasParticlesManager>();
        gasSmallManager = transform.FindChild("GasSmallParticlesManager").GetComponent<mono_5_05B_A_GasParticlesManager>();
    }



    public override void RegisterItem()
    {
        animations.AddEventCallback("spawn_cloud", SpawnCloudEvent);

        gasManager.EndGasParticleManager();
        gasSmallManager.EndGasParticleManager();

        animations.StartAnimation("idle_mix", true, 2);
        animations.StartAnimation("top_idle", true, 1);

        ChangeState(State.Disconnected);

        onTarget += OnTarget;
        onLogic += OnLogic;
    }

    IEnumerator RestoreSequenceCoroutine()
    {
        SpeedUpAnimation();
        Disable();
        animations.StartAnimation("connect_start", false, 1);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
        animations.StartAnimation("connect_loop", true, 1);

        var farterAnimations = meshes["spine_5_05B_A_farter"].GetComponent<AnimationsFramework>();
        farterAnimations.StartAnimation("off");

        gasManager.EndGasParticleManager();

        scene.npcs["Moths"].GetComponent<npc_5_05B_A_Moths>().ChangeState(npc_5_05B_A_Moths.State.FallingDead);
        scene.npcs["Moths"].GetComponent<npc_5_05B_A_Moths>().RestoreDeadMoths();

        ChangeState(State.ConnectedRemoveSmallGas);
        gasSmallManager.EndGasParticleManager();

        scene.items["Blocker3_Shit"].GetComponent<item_5_05B_A_Blocker3_Shit>().ChangeState(item_5_05B_A_Blocker3_Shit.State.Enabled);

        SlowDownAnimation();
    }

    void OnDeserialized()
    {
        if(clicked)
        {
            StartCoroutine(RestoreSequenceCoroutine());
        }
    }
}
