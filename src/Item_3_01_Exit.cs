/*
 * Ends the level by fading out the character's light and starting the exit to 3_04B_Earthworm.
 * Targeting starts this at once. Clicks and hover start it only while the character is swimming
 * within 9 units vertically, and within 4 units in XY for a click or 3 for hover. Hover also sends
 * a move to the stand position about once per second.
 */
using System.Collections;
using UnityEngine;

public class item_3_01_Exit : AItem
{
    /// <summary>
    /// Accumulated hover time; a move is sent whenever it is 0, and it wraps back to 0 after
    /// passing 1 second.
    /// </summary>
    private float overTime;

    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, StartTargetSequenceCoroutine());
    }

    public void OnClick()
    {
        if (Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Swim)
        {
            if (Mathf.Abs(Globals.bulbBoy.transform.position.y - transform.position.y) < 9
                && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < 4)
            {
                Globals.StartCoroutineWithCursorManagement(this, StartTargetSequenceCoroutine());
            }
        }
    }

    public void OnOver()
    {
        if (overTime == 0)
        {
            Globals.bulbBoy.moveSystem.StartMove(GetStandPosition());
        }
        overTime += Time.deltaTime;
        if (overTime > 1)
            overTime = 0;

        if (Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Swim)
        {
            if (Mathf.Abs(Globals.bulbBoy.transform.position.y - transform.position.y) < 9
               && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < 3) 
               {
                Globals.StartCoroutineWithCursorManagement(this, StartTargetSequenceCoroutine());
            }
        }
    }

    private IEnumerator StartClickSequenceCoroutine()
    {
        Globals.bulbBoy.StartMoveSystem(this);
        yield return null;

        do
        {
            yield return null;
        } while (Globals.bulbBoy.moveSystem.moving);
        yield return StartTargetSequenceCoroutine();
    }

    private IEnumerator StartTargetSequenceCoroutine()
    {
        // Larvae stop tracking the character and cannot kill during the exit. Both camera axes
        // stop following, so the view holds still while the light fades over 0.8 seconds.
        item_3_01_Larva.chaseRefreshBulbBoyPosition = false;
        item_3_01_Larva.canKill = false;
        scene.cameraFollowingX.DisableFollowing();
        scene.cameraFollowingY.DisableFollowing();
        
        Globals.bulbBoy.lightManager.StartFadeOut(0.8f, iTween.EaseType.linear, 0);
        // The 3 second wait outlasts the fade before the level switch.
        yield return new WaitForSeconds(3);

        GameSceneManager.StartExitToLevel("3_04B_Earthworm");
    }

    public override void AwakeItem()
    {
        
    }

    public override void RegisterItem()
    {
        onTarget += OnTarget;
        onClick += OnClick;
        onOver += OnOver;
    }
}
