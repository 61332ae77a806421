/*
 * Runs a lever-driven engine that, while running, pushes the hero with a wind force whenever he is
 * within windRadius of the WindArea helper. RegisterItem starts the engine's slow rotation, stores
 * the helper, and hooks OnLogic and OnTarget into the item's callbacks. OnTarget runs a sequence
 * that plays the hero's lever animation, flips turnOn, switches the handle and engine animations,
 * clears a hint and disables the item. After a load, OnDeserialized replays the handle and engine
 * animations for the restored turnOn value at high speed, so the scene matches the saved state.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class item_3_01_SubmarineEngine : AItem
{
	/// <summary>
	/// Saved with the game state; RestoreCoroutine reads it after deserialization to pick the fast
	/// or slow engine animation.
	/// </summary>
	[SerializeThis] private bool turnOn;

	private GameObject windAreaHelper;

	public float windPower = 5.0f;
	public Vector2 windVector2 = new Vector2 (1.0f, 2.0f);
	public float time = 1.5f;

	/// <summary>
	/// Used instead of the three fields above when the hero's move system is a MoveSwimComponent.
	/// </summary>
	public float windPowerFish = 5.0f;
	public Vector2 windVector2Fish = new Vector2 (1.0f, 2.0f);
	public float timeFish = 1.5f;

	public float windRadius = 1.0f;

	private void OnLogic()
	{
		// Distance is taken in the XY plane only. This handler is subscribed only in RegisterItem,
		// after windAreaHelper has been assigned there.
		if (turnOn && Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, windAreaHelper.transform.position) < windRadius) 
		{
			if (Globals.bulbBoy.moveSystem is MoveSwimComponent) 
			{
				Globals.bulbBoy.moveSystem.StartWindForce (this, windPowerFish, windVector2Fish, timeFish);
			}
			else
			{
				Globals.bulbBoy.moveSystem.StartWindForce (this, windPower, windVector2, time);
			}
		}

	}

	private void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement (this, OnTargetSequenceCoroutine ());
	}

	private IEnumerator OnTargetSequenceCoroutine()
	{
		AnimationsFramework af = Globals.bulbBoy.gameObject.transform.FindChild ("Mesh").FindChild ("spine_3_01_bulbboy_head").gameObject.GetComponent<AnimationsFramework> ();
		Vector3 euler = new Vector3 (0.0f, 0.0f, -0.7f);

		// Quaternion.EulerAngles takes radians, so -0.7 tilts the hero about 40 degrees around Z;
		// direction stays -1 until the end of the sequence sets it back to 1.
		Globals.bulbBoy.gameObject.transform.rotation = Quaternion.EulerAngles (euler);
		Globals.bulbBoy.moveSystem.direction = -1;

		if (turnOn) 
		{
			// Turning the engine off plays the same lever animation in reverse.
			af.StartAnimation ("lever_use_reverse", false, 0, true);
		}
		else 
		{
			af.StartAnimation ("lever_use", false, 0, true);
		}

		// Waits until 1.5 s before the lever animation ends, so the 1.5 s wait further down
		// finishes together with it.
		yield return new WaitForSeconds (af.DurationToAnimationEnd(0) - 1.5f);

		// Flipped only after the wait, so the branch below picks the animations for the new state.
		turnOn = !turnOn;

		//engine

		if(turnOn) 
		{
			// The engine is put back to its start pose before its new looping rotation begins.
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework> ().SetStartPose ();
			meshes ["spine_3_01_ubot_handle"].GetComponent <AnimationsFramework>().StartAnimation("turn_on", false, 0, true);
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework>().StartAnimation("rotate_fast", true, 0, true);
		} 
		else 
		{
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework> ().SetStartPose ();
			meshes ["spine_3_01_ubot_handle"].GetComponent <AnimationsFramework>().StartAnimation("idle", false, 0, true);
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework>().StartAnimation("rotate_slow", true, 0, true);
		}

		yield return new WaitForSeconds (1.5f);

		af.SetStartPose ();

		Globals.bulbBoy.moveSystem.direction = 1;
		// Clears the turn-on dream hint once the lever has been used.
		Globals.bulbBoy.dreamHints.ForgetDream ("image_3_01_hint03_turn_on");

		Disable ();

		yield return null;
	}

	public override void AwakeItem()
	{

	}

	public override void RegisterItem ()
	{
		meshes["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework> ().StartAnimation("rotate_slow", true, 0, true);
		windAreaHelper = helpers ["WindArea"];
		lightManager.StartFear (0.25f, 1.0f, -1, 2);

		onLogic += OnLogic;
		onTarget += OnTarget;
	}

	private IEnumerator RestoreCoroutine()
	{
		AnimationsFramework handleAnimations = meshes ["spine_3_01_ubot_handle"].GetComponent <AnimationsFramework> ();
		AnimationsFramework engineAnimations = meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework> ();
		// At a time scale of 100, both animators reach the end of their animations almost at once,
		// so the restored state shows up without a visible transition.
		handleAnimations.SetTimeScale (100.0f);
		engineAnimations.SetTimeScale (100.0f);

		if (turnOn) 
		{
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework> ().SetStartPose ();
			meshes ["spine_3_01_ubot_handle"].GetComponent <AnimationsFramework>().StartAnimation("turn_on", false, 0, true);
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework>().StartAnimation("rotate_fast", true, 0, true);
		} 
		else 
		{
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework> ().SetStartPose ();
			meshes ["spine_3_01_ubot_handle"].GetComponent <AnimationsFramework>().StartAnimation("idle", false, 0, true);
			meshes ["spine_3_01_ubot_engine_"].GetComponent<AnimationsFramework>().StartAnimation("rotate_slow", true, 0, true);
		}

		// Waits for the handle animation first and then for the engine's, before the time scale is
		// lowered.
		yield return new WaitForSeconds (handleAnimations.DurationToAnimationEnd (0));
		yield return new WaitForSeconds (engineAnimations.DurationToAnimationEnd (0));

		// Afterwards both animators are left at a time scale of 0.5.
		handleAnimations.SetTimeScale (0.5f);
		engineAnimations.SetTimeScale(0.5f);
		yield return null;
	}

	/// <summary>
	/// Runs after the saved fields are loaded. The animations are replayed in a coroutine so the
	/// waits can span several frames.
	/// </summary>
	private void OnDeserialized()
	{
		StartCoroutine(RestoreCoroutine());
	}
}
