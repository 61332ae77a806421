/*
 * Makes the stick collectable and usable on the hollow. Targeting starts the boy's effort
 * sequence, and its success callback clears the take-stick hint. Using the stick on the hollow
 * plays stick_use on the boy. Animation events registered in RegisterItem move the boy to the
 * rolling helper, add, hide or show the stick, and start the stick animation in the upper hollow
 * through the Hollow's static reference.
 */
using UnityEngine;
using System.Collections;

public class item_1_04F_Stick : AItem, ICollectable
{
	private GameObject stickMesh;
	private GameObject rollingTargetHelper;

	#region Logics
	public void OnTargetCollect ()
	{
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
	}
	private void Successful ()
	{
		// Success and Failure both reset the boy's pose, but only success forgets the take-stick
		// hint.
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint03_take_stick");
	}
	private void Failure ()
	{
		Globals.bulbBoy.animations.SetStartPose();
	}

	private IEnumerator CollectSequenceCoroutine ()
	{
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartEffortSequenceCoroutine("effort_stick_take", 0.1f, 0.05f, 0.16f, 0, 2, Successful, Failure, 10, 10, true, false));

		yield return null;
	}

	public bool OnUse (AItem targetItem)
	{
		// Only the hollow accepts the stick. Returning false leaves any other target unhandled.
		if(targetItem is item_1_04F_Hollow)
		{
			Globals.StartCoroutineWithCursorManagement(this, UseOnHollowSequenceCoroutine());
			
			// The use hint is forgotten as soon as the use starts, not after the animation ends.
			Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint05_use_stick");

			return true;
		}

		return false;
	}

	private IEnumerator UseOnHollowSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("stick_use", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.SetStartPose();
		yield return null;
	}

	public override GameObject GetStandHelper ()
	{
		return scene.globalHelpers["StickStandHelper"];
	}

	private void EventOnRoll ()
	{
		// When the roll event fires, this slides the boy to the helper found in AwakeItem over 0.9
		// s.
		Globals.bulbBoy.gameObject.GetComponent<MoveTo>().StartMove(rollingTargetHelper.transform.position, 0.9f);
	}

	public void EventOnShowStickInUpperHollow()
	{
		// Plays use_stick on the upper hollow object that Hollow.AwakeItem stored, so that awake
		// step must have run first.
		item_1_04F_Hollow.upperHollow.GetComponent<AnimationsFramework>().StartAnimation("use_stick", false, 0, true);
	}
	#endregion
	#region Utilities
	public override void AwakeItem()
	{
		stickMesh = GameObject.Find("StickSprite");
		rollingTargetHelper = GameObject.Find("RollingTargetHelper");
	}
	public override void RegisterItem()
	{
		Globals.bulbBoy.animations.AddEventCallback("roll", EventOnRoll);

		Globals.bulbBoy.animations.AddEventCallback("add_inventory_stick", AddToInventory);
		Globals.bulbBoy.animations.AddEventCallback("hide_stick", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback("show_stick", ShowAndEnable);

		Globals.bulbBoy.animations.AddEventCallback("start_upper_hollow_stick", EventOnShowStickInUpperHollow);

		onTarget += OnTargetCollect;
		inventoryItemData.onUse = OnUse;
	}
	#endregion
}
