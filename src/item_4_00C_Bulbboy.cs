/*
 * The Bulbboy actor for the intro: its intro coroutine starts a looping swim animation and ends on
 * the next frame, which leaves the loop playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class item_4_00C_Bulbboy : AItem {

    void OnLogic()
    {
        
    }

    public override void AwakeItem()
    {
        
    }
    
    public override void RegisterItem()
    {
        
    }

    public IEnumerator StartIntroCoroutine()
    {
        animations.StartAnimation("swim", true);
        
        yield return null;
    }
}
