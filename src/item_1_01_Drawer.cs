/*
 * Targeting the drawer plays the reach animation and switches to the drawer subscene 0.3 seconds
 * before that animation ends, then forgets the drawer hint.
 */
using UnityEngine;
using System.Collections;

public class item_1_01_Drawer : AItem,
                                IExitable
{
    GameObject stickMesh;
    GameObject rollingTargetHelper;

    
    public item_1_01_Drawer()
    {

    }

    public void OnExit()
    {
        Globals.StartCoroutineWithCursorManagement(this, GoToDrawerSequenceCoroutine());
    }

    private IEnumerator GoToDrawerSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("drawer_reach");
        // Switching 0.3 s early lets the scene change overlap the animation's end. For example, a
        // 1.3 s animation switches at 1.0 s.
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() - 0.3f);
        GameSceneManager.StartSceneWithName("Subroom_Drawer");
        Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint06_look_drawer");
        yield return null;
    }


    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onTarget += new DelegateOnTarget(OnExit);
    }
}
