/*
 * Blows the bulb boy away from a stand point while the large lung is Enabled. Each logic tick
 * checks whether he is within 1 unit of the stand helper and, if no blow is running, plays the
 * blow animation. The blow_start event stops him and one frame later raises a flag. FixedUpdate
 * consumes that flag once, unlocking rotation and applying torque and a leftward push. The
 * blow_end event locks rotation again, and each event step is skipped while the first-time-inside
 * intro runs.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_A_ChamberBlower : AItem
{
	GameObject standHelper;
	item_5_05B_A_LungLarge lung;
	bool blowInProgress = false;
	/// <summary>
	/// One-shot handoff from the event coroutine to FixedUpdate so the push is applied in a physics
	/// step.
	/// </summary>
	bool blow = false;

	void OnTarget ()
	{
		
	}

	void OnLogic ()
	{
		if ((item_5_05B_A_LungLarge.State) lung.GetState() == item_5_05B_A_LungLarge.State.Enabled && blowInProgress == false)
		{
			
			// Distance uses only x and y, so the depth offset does not matter.
			if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, standHelper.transform.position) < 1)
			{
				Globals.StartCoroutineWithCursorManagement(this, BlowSequenceCoroutine());
			}
		}
	}
	
	IEnumerator BlowSequenceCoroutine ()
	{
		blowInProgress = true;
		
		animations.StartAnimation("blow", false, 0, true);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.StartAnimation("idle", true, 0, true);
		
		blowInProgress = false;
	}

	void BlowStartEvent ()
	{
		Globals.StartCoroutineWithCursorManagement(this, BlowStartEventSequenceCoroutine());
	}

	IEnumerator BlowStartEventSequenceCoroutine ()
	{
		if (scene.GetComponent<scene_5_05B_A_Inside>().firstTimeInsideInProgress)
		{
			yield break;
		}
		
		Globals.bulbBoy.StopMove(true);
		
		yield return null;
		
		blow = true;
		
		yield return new WaitForSeconds(1);
	}
	
	void FixedUpdate ()
	{
		if (blow)
		{
			// Returns without clearing blow, so the push stays pending until the intro ends.
			if (scene.GetComponent<scene_5_05B_A_Inside>().firstTimeInsideInProgress)
			{
				return;
			}

			Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = false;

			// Scaled by the frame step, which in FixedUpdate is the fixed timestep; at 0.02 this
			// is a torque of 200 and a push of -200 on x.
			Globals.bulbBoy.GetComponent<Rigidbody2D>().AddTorque(10000 * Time.deltaTime);

			Globals.bulbBoy.GetComponent<Rigidbody2D>().AddForce(new Vector2(-10000 * Time.deltaTime, 0));

			blow = false;
		}
	}

	void BlowEndEvent ()
	{
		if (scene.GetComponent<scene_5_05B_A_Inside>().firstTimeInsideInProgress)
		{
			return;
		}

		Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;
	}

	public override void AwakeItem ()
	{
		standHelper = transform.FindChild("Helpers").FindChild("StandHelper").gameObject;
	}

	public override void RegisterItem ()
	{
		lung = scene.items["LungLarge"].GetComponent<item_5_05B_A_LungLarge>();

		animations.AddEventCallback("blow_start", BlowStartEvent);
		animations.AddEventCallback("blow_end", BlowEndEvent);

		animations.StartAnimation("idle", true, 0, true);

		onTarget += OnTarget;
		onLogic += OnLogic;
	}
} //class end
