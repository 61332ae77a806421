/*
 * Handles the tape collectable, which starts hidden and disabled.
 * PlasterDropFromMedkitSequenceCoroutine shows the tape, flies it out along a bouncing arc and
 * only then enables it. Picking it up plays tape_take, whose animation events hide the tape and
 * add it to the inventory. The save waits until the inventory event has fired. Using the tape on
 * the pipe hole runs the hole's fix sequence.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Plaster : AItem, ICollectable
{
	/// <summary>
	/// This is set only by the add-to-inventory animation event, which gates the save until the
	/// tape is actually in the inventory.
	/// </summary>
	private bool canPerformSave;

	public void OnTargetCollect() {
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
	}
	
	private IEnumerator CollectSequenceCoroutine() {
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint08_pickup_tape");
		Vector3 angles = new Vector3(0, 0, 0);
		Globals.bulbBoy.gameObject.transform.rotation = Quaternion.EulerAngles(angles);
		Globals.bulbBoy.animations.StartAnimation("tape_take", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		// This polls each frame; if the inventory event never fires, no save happens.
		do {
			yield return null;
		}
		while(!canPerformSave);
		Globals.SaveGame("TapeCollected");
		yield return null;
	}

	public bool OnUse(AItem targetItem) {
		if (targetItem is item_5_02_VacuumPipeHole) {
			// The fix coroutine belongs to the hole but runs under this item's cursor management.
			Globals.StartCoroutineWithCursorManagement(this, ((item_5_02_VacuumPipeHole)targetItem).FixSequenceCoroutine());
			return true;
		}
		return false;
	}

	private void OnLogic() {
	}

	public IEnumerator PlasterDropFromMedkitSequenceCoroutine() {
		Show();
		float flyTime = 2.5f;
		float time = 0;
		Vector3 startPosition = transform.position;
		Vector3 rotation = Vector3.zero;
		Vector3 offset = Vector3.zero;
		float rotateSpeed = -3000;
		float timeScale = 1;
		bool snotBoundHitted = false;
		do {
			time += Time.deltaTime * timeScale;
			// x drifts left by 4.25 per scaled second; y hops as |cos|, and the hop height shrinks
			// from full to half over the flight. For example, at time 0 y = 4.5 × (0.809 − 1) ≈
			// −0.86.
			offset.x = -4.25f * time;
			offset.y = 4.5f * ((1 - 0.5f * (time / flyTime)) * Mathf.Abs(Mathf.Cos(-0.2f * Mathf.PI + time * 2)) - 1);
			transform.position = startPosition + offset;
			rotation.z = rotateSpeed * (time / flyTime);
			transform.rotation = Quaternion.Euler(rotation);
			// After 91% of the flight, the time scale eases from 0.5 toward a floor of 0.05; at
			// ratio 0.955 it is 0.275. The right mound gets its hit once.
			if (time / flyTime > 0.91f) {
				timeScale = 0.5f - 0.45f * ((time / flyTime - 0.91f) / 0.09f);
				if (timeScale < 0.05f) {
					timeScale = 0.05f;
				}
				rotateSpeed = 700;
				if (!snotBoundHitted) {
					snotBoundHitted = true;
					scene.items["SnotMoundRight"].GetComponent<item_5_02_SnotMoundRight>().animations.StartAnimation("hit", false);
				}
			}
			yield return null;
		} while(time < flyTime);
		// The tape becomes clickable only after the flight loop has finished.
		Enable();
	}

	public override void AwakeItem() {
	}
	
	private void AddPlasterToInventory() {
		AddToInventory();
		canPerformSave = true;
	}

	public override void RegisterItem() {
		Globals.bulbBoy.animations.AddEventCallback("tape_remove", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback("tape_add_inventory", AddPlasterToInventory);
		Globals.bulbBoy.animations.AddEventCallback("tape_remove_inventory", RemoveFromInventory);
		HideAndDisable();
		onTarget += OnTargetCollect;
		onLogic += OnLogic;
		inventoryItemData.onUse += OnUse;
	}
}
