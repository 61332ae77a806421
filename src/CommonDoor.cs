/*
 * Door item that, once targeted, waits 0.1 seconds in a coroutine and then asks GameSceneManager
 * to exit to the scene named in exitToScene.
 */
using UnityEngine;
using System.Collections;

public class CommonDoor : AItem, IExitable
{
    public string exitToScene;

    public void OnExit() {
        Globals.StartCoroutineWithCursorManagement(this, ExitSequenceCoroutine());
    }

    private IEnumerator ExitSequenceCoroutine()
    {
        Debug.Log("start waiing");
        yield return new WaitForSeconds(0.1f);
        Debug.Log("end waiing");

        GameSceneManager.StartExitToLevel(exitToScene);

        yield return null;
    }

    public override void AwakeItem() {}
	
    public override void RegisterItem()
    {
        // OnExit runs each time the item is targeted.
        onTarget += new DelegateOnTarget(OnExit);
    }
}
