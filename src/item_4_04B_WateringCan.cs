/*
 * Runs a cocoon that becomes a watering can the player can take and use. A vomit hit moves it to
 * CocoonVomited, which plays the change and settles in WateringCan. Clicking in Cocoon only plays
 * touch animations; clicking in WateringCan starts the pickup, whose player animation events hide
 * the can, add it to the inventory and lead to a save. canBeTaken and isTaken are serialized, and
 * OnDeserialized uses them to restore the can's look after loading.
 */
using UnityEngine;

public class item_4_04B_WateringCan : AItem, ICollectable
{
	public enum State
	{
		Cocoon,
		CocoonVomited,
		WateringCan,
		WateringCanFull
	}

	[SerializeThis]
	private bool canBeTaken;

	[SerializeThis]
	private bool isTaken;

	private bool inInventory;

	public void OnTargetCollect()
	{
		switch (GetState())
		{
			case State.Cocoon:
				Globals.StartCoroutineWithCursorManagement(this, HitSequenceCoroutine());
				break;
			case State.WateringCan:
				Globals.StartCoroutineWithCursorManagement(this, TargetCollectSequenceCoroutine());
				break;
		}
	}

	private System.Collections.IEnumerator HitSequenceCoroutine()
	{
		// The cocoon's reaction is driven by the player's cocoon_touch animation event.
		Globals.bulbBoy.animations.AddEventCallback("cocoon_touch", CocoonTouchEvent);
		Globals.bulbBoy.animations.StartAnimation("cocoon_touch");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		yield break;
	}

	private void CocoonTouchEvent()
	{
		StartCoroutine(CocoonTouchSequenceCoroutine());
	}

	private System.Collections.IEnumerator CocoonTouchSequenceCoroutine()
	{
		animations.SetStartPose();
		animations.StartAnimation("cocoon_hit");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("cocoon_idle", true);
		yield break;
	}

	private void HideWateringCan()
	{
		animations.StopAnimations(0);
		animations.StartAnimation("empty");
		Disable();
		isTaken = true;
		canBeTaken = false;
		// Saving waits, checking each frame, until AddCanToInventory has run, so it follows both
		// pickup events whichever fires first.
		StartCoroutine(SaveCanCoroutine());
	}

	private System.Collections.IEnumerator SaveCanCoroutine()
	{
		do
		{
			yield return null;
		}
		while (!inInventory);
		Globals.SaveGame("WateringCanTaken");
		yield break;
	}

	private void AddCanToInventory()
	{
		AddToInventory();
		// Turns off the PolyNav obstacle found by name, so paths may cross the can's former spot.
		GameObject.Find("WateringCanObstacle").GetComponent<PolyNavObstacle>().enabled = false;
		inInventory = true;
	}

	private System.Collections.IEnumerator TargetCollectSequenceCoroutine()
	{
		Globals.bulbBoy.animations.AddEventCallback("watering_can_add", HideWateringCan);
		Globals.bulbBoy.animations.AddEventCallback("watering_can_add_inventory", AddCanToInventory);
		Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint05_watering_can");
		Globals.bulbBoy.animations.StartAnimation("watering_can_take");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		yield break;
	}

	private System.Collections.IEnumerator CocoonVomited_Enter()
	{
		if (canBeTaken)
		{
			yield break;
		}
		// The cursor stays hidden through the change and returns one end-of-frame after the 0.5 s
		// pause.
		CursorManager.showCursor = false;
		Disable();
		Transform collider = gameObject.transform.FindChild("ColliderCocoon");
		if (collider != null)
		{
			collider.gameObject.SetActive(false);
		}
		animations.StartAnimation("cocoon_vomit");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("idle", true);
		Enable();
		// Set before the pause, so a load from here on replays the change through
		// RestoreCanBeTakenCoroutine.
		canBeTaken = true;
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		ChangeState(State.WateringCan);
		yield break;
	}

	public bool OnUse(AItem targetItem)
	{
		// Use on the main-room barrel is refused unless that barrel is on the ground; either
		// barrel then hands the can to the sub-room barrel.
		if (targetItem is item_4_04B_Barrel && (item_4_04B_Barrel.State)targetItem.GetComponent<item_4_04B_Barrel>().GetState() != item_4_04B_Barrel.State.BarrelOnTheGround)
		{
			return false;
		}
		item_4_04B_A_Barrel barrel = GameSceneManager.GetSceneWithName("Subroom_A_Barrel").items["Barrel"].GetComponent<item_4_04B_A_Barrel>();
		if (targetItem is item_4_04B_A_Barrel || targetItem is item_4_04B_Barrel)
		{
			barrel.WateringCanUse(this);
			return true;
		}
		if (targetItem is npc_4_04B_Skullberry)
		{
			// The final sequence starts if this can is full or the sub-room barrel reports a
			// filled can.
			if ((State)GetState() == State.WateringCanFull || barrel.filledCan)
			{
				Globals.StartCoroutineWithCursorManagement(this, scene.GetComponent<scene_4_04B_Skullberry>().FinalSequenceCoroutine());
				return true;
			}
		}
		return false;
	}

	private void Cocoon_Enter()
	{
		animations.StartAnimation("cocoon_idle", true);
	}

	public override void AwakeItem()
	{
		Initialize<State>();
	}

	private void OnLogic()
	{
	}

	public override void RegisterItem()
	{
		ChangeState(State.Cocoon);
		onLogic = (DelegateOnLogic)System.Delegate.Combine(onLogic, new DelegateOnLogic(OnLogic));
		onTarget = (DelegateOnTarget)System.Delegate.Combine(onTarget, new DelegateOnTarget(OnTargetCollect));
		inventoryItemData.onUse = new InventoryItemData.DelegateOnUse(OnUse);
	}

	private System.Collections.IEnumerator RestoreCanBeTakenCoroutine()
	{
		// Replays the change sped up and goes straight to WateringCan, without
		// CocoonVomited_Enter.
		SpeedUpAnimation();
		animations.StartAnimation("cocoon_vomit");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("idle", true);
		SlowDownAnimation();
		ChangeState(State.WateringCan);
		yield break;
	}

	private void OnDeserialized()
	{
		// isTaken takes precedence; with neither flag set nothing is restored.
		if (isTaken)
		{
			animations.StopAnimations(0);
			animations.StartAnimation("empty");
			Disable();
		}
		else if (canBeTaken)
		{
			StartCoroutine(RestoreCanBeTakenCoroutine());
		}
	}
}
