/*
 * Controls the knob as a small state machine. RegisterItem caches Grandpa2's animations and starts
 * in Decoy, which hides and disables the item. Targeting while in TurnOn moves it to TurnOff.
 * TurnOff's coroutine plays bulb boy's knob use only outside subscene A and when bulb boy is not
 * "BulbBoyWalking_5_05B". It then turns the knob off, opens grandpa's mouth, enables Grandpa2 with
 * its after-knob collider, and forgets the valve hint. Restore replays the TurnOn or TurnOff
 * coroutine for the current state.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_GrandpaKnob : AItem
{
	public enum State
	{
		Decoy = 0,
				
		Disabled,
		WaitToSleep,		
		TurnOn,
		TurnOff
	}

	private AnimationsFramework	grandpaAnimations;

	/// <summary>
	/// Only the TurnOn and TurnOff states have work to replay; other states do nothing here.
	/// </summary>
	public void		Restore()
	{
		State	state = (State)this.GetState();
		
		if(state == State.TurnOff)
			StartCoroutine(TurnOff_Enter());
		else if(state == State.TurnOn)
			StartCoroutine(TurnOn_Enter());
	}

	private void OnTarget()
	{
		if((State)this.GetState() == State.TurnOn)
		{
			ChangeState(State.TurnOff);
		}
		else if((State)this.GetState() == State.WaitToSleep)
		{					
		}
	}

	/// <summary>
	/// Picks the opposite helper when grandpa is left of the scene's global helper, e.g. grandpa at
	/// x = -3 and the helper at x = 0 gives StandHelperOpposite.
	/// </summary>
	public override GameObject		GetStandHelper()
	{
		if(this.grandpaAnimations.transform.position.x < this.scene.globalHelpers["OppositeStandHelperHelper"].transform.position.x)
			return this.helpers["StandHelperOpposite"];

		return this.helpers["StandHelper"];
	}

	private void Disabled_Enter()
	{
		Show();
		Disable();
	}

	private void Decoy_Enter()
	{
		HideAndDisable();
	}
	
	private void WaitToSleep_Enter()
	{
		Show();
		Enable();
	}

	private IEnumerator TurnOn_Enter()
	{
		// While a saved game loads on the scene's first run, TurnOn only disables the item and
		// skips the animation.
		if(this.scene.firstTime && this.scene.isLoadingGame == true)
		{
			Disable();
			yield break;
		}
		Enable();
		animations.StartAnimation("evil_knob_on", false, 1);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
	}

	private IEnumerator TurnOff_Enter()
	{
		// The cursor stays hidden through every animation below and is shown again one frame after
		// the last one.
		CursorManager.showCursor = false;

		scene_5_05B_Main mainScene = (scene_5_05B_Main)this.scene;
		if(mainScene.insideSubsceneA == false && Globals.bulbBoy.gameObject.name != "BulbBoyWalking_5_05B")
		{
			Globals.bulbBoy.animations.StartAnimation("knob_use", false);
			yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
			Globals.bulbBoy.animations.StartAnimation("fly_loop_bb", true);
		}
		animations.StartAnimation("evil_knob_off", false, 1);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
		yield return new WaitForSeconds(1.0f);
		grandpaAnimations.StartAnimation("evil_mouth_open", false, 11);
		yield return new WaitForSeconds(grandpaAnimations.DurationToAnimationEnd(11));
		this.scene.npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().Enable();
		this.scene.npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().SetAfterKnobUsageCollider();
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_05B_hint02_valve");
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}

	public override void		AwakeItem()
	{
		Initialize<State>();
	}
	
	public override void	RegisterItem()
	{
		this.grandpaAnimations = this.scene.npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().animations;

		// Wylacz jako domyslny
		ChangeState(State.Decoy);

		// Eventy
		onTarget += OnTarget;
	}
}
