/*
 * A drawer of matches that toggles open and closed on each click, and ignores further clicks until
 * its animation ends. Its open flag is saved and reapplied after loading, and the beetle reads it
 * to decide whether waypoint 2 is passable.
 */
using UnityEngine;
using System.Collections;

public class item_1_01A_Matches : AItem, IClickable
{
	[SerializeThis]
	public bool open = false;
    /// <summary>
    /// Taken from the Collider child; SetState needs at least two BoxColliders there, since it uses
    /// index 1.
    /// </summary>
    BoxCollider[] colliders;


    public void OnClick()
	{
		StartCoroutine(TouchSequenceCoroutine());
	}
    /// <summary>
    /// Only the second collider changes: it is on while closed and off while open.
    /// </summary>
    void SetState(bool o)
    {
        open = o;
        if (open)
        {
            animations.StartAnimation("drawer_close", false);
            colliders[1].enabled = false;
        }
        else
        {
            animations.StartAnimation("drawer_open", false);
            colliders[1].enabled = true;
        }
    }

    IEnumerator TouchSequenceCoroutine()
    {
        Disable();

        SetState(!open);

        // Enable waits for the animation's remaining time, so a click mid-animation can't start a
        // second toggle.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        Enable();
        yield return null;
    }

    public override void AwakeItem()
    {
        colliders = transform.FindChild("Collider").GetComponents<BoxCollider>();
    }
	
	public override void RegisterItem()
	{
        // At registration and after loading, SetState runs between SpeedUpAnimation and
        // SlowDownAnimation.
        SpeedUpAnimation();
        SetState(false);
        SlowDownAnimation();
        onClick += OnClick;
	}
    void OnDeserialized()
    {
        SpeedUpAnimation();
        SetState(open);
        SlowDownAnimation();
    }
}
