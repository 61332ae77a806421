/*
 * Drives the flush handle. An idle loop replays an idle animation whenever the skeleton has none,
 * choosing the handle or no-handle variant from broken. Targeting starts Poopess's flush attack
 * and, in some cases, the hero's flush_use animation, whose event callback plays the flush itself.
 * Flushing after Poopess has shown sets broken, which switches later idle and shake animations to
 * their _no_handle variants and disables the item. broken is serialized and reapplied in
 * OnDeserialized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class item_2_04_Flush : AItem {

	/// <summary>
	/// Looked up in RegisterItem, so OnTarget needs registration to have run first.
	/// </summary>
	item_2_04_FanSwitch fanSwitch;

	[SerializeThis]
	bool broken;
	public bool shakeSequenceFinished = true;


	// CONSTRUCTOR ───────────────────────────────────────────────────────────


	public item_2_04_Flush() {
	}





	// BEHAVIOR ──────────────────────────────────────────────────────────────





	public void OnTarget() {
		// Targeting is ignored while the fan is running.
		if (!fanSwitch.fanInProgress)
			Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}



	IEnumerator IdleSequenceCoroutine() {
		while (true) {
			// A null animation name means the last one has ended; otherwise the loop only polls
			// once per frame.
			if (animations.skeletonAnimation.AnimationName == null) {
				if (broken) {
					animations.StartAnimation("idle_no_handle", false, 0);
				} else {
					animations.StartAnimation("idle", false, 0);
				}

				yield return new WaitForSeconds(animations.DurationToAnimationEnd());
			}

			yield return null;
		}
	}






	public IEnumerator ShakeSequenceCoroutine(string anim) {
		// Stays false until the shake animation ends, so other code can poll it to wait for the
		// shake.
		shakeSequenceFinished = false;
		// The enabled state is captured first, so only an item that was enabled gets re-enabled; a
		// broken, disabled flush stays disabled.
		bool isEnabled = IsItemEnabled();
		if (isEnabled)
			Disable();

		if (broken)
			anim += "_no_handle";
		animations.StartAnimation(anim);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());

		if (isEnabled)
			Enable();
		shakeSequenceFinished = true;
	}





	IEnumerator TargetSequenceCoroutine() {
		var poopess = scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>();

		Globals.StartCoroutineWithCursorManagement(this, poopess.FlushAttackSequenceCoroutine());


		// The hero pulls the flush only if Poopess has not shown or is dancing; that animation's
		// flush_use event then reaches FlushEvent.
		if (!poopess.showed || poopess.dance) {
			Globals.bulbBoy.animations.StartAnimation("flush_use");
			yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		}
	}



	public void FlushEvent() {
		StartCoroutine(FlushSequenceCoroutine());
	}

	IEnumerator FlushSequenceCoroutine() {
		var poopess = scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>();


		// Only a flush after Poopess has shown breaks the handle; before that a separate animation
		// plays and the item stays usable.
		if (poopess.showed) {
			animations.SetStartPose();
			animations.StartAnimation("flush", false, 0);
			broken = true;

			Disable();
		} else {
			animations.SetStartPose();
			animations.StartAnimation("flush_before_poopess", false, 0);
		}

		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
	}






	// LOGIC ─────────────────────────────────────────────────────────────────



	public void OnLogic() {
	}






	// LIFECYCLE ─────────────────────────────────────────────────────────────





	public override void AwakeItem() {
	}



	public override void RegisterItem() {
		fanSwitch = scene.items["FanSwitch"].GetComponent<item_2_04_FanSwitch>();

		// animations
		Globals.bulbBoy.animations.AddEventCallback("flush_use", FlushEvent);

		StartCoroutine(IdleSequenceCoroutine());

		// Events
		onLogic += OnLogic;

		onTarget += OnTarget;
	}

	void OnDeserialized() {
		if (broken) {
			animations.StartAnimation("idle_no_handle", false, 0);
		}
	}

}
