using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class item_5_05B_A_LungHole : AItem {
	public enum State
    {
        Sucking,
        Stucked
    };



    item_5_05B_A_LungLarge lungLarge;
    mono_5_05B_A_Torch torch;

#if CASE_03_FIX
    [SerializeThis]
#endif
    private bool stucked = false;
    private bool isDeserializing = false;

	public item_5_05B_A_LungHole() {}

    void OnTarget() 
    {
        ChangeState(State.Stucked);
    }

    void Sucking_Enter()
    {
        animations.StartAnimation("on", true);
        lungLarge.animations.StartAnimation("flame_big0", true, 5);
    }

    IEnumerator LungBurnedSequenceCoroutine()
    {
        scene.cameraFollowingX.DisableFollowing();
        scene.cameraFollowingY.DisableFollowing();
        Globals.bulbBoy.StopMove(true);

        Globals.bulbBoy.animations.StartAnimation("smoke");
        Globals.bulbBoy.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 60f));        

        yield return new WaitForSeconds(1f);
        var lung = scene.items["LungLarge"].GetComponent<item_5_05B_A_LungLarge>();
        lung.ChangeState(item_5_05B_A_LungLarge.State.Disabled);
        yield return new WaitForSeconds(lung.animations.DurationToAnimationEnd());

        yield return new WaitForSeconds(1f);
        var lungSmall = transform.parent.parent.FindChild("Mono").FindChild("LungSmall").GetComponent<mono_5_05_A_LungSmall>();
        StartCoroutine(Globals.ChangeLocalPositionToZero(Globals.musicObject, 2f));
        scene.MoveCamera(scene.globalHelpers["CameraViewLungSmallHelper"].transform.position, 2f, iTween.EaseType.easeInOutSine, false, true);

        yield return new WaitForSeconds(3f);
        lungSmall.ChangeState(mono_5_05_A_LungSmall.State.Disabled);

        yield return new WaitForSeconds(2.5f);
        scene.GetComponent<scene_5_05B_A_Inside>().torches[2].StopTorch(0.6f);

        yield return new WaitForSeconds(2f);
        scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.1f, 5f);

        yield return new WaitForSeconds(4f);
        GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().ReturnFromInside();

        yield return null;
    }

    IEnumerator Stucked_Enter()
    {
        CursorManager.showCursor = false;
        Disable();

        float angle = 0f;
        Globals.bulbBoy.StopMove(true);
        Globals.bulbBoy.moveSystem.direction = -1;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;
        Globals.bulbBoy.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

        mono_5_05B_TongueBoneRegistration.StartOverride();
        Globals.bulbBoy.animations.StartAnimation("lung_clog_start");


        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("lung_clog_loop", true);

        animations.SetStartPose();        
        animations.StartAnimation("off", true);
        Globals.bulbBoy.moveSystem.enabled = false;

        bool success = false;
        float time = 1.5f;
        int c = 1;
        while(true)
		{
			time += Time.deltaTime;
			if(time>1.5f)
			{
                time = 0f;                
				torch.lightManager.StartScale(1f+c*0.1f,0.2f);
				c++;
                if(c<=4)
                {
                    lungLarge.animations.StartAnimation("flame_big"+c, true, 5);
                }
                else
                {                
                    Globals.StartCoroutineWithCursorManagement(this, LungBurnedSequenceCoroutine());
                    mono_5_05B_A_Torch.PrepareToExitFromInside(1.5f);
                    torch.lightManager.StartFadeOut(0.5f, iTween.EaseType.linear, 1.4f);
                    torch.enabled = false;
                    success = true;
                    break;
                }                    
			}
			yield return null;
		}

        mono_5_05B_TongueBoneRegistration.StopOverride();
        Globals.bulbBoy.moveSystem.enabled = true;
        Globals.bulbBoy.animations.StartAnimation("lung_clog_reverse");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.moveSystem.direction = 1;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = false;

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;

        if(!success)
        {
            Enable();
            ChangeState(State.Sucking);
        }

        stucked = true;
    }    

    public override void AwakeItem()
    {
        Initialize<State>();
    }

    IEnumerator RestoreCoroutine()
    {
        SpeedUpAnimation();
        var lung = scene.items["LungLarge"].GetComponent<item_5_05B_A_LungLarge>();
        lung.animations.SetStartPose();
        lung.ChangeState(item_5_05B_A_LungLarge.State.Disabled);

        var lungSmall = transform.parent.parent.FindChild("Mono").FindChild("LungSmall").GetComponent<mono_5_05_A_LungSmall>();
        lungSmall.ChangeState(mono_5_05_A_LungSmall.State.Disabled);

        animations.SetStartPose();
        animations.StartAnimation("on", true);
        animations.SetStartPose();
        animations.StartAnimation("off", true);

        SlowDownAnimation();
        isDeserializing = false; 
        yield return null;
    }

    public override void RegisterItem()
    {
        mono_5_05B_A_Torch.ResetPrepareToExitFromInside();

        lungLarge = scene.items["LungLarge"].GetComponent<item_5_05B_A_LungLarge>();
        torch = GetComponent<mono_5_05B_A_Torch>();

        ChangeState(State.Sucking);

        onTarget += OnTarget;
        onLogic += OnLogic;
    }

    void OnLogic()
    {
        animations.meshRenderer.enabled = true;
    }

    void OnDeserialized()
    {
        isDeserializing = true;
        if(stucked)
        {
            StartCoroutine(RestoreCoroutine());
        }
    }
}
