/*
 * A click switches to Subroom_Main, and the coroutine, started through the cursor-managed helper,
 * then waits one more second before it ends.
 */
using System.Collections;
using UnityEngine;

public class item_3_04B_A_ReturnFromPilot : AItem
{
    public override void AwakeItem()
    {

    }

    public void OnClick()
    {
        Globals.StartCoroutineWithCursorManagement(this, ReturnSequenceCoroutine());
    }

    IEnumerator ReturnSequenceCoroutine()
    {
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
        yield return new WaitForSeconds(1.0f);
    }

    public override void RegisterItem()
    {
        this.onClick += OnClick;
    }
}
