/*
 * Handles the cable knot that closes the lamp circuit. The "cable_tie" animation event starts the
 * knot animation. When the knot ends, it sets conduct and asks the lamp switch to re-check
 * conduction. A coroutine started at registration runs for the item's whole lifetime and plays
 * random short-circuit sparks while conduct is true and the switch is on. A loaded save with
 * conduct true replays the knot sequence, so the switch gets its check again.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Cables : AItem
{
	[SerializeThis]
	public bool conduct;
	
	private AnimationsFramework electroAnimations;
	
	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}

	private IEnumerator TargetSequenceCoroutine() {
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.gameObject.transform.rotation = Quaternion.identity;
		Globals.bulbBoy.moveSystem.direction = Direction.Left;
		Globals.bulbBoy.animations.StartAnimation("cable_tie", false, 0, true);
		// The knot itself is started by the animation event callback, not here; this only waits
		// out the tie animation before turning the boy back to the right.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.moveSystem.direction = Direction.Right;
	}
	
	private void CableTieEvent() {
		StartCoroutine(ConductSequenceCoroutine());
	}
	
	private IEnumerator ConductSequenceCoroutine() {
		// Disabling first keeps the cables from being targeted again while the knot plays and
		// after it.
		Disable();
		animations.StartAnimation("knot", false, 0, true);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		conduct = true;
		scene.items["LampSwitch"].GetComponent<item_5_02_LampSwitch>().CheckConductEvent();
	}

	private void OnLogic() {
		
	}

	public override void AwakeItem() {
		conduct = false;
	}
	
	private IEnumerator ElectroShortSequenceCoroutine() {
		float time = 0;
		electroAnimations.StartAnimation("nothing", false, 0, true);
		while (true) {
			time += Time.deltaTime;
			// The timer keeps growing while the conditions are false, so the first spark after the
			// circuit closes can start at once.
			if (conduct && scene.GetComponent<scene_5_02_Main>().lampSwitch.turnOn && time > 0.2f) {
				time = 0;
				// The integer Random.Range excludes its upper bound, so this picks short_circuit1,
				// short_circuit2 or short_circuit3.
				int i = Random.Range(1, 4);
				electroAnimations.StartAnimation("short_circuit" + i, false, 0, true);
				yield return new WaitForSeconds(electroAnimations.DurationToAnimationEnd());
				electroAnimations.StartAnimation("nothing", false, 0, true);
			}
			yield return null;
		}
	}
	
	public override void RegisterItem() {
		// This must be assigned before StartCoroutine, because the coroutine runs up to its first
		// yield immediately and already uses electroAnimations.
		electroAnimations = meshes["spine_5_02_cable_electro"].GetComponent<AnimationsFramework>();
		StartCoroutine(ElectroShortSequenceCoroutine());
		Globals.bulbBoy.animations.AddEventCallback("cable_tie", CableTieEvent);
		animations.StartAnimation("idle", true, 0, true);
		onTarget += OnTarget;
		onLogic += OnLogic;
	}
	
	private void OnDeserialized()
	{
		// Replaying the sequence plays the knot again and sets conduct again.
		if (conduct) {
			StartCoroutine(ConductSequenceCoroutine());
		}
	}
}
