/*
 * Lets the player take the teeth into the inventory and use them on the aquarium. Using them there
 * plays a throw-and-laugh animation on the player character. The teeth go into the aquarium only
 * when that character's "remove_dental" animation event fires. OnUse stores the aquarium, and
 * PutTeethInAquarium uses the stored aquarium and then clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_0_01_Teeth : AItem, ICollectable
{
	private item_0_01_Aquarium aquarium;

	public item_0_01_Teeth()
	{
	}

	private void OnLogic()
	{
	}

	public void OnTargetCollect()
	{
		InventoryManager.AddNewInventoryItem(this.inventoryItemData);
	}

	private void OnSceneStart()
	{
	}

	/// <summary>
	/// Returns false for any other target, so the use is rejected. The aquarium is kept only until
	/// the animation event hands the teeth over.
	/// </summary>
	public bool OnUse(AItem targetItem)
	{
		if (targetItem is item_0_01_Aquarium)
		{
			this.aquarium = (item_0_01_Aquarium)targetItem;
			Globals.StartCoroutineWithCursorManagement(this, this.ThrowTeethCoroutine());
			return true;
		}
		return false;
	}

	public override void AwakeItem()
	{
	}

	public override void RegisterItem()
	{
		this.onSceneStart += new AItem.DelegateOnSceneStart(this.OnSceneStart);
		this.inventoryItemData.onUse = new InventoryItemData.DelegateOnUse(this.OnUse);
		// Registered on the player character's animations rather than this item's, because the
		// event is raised by the throw animation.
		Globals.bulbBoy.animations.AddEventCallback("remove_dental", new AnimationsFramework.DelegateOnEvent(this.PutTeethInAquarium));
	}

	public void FinishTeethQuest()
	{
		scene_0_01_Main mainScene = (scene_0_01_Main)this.scene;
		// Marks the grandpa stage done, which feeds the main scene's isSceneFinished check.
		mainScene.grandpaStage.IsFinished = true;
		InventoryManager.RemoveInventoryItem(this.inventoryItemData, false);
		Globals.bulbBoy.dreamHints.ForgetDream("image_0_01_hint04_sink_dental");
		Globals.SaveGame("FinishedTeethQuest");
	}

	public void PutTeethInAquarium()
	{
		if (this.aquarium != null)
		{
			this.aquarium.PutTeethIn();
			// Clearing the reference makes later "remove_dental" events do nothing until the teeth
			// are used on an aquarium again.
			this.aquarium = null;
		}
	}

	private IEnumerator ThrowTeethCoroutine()
	{
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("dental_throw", false, 0, true);
		// The extra 0.1 s lets the throw reach its end before the pose is reset and the laugh
		// starts.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0) + 0.1f);
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("laugh", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.SetStartPose();
		yield break;
	}
}
