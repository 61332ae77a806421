/*
 * Right door that closes itself on the first visit to the scene. It starts the first clammy hand
 * shadow, waits one second, and plays the door's "close" together with the bulb-boy's
 * "door_close". Then comes "shout_grandpa", followed by a save named "AfterStart". The saved
 * closed flag lets OnDeserialized put the door back in its closed pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_RightDoor_A : AItem
{
    [SerializeThis]
    bool closed;

    void OnLogic() { }

    void OnTarget() { }

    /// <summary>
    /// Runs only when scene.firstTime is true; later visits rely on the saved flag.
    /// </summary>
    void OnSceneStart()
    {
        if(scene.firstTime)
        {
            Globals.StartCoroutineWithCursorManagement(this, CloseCoroutine());
        }
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onTarget += OnTarget;
        onSceneStart += OnSceneStart;
    }

    public IEnumerator CloseCoroutine()
    {
        GameSceneManager.mainScene.transform.FindChild("Background").FindChild("ClammyHandShadow").GetComponent<mono_1_02_ClammyHandShadow>().StartFirstClammyHand();
        yield return new WaitForSeconds(1.0f);
        animations.StartAnimation("close", false, 0, true);
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("door_close", false, 0, true);
        // Set before the save at the end, so the saved data records the door as closed.
        closed = true;
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.StartAnimation("shout_grandpa", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
        Globals.SaveGame("AfterStart");
    }

    /// <summary>
    /// Replays "close" sped up to restore the closed pose.
    /// </summary>
    void OnDeserialized()
    {
        if(closed)
        {
            SpeedUpAnimation();
            animations.StartAnimation("close", false, 0, true);
            SlowDownAnimation();
        }
    }
}
