/*
 * A crank handle. Clicking it hides the cursor, turns off its collider and plays the rotate
 * animation. The rope starts rolling 1.7 s before that animation ends. The collider comes back
 * after the remaining wait, and the cursor returns after the end of the following frame. The reach
 * sequence disables the item while the reach animation plays and enables it again 1.7 s before the
 * animation ends. The static handle field holds the object named "Handle", found at awake.
 */
using System.Collections;

using UnityEngine;

public class item_1_04FA_Handle : AItem, IClickable, ILogic
{
    private int lookCount = 0;
    public static GameObject handle;

    public void OnClick()
    {
        Globals.StartCoroutineWithCursorManagement(this, StartRotationCoroutine());
    }

    public void OnLogic()
    {
    }

    public override void AwakeItem()
    {
        handle = GameObject.Find("Handle");
    }

    public override void RegisterItem()
    {
        onClick += OnClick;
    }

    public IEnumerator StartRotationCoroutine()
    {
        float waitOffset = 1.7f;

        CursorManager.showCursor = false;
        transform.FindChild("Collider").gameObject.SetActive(false);

        GetComponent<AnimationsFramework>().StopAnimations();
        GetComponent<AnimationsFramework>().StartAnimation("rotate_handle");
        // For example, with a 3.0 s animation the rope starts at 1.3 s and the collider returns at
        // 3.0 s.
        yield return new WaitForSeconds(GetComponent<AnimationsFramework>().DurationToAnimationEnd() - waitOffset);
        // StartRolling either sends the ball into the basket or advances the rope state.
        scene.items["Rope"].GetComponent<item_1_04FA_Rope>().StartRolling();
        yield return new WaitForSeconds(waitOffset);
        transform.FindChild("Collider").gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
        yield return null;
    }

    private IEnumerator StartReachCoroutine()
    {
        float waitOffset = 1.7f;

        Disable();

        GetComponent<AnimationsFramework>().StopAnimations();
        GetComponent<AnimationsFramework>().StartAnimation("reach");
        yield return new WaitForSeconds(GetComponent<AnimationsFramework>().DurationToAnimationEnd() - waitOffset);

        Enable();

        yield return null;
    }

    public void StartReachAnimation()
    {
        Globals.StartCoroutineWithCursorManagement(this, StartReachCoroutine());
    }
}
