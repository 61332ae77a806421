/*
 * Exits to level 4_00C_GlasshouseIntro by fading the bulb boy's light over 1 s and switching 0.4 s
 * later. The item starts disabled. Once enabled, hovering sends the bulb boy to the stand
 * position, and within 3 units on X and Y it starts the exit, just as targeting does.
 */
using System.Collections;
using UnityEngine;

public class item_3_04B_Exit : AItem
{
    GameObject eyeHoleHelper;
    float overTime = 0.0f;

    public override void AwakeItem()
    {
    }

    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, ExitSequenceCoroutine());
    }

    public void OnOver()
    {
        // overTime wraps to zero after passing 1 s, so the move order is reissued about once per
        // second of hovering.
        if (overTime == 0.0f)
        {
            Globals.bulbBoy.moveSystem.StartMove(GetStandPosition());
        }
        overTime += Time.deltaTime;
        if (overTime > 1.0f)
        {
            overTime = 0.0f;
        }
        if (Globals.Vector3DistanceXY(this.transform.position, Globals.bulbBoy.transform.position) < 3.0f)
        {
            Globals.StartCoroutineWithCursorManagement(this, ExitSequenceCoroutine());
        }
    }

    IEnumerator ExitSequenceCoroutine()
    {
        Globals.bulbBoy.lightManager.StartFadeOut(1.0f, iTween.EaseType.linear, 0.0f);
        yield return new WaitForSeconds(0.4f);
        GameSceneManager.StartExitToLevel("4_00C_GlasshouseIntro");
    }

    public override void RegisterItem()
    {
        Disable();
        this.onTarget += OnTarget;
        this.onOver += OnOver;
    }
}
