/*
 * Scissors that open or close on each click, switching which pair of four child colliders is
 * active. The open flag is saved and reapplied after loading, and the beetle reads it to decide
 * whether waypoint 4 is passable.
 */
using UnityEngine;
using System.Collections;

public class item_1_01A_Scissors : AItem, IClickable
{
	[SerializeThis]
	public bool open = false;
	/// <summary>
	/// Slots 0 and 1 hold C1 and C2, which are active while closed; slots 2 and 3 hold C3 and C4,
	/// which are active while open. They are filled in AwakeItem, so SetState must not run before
	/// it.
	/// </summary>
	BoxCollider[] boxColliders = new BoxCollider[4];


	public void OnClick()
	{
		StartCoroutine(TouchSequenceCoroutine());
	}

    void SetState(bool o)
    {
        open = o;
        if (open)
        {
            animations.StartAnimation("scissors_open", false);
            boxColliders[0].enabled = false;
            boxColliders[1].enabled = false;
            boxColliders[2].enabled = true;
            boxColliders[3].enabled = true;
        }
        else
        {
            animations.StartAnimation("scissors_close", false);
            boxColliders[0].enabled = true;
            boxColliders[1].enabled = true;
            boxColliders[2].enabled = false;
            boxColliders[3].enabled = false;
        }
    }

    IEnumerator TouchSequenceCoroutine()
    {
        Disable();
        SetState(!open);
        // The item stays disabled for the animation's remaining time plus one frame, so a click
        // mid-toggle is ignored.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        yield return null;
        Enable();
    }

    public override void AwakeItem()
    {
		boxColliders[0] = transform.FindChild("Collider").FindChild("C1").GetComponent<BoxCollider>();
		boxColliders[1] = transform.FindChild("Collider").FindChild("C2").GetComponent<BoxCollider>();
		boxColliders[2] = transform.FindChild("Collider").FindChild("C3").GetComponent<BoxCollider>();
		boxColliders[3] = transform.FindChild("Collider").FindChild("C4").GetComponent<BoxCollider>();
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
