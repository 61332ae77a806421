/*
 * A measuring tape that shortens or stretches on each click, with its single collider on only
 * while stretched. Its open flag is saved and reapplied after loading, and the beetle reads it to
 * decide whether waypoint 6 is passable.
 */
using UnityEngine;
using System.Collections;

public class item_1_01A_MeasureTape : AItem, IClickable
{
	[SerializeThis]
	public bool open = false;
    BoxCollider boxCollider;

    public void OnClick()
	{
		StartCoroutine(TouchSequenceCoroutine());
	}
    void SetState(bool o)
    {
        open = o;
        if (open)
        {
            animations.StartAnimation("shorten", false);
            boxCollider.enabled = false;
        }
        else
        {
            animations.StartAnimation("stretch", false);
            boxCollider.enabled = true;
        }
    }

    IEnumerator TouchSequenceCoroutine()
    {
        Disable();
        SetState(!open);
        // The item stays disabled for the animation's remaining time plus one more frame, so
        // clicks during a toggle are ignored.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        yield return null;
        Enable();
    }

    public override void AwakeItem()
    {
        boxCollider = transform.FindChild("Collider").GetComponent<BoxCollider>();
    }
	
	public override void RegisterItem()
	{
        SetState(false);
        onClick += OnClick;
	}

    void OnDeserialized()
    {
        SetState(open);
    }
}
