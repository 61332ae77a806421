/*
 * Counts how far bulb boy walks horizontally while in the Active state. Every 8 units past the
 * last level-up it plays a stomach ache animation and raises fartLevel. Entering Disactivated puts
 * the default skin back. Initialize<State> in AwakeItem sets up the state machine that ChangeState
 * in RegisterItem then uses.
 */
using System.Collections;
using UnityEngine;

public class item_2_04_FartingManager : AItem
{
	public enum State
	{
		Active, Disactivated
	}
	
	[SerializeThis]
	private int fartLevel;
	[SerializeThis]
	private float infinityDistanceGlobal = 0f;
	[SerializeThis]
	private float BulbBoyPosXOld;
	[SerializeThis]
	private bool fixedUpdate;
	[SerializeThis]
	private bool once;
	
	private bool levelUpInProgress;
	
	/// <summary>
	/// The first level-up comes when the total passes 24 (16 + 8), then after each further 8 units.
	/// </summary>
	private float interval = 8;
	private float startInterval = 16;
	
	private float barrier = 40;
	
	// Logic ~~
	public void OnLogic()
	{
		if ((State)GetState() == State.Active)
		{
			// Absolute per-frame x change is summed, so walking back and forth counts: 3 right
			// then 3 left adds 6.
			infinityDistanceGlobal += Mathf.Abs(Globals.bulbBoy.transform.position.x - BulbBoyPosXOld);
			BulbBoyPosXOld = Globals.bulbBoy.transform.position.x;
			
			if (infinityDistanceGlobal > startInterval + interval)
			{
				// The threshold base jumps to the current total rather than growing by 8, so any
				// overshoot in one frame is not carried over.
				startInterval = infinityDistanceGlobal;
				Globals.StartCoroutineWithCursorManagement(this, FartLevelUpSequenceCoroutine());
			}
		}
	}
	
	// (override) SState
	private void Disactivated_Enter()
	{
		Globals.bulbBoy.animations.SetSkin("default");
	}

	public IEnumerator FartLevelUpSequenceCoroutine()
	{
		levelUpInProgress = true;

		fartLevel += 1;
		
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.animations.StartAnimation("stomach_ache", false, 0, true);
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		// The pose is reset before the skin is applied so the stomach ache clip does not linger.
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.SetSkin("tummy_ache");

		levelUpInProgress = false;
	}
	
	private void EventDeath()
	{
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
	}

	public void OnStartMove()
	{
	}

	// (override) SState
	private void Active_Enter()
	{
		fartLevel = 0;
		infinityDistanceGlobal = 0f;
		// Sets the baseline so the first tick does not count a jump from a stale position.
		BulbBoyPosXOld = Globals.bulbBoy.transform.position.x;
	}
	
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
		Initialize<State>();
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		Globals.bulbBoy.animations.SetSkin("tummy_ache");
		
		ChangeState(State.Active);
		
		/** Logic **/
		onLogic += OnLogic;
	}
}
