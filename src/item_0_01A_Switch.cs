/*
 * Models a switch that breaks the first time it is pushed with power. Clicks do nothing once it is
 * broken. With the plug out, a click plays only the powerless push. Otherwise it pushes, loops the
 * broken animation and marks itself broken.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_0_01A_Switch : AItem
{
    [SerializeThis]
    public bool isBroken = false;

	private void OnClick()
	{
        if(!isBroken)
        {
            item_0_01A_Plug plug = scene.items["Plug"].GetComponent<item_0_01A_Plug>();
            // The no-power push has no coroutine and changes no state, so the switch can be tried
            // again.
            if(!plug.isIn)
            {
                animations.SetStartPose();
                animations.StartAnimation("push_without_electricity", false, 0, true);
                return;
            }

            Globals.StartCoroutineWithCursorManagement(this, PushSwitchSequenceCoroutine());
        }
	}

	private void OnLogic()
	{
	}

	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		this.onClick += OnClick;
	}

	public IEnumerator PushSwitchSequenceCoroutine()
	{
        animations.SetStartPose();
        animations.StartAnimation("push", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.SetStartPose();
        animations.StartAnimation("broken_loop", true, 0, true);
        // Set only after the push finishes. A second click during the push would start another
        // sequence.
        isBroken = true;

		Transform collider = gameObject.transform.FindChild ("Collider");
		// Disabling the child collider stops further clicks from reaching this switch.
		collider.gameObject.GetComponent<BoxCollider> ().enabled = false;

        yield return null;
    }
}
