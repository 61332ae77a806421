/*
 * An oven sub-scene. Logic starts cooking once the flame is at level 2 and the cake form has all
 * three ingredients. Cooking waits 1 s and, if the player is not in the main scene, switches to
 * it, marks the oven Cooked and removes flour, matches, eggs and the bag from the inventory.
 * Entering and leaving play the door sound. Entering rebuilds the cake form's layers, and leaving
 * stops them, resets the gas switch and stops the pipe sounds.
 */
using UnityEngine;
using System.Collections;

public class scene_1_05B_D_Oven : SubGameScene {

	private item_1_05B_D_GasPipe gasPipe;
	private item_1_05B_D_CakeForm cakeForm;

	/// <summary>
	/// Marked not to be serialized. It keeps Logic, which runs every frame, from starting cooking
	/// again.
	/// </summary>
	[DoNotSerialize]
	private bool cookInProgres = false;


	private void Start ()
	{
		gasPipe = items["GasPipe"].GetComponent<item_1_05B_D_GasPipe>();
		cakeForm = items["CakeForm"].GetComponent<item_1_05B_D_CakeForm>();
	}

	public override void Logic()
	{
		if (cookInProgres) {
			return;
		}

		if (gasPipe.flameLevel == 2 && cakeForm.IsIngradientsUsed()) {
			Globals.StartCoroutineWithCursorManagement(this, CookSequenceCoroutine());
		}
	}


	private IEnumerator CookSequenceCoroutine()
	{
		if (cookInProgres)
			yield return null;

		// Set before the wait, so Logic does not start a second cooking run during that second.
		cookInProgres = true;
		yield return new WaitForSeconds(1.0f);
		// remove all items from mainScene
		if (GameSceneManager.actualSubScene != GameSceneManager.mainScene) {
			GameSceneManager.StartScene(GameSceneManager.mainScene);
			GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>().ChangeState(item_1_05B_Oven.State.Cooked);
			GameSceneManager.mainScene.items["Flour"].GetComponent<item_1_05B_Flour>().RemoveFromInventory();
			GameSceneManager.GetSceneWithName("Subroom_B_Shelf").items["Matches"].GetComponent<item_1_05B_B_Matches>().RemoveFromInventory();
			GameSceneManager.GetSceneWithName("Subroom_C_Fridge").items["Eggs"].GetComponent<item_1_05B_C_Eggs>().RemoveFromInventory();
			GameSceneManager.GetSceneWithName("Subroom_C_Fridge").items["Bag"].GetComponent<item_1_05B_C_Bag>().RemoveFromInventory();
		} else {
			cookInProgres = false;
		}
	}



	public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
	{
		// Clears the main scene's firstTime flag each time the oven is left.
		GameSceneManager.mainScene.firstTime = false;

		base.BeginToFadeOut(nextScene, bbReverseAnim);
	}

	public override void BeginToFadeIn()
	{
		base.BeginToFadeIn();

		Globals.soundSystem.PlayManual("Oven_open_close");

		SoundsUpdate(true);
	}

	
	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);

		Globals.soundSystem.PlayManual("Oven_open_close", GameSceneManager.mainScene.items["Oven"]);

		SoundsUpdate(false);
	}


	/// <summary>
	/// With true, restarts the looping layer of each ingredient used, on the same layers as
	/// AddToForm. With false, it stops the gas switch and resets its pose, clears
	/// gasSwitchInProgress so its hold loop ends, stops both pipe sounds and stops cake layers 1 to
	/// 3.
	/// </summary>
	private void SoundsUpdate(bool enable)
	{
		item_1_05B_D_CakeForm cakeForm = items["CakeForm"].GetComponent<item_1_05B_D_CakeForm>();

		if (enable) {
			if (cakeForm.larvaeUsed)
				cakeForm.animations.StartAnimation("larvae", true, 2, true);
			if (cakeForm.eggsUsed)
				cakeForm.animations.StartAnimation("eggs", true, 1, true);
			if (cakeForm.flourUsed)
				cakeForm.animations.StartAnimation("flour", true, 3, true);
		} else {
			item_1_05B_D_GasSwitch gasSwitch = items["GasSwitch"].GetComponent<item_1_05B_D_GasSwitch>();
			gasSwitch.animations.StopAnimations(-1);
			gasSwitch.animations.SetStartPose();
			gasSwitch.gasSwitchInProgress = false;

			Globals.soundSystem.StopManual("Oven_pipe_high");
			Globals.soundSystem.StopManual("Oven_pipe_low");

			cakeForm.animations.StopAnimations(1);
			cakeForm.animations.StopAnimations(2);
			cakeForm.animations.StopAnimations(3);
		}
	}


	protected override void FadeInCompleted()
	{		
		base.FadeInCompleted();
	}

}
