/*
 * Handles looking into the hollow and picks which carried item is pinned to it. OnTarget runs a
 * look coroutine on the boy that dims and restores his light. His start_upper_hollow_look
 * animation event reaches EventOnUpperHollow, which starts the head animation on the UpperHollow
 * object. That object is stored in a static field by AwakeItem, so AwakeItem has to run before the
 * event fires.
 */
using UnityEngine;
using System.Collections;

public class item_1_04F_Hollow : AItem
{
	public static GameObject upperHollow;

	[SerializeThis]
	private int lookCount;

	public void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, LookSequenceCoroutine());
	}
	private IEnumerator LookSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("look_hollow", false, 0, true);
		yield return new WaitForSeconds(1f);
		// The light shrinks to 0 over 0.5 s and starts growing back to 11 half a second before the
		// look animation ends.
		Globals.bulbBoy.lightManager.StartScale(0, 0.5f);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0) - 0.5f);
		Globals.bulbBoy.lightManager.StartScale(11, 0.5f);
		yield return new WaitForSeconds(1.2f);

		if(lookCount == 0)
		{
			Globals.bulbBoy.animations.StartAnimation("wow", false, 0, true);
			yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		}

		++lookCount;
	}

	private void EventOnUpperHollow()
	{
		upperHollow.GetComponent<item_1_04F_UpperHollow>().StartHeadAnimation();
	}

	public override InventoryItemData AutoPinningItem()
	{
		InventoryItemData result = null;
		InventoryItemData stickItemData = null;

		// Keeps the last egg and the last stick whose common target is this hollow. While Flappy
		// is being scared by bees the egg is returned, otherwise the stick, and either may be
		// null.
		foreach(InventoryItemData itemData in InventoryManager.inventoryItemsList)
		{
			if(itemData.item.commonTargetItem == this)
			{
				if(itemData.item is item_1_04F_Egg)
				{
					result = itemData;
				}

				if(itemData.item is item_1_04F_Stick)
				{
					stickItemData = itemData;
				}
			}
		}

		if(scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>().OnFearedByBeeInProgress)
		{
			return result;
		}

		return stickItemData;
	}

	public override GameObject GetStandHelper ()
	{
		// Prefers a stand helper named after the pinned item, such as StandHelper_Stick, and falls
		// back to the plain StandHelper.
		if ((CursorManager.pinnedItem != null) && helpers.ContainsKey("StandHelper_" + CursorManager.pinnedItem.name))
			return helpers["StandHelper_" + CursorManager.pinnedItem.name];
		else
			return helpers["StandHelper"];
	}

	public override void AwakeItem()
	{
		upperHollow = GameObject.Find("UpperHollow");
	}

	public override void RegisterItem ()
	{
		Globals.bulbBoy.animations.AddEventCallback("start_upper_hollow_look", new AnimationsFramework.DelegateOnEvent(EventOnUpperHollow));
		onTarget += OnTarget;
	}
}
