/*
 * Elbow pipe picked up in this room and placed in the mirror subroom. Targeting plays the hero's
 * elbow_pipe_take animation, whose events hide this pipe, add it to the inventory and save. Used
 * on the subroom pipe or on the mirror, it marks the subroom pipe as used, resets its pose and
 * leaves the inventory; on the mirror the exit to the subroom runs first. On the scene's first
 * start the pipe is hidden until the shelf's show_elbow_pipe event shows it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;





public class item_2_04_Pipe : AItem, ICollectable {

	public item_2_04_Pipe() {
	}


	void OnLogic()
	{
		
	}


	IEnumerator TargetCollectSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("elbow_pipe_take");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		// The hero's pose is reset after the take animation so the next animation starts clean.
		Globals.bulbBoy.animations.SetStartPose();
	}
		
	public void OnTargetCollect()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetCollectSequenceCoroutine());
	}



	public bool OnUse(AItem targetItem)
	{
		// Returning true tells the caller the use was handled; any other target is refused with
		// false.
		if (targetItem is item_2_04A_Pipe || targetItem is item_2_04_Mirror) {
			Globals.StartCoroutineWithCursorManagement(this, UsePipeSequenceCoroutine(targetItem));
			return true;
		}
		return false;
	}



	IEnumerator UsePipeSequenceCoroutine(AItem targetItem)
	{
		if (targetItem is item_2_04_Mirror) {
			StartCoroutine(GameSceneManager.mainScene.items["Mirror"].GetComponent<item_2_04_Mirror>().ExitSequenceCoroutine());
			// Waits 2.5 s, past the exit's 0.5 s delay before the subroom scene is started.
			yield return new WaitForSeconds(2.5f);
		}

		// The subroom pipe is reached through GameSceneManager rather than scene, since it belongs
		// to Subroom_Mirror.
		item_2_04A_Pipe pipe = GameSceneManager.GetSceneWithName("Subroom_Mirror").items["Pipe"].GetComponent<item_2_04A_Pipe>();
		Globals.soundSystem.PlayManual("Pipe_place", pipe.gameObject);
		pipe.pipeUsed = true;

		pipe.animations.SetStartPose();

		RemoveFromInventory();
	}


	public void OnSceneStart() 
	{
		if (scene.firstTime) {
			HideAndDisable();
		}
	}





	// LIFECYCLE ─────────────────────────────────────────────────────────────



	public override void AwakeItem()
	{	
		
	}



	void CollectPipe() 
	{		
		AddToInventory();
		bool visible = IsItemVisible();
		

		Globals.SaveGameWithBlocker(this, "CollectPipe");
	}


	public override void RegisterItem() 
	{
		// animations
		Globals.bulbBoy.animations.AddEventCallback("hide_elbow_pipe", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback("add_inventory_elbow_pipe", CollectPipe);

		onTarget += OnTargetCollect;

		onLogic += OnLogic;

		onSceneStart += OnSceneStart;

		inventoryItemData.onUse += OnUse; 
	}

}
