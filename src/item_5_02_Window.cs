/*
 * Handles the window. Targeting and per-frame logic do nothing here. On load, the break animation
 * plays while animation is sped up, and HideMaskAndFront hides only the mask mesh.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Window : AItem
{
	private bool isDeserializing;

	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	private IEnumerator TargetSequenceCoroutine() {
		yield return null;
	}

	private void OnLogic() {
	}
	
	public void HideMaskAndFront() {
		meshes["bg_window_mask"].SetActive(false);
	}

	public override void AwakeItem() {
	}

	public override void RegisterItem() {
		onTarget += OnTarget;
		onLogic += OnLogic;
	}
	
	private void OnDeserialized() {
		isDeserializing = true;
		SpeedUpAnimation();
		// The break animation is started between speeding up and slowing down animation.
		animations.StartAnimation("break", false);
		SlowDownAnimation();
	}
}
