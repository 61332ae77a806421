using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class item_5_05B_A_Pill : AItem {
#if CASE_03_FIX
    [SerializeThis]
#endif
    public bool vomitted = false;

    item_5_05B_E_Sausage sausage;
    float vomitsTimer = 0f;

    bool blow = false;

	public item_5_05B_A_Pill() {}

    void OnLogic()
    {
        if(Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Vomit)
        {
            var v = helpers["VomitHelper"].transform.position;
            var p = Globals.bulbBoy.transform.position;
            if(!vomitted && p.y > v.y && Mathf.Abs(p.x - v.x) < 1.5f)
            {                
                vomitsTimer += Time.deltaTime;
                if(vomitsTimer>1.0f)
                {
                    vomitted = true; 
                    Globals.StartCoroutineWithCursorManagement(this, VomitMeSequenceCoroutine());
                }
            }            
        }
    }

    IEnumerator VomitMeSequenceCoroutine()
    {
        Disable();
        blow = true;
        animations.StartAnimation("break");        
        scene.items["AcidLake"].GetComponent<item_5_05B_A_AcidLake>().ChangeState(item_5_05B_A_AcidLake.State.Empty);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        animations.StopAnimations();
        Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint07_pill");
    }

    void FixedUpdate()
    {
        if(blow && !sausage.sausageVommitingInProgress)
        {            
            Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = false;        
            Globals.bulbBoy.GetComponent<Rigidbody2D>().AddTorque(-10000f*Time.deltaTime);
            Globals.bulbBoy.GetComponent<Rigidbody2D>().AddForce(new Vector2(10000f*Time.deltaTime,0f));
            blow = false;
        }
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        sausage = GameSceneManager.GetSceneWithName("Subroom_E_Ear").GetComponent<scene_5_05B_E_Ear>().items["Sausage"].GetComponent<item_5_05B_E_Sausage>();
        animations.StartAnimation("idle", true);
        onLogic += OnLogic;
    }

    IEnumerator RestoreSequenceCoroutine()
    {
        SpeedUpAnimation();
        animations.StartAnimation("break");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        SlowDownAnimation();
        scene.items["AcidLake"].GetComponent<item_5_05B_A_AcidLake>().RestoryEmptyState();
    }

    void OnDeserialized()
    {
        if(vomitted)
        {
            StartCoroutine(RestoreSequenceCoroutine());
        }
    }
}
