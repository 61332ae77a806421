/*
 * A dial follows the gas pipe's flameLevel on each logic tick. It eases toward a set angle and
 * adds a wobble that grows with the level.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_D_Indicator : AItem {

	private item_1_05B_D_GasPipe gasPipe;
	
	private Vector3 powerRotation					= Vector3.zero;
	private Vector3 powerAdditionRotation			= Vector3.zero;
	
	
	
	public void OnClick ()
	{
		Globals.StartCoroutineWithCursorManagement(this, OnClickSequenceCoroutine());
	}
	
	
	private IEnumerator OnClickSequenceCoroutine()
	{
		yield return null;
	}
	
	
	private void OnLogic ()
	{
		// Sets the target angle: level 0 gives 0°, level 1 gives -86° and level 2 gives -172°.
		float powerRotationZ = gasPipe.flameLevel * 0.5f * -172.0f;
		
		// Closes the gap at a rate of 10 per second, so at 60 fps about a sixth of the gap closes
		// each frame.
		powerRotation.z += (powerRotationZ - powerRotation.z) * 10.0f * Time.deltaTime;
		// The wobble has an amplitude of 2.5 × level degrees and a rate of 3 × level, so it is 0
		// at level 0.
		powerAdditionRotation.z = 2.5f * Mathf.Sin(3.0f * Time.time * gasPipe.flameLevel + 2.0f) * gasPipe.flameLevel;
		
		transform.rotation = Quaternion.Euler(powerRotation + powerAdditionRotation);
	}

	
	public override void AwakeItem ()
	{
	
	}

	
	public override void RegisterItem ()
	{
		gasPipe						= scene.items["GasPipe"].GetComponent<item_1_05B_D_GasPipe>();
		
		onClick						+= OnClick;
		onLogic						+= OnLogic;
	}
}
