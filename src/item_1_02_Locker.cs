/*
 * Locker that the bulb-boy looks into: targeting plays "locker_look" and then opens the scene
 * "Subroom_B_Locker". OpenLocker swaps from the closed mesh to the open one. Registration hides
 * the open mesh, so the locker starts closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_Locker : AItem
{
    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, LookIntoSequenceCoroutine());
    }

    public IEnumerator LookIntoSequenceCoroutine()
    {
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("locker_look", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        GameSceneManager.StartSceneWithName("Subroom_B_Locker", string.Empty);
    }

    public override void AwakeItem()
    {
    }

    public void OpenLocker()
    {
        meshes["szafka na buty_otwarta"].SetActive(true);
        meshes["szafka na buty"].SetActive(false);
    }

    public override void RegisterItem()
    {
        meshes["szafka na buty_otwarta"].SetActive(false);
        onTarget += OnTarget;
    }
}
