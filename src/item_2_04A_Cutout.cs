/*
 * A clickable prop that toggles between closed and open. A click starts the open or close
 * coroutine based on the serialized state. Each coroutine plays its animation with the item
 * disabled and enables it again after the animation's remaining duration, so clicks during the
 * animation are blocked. Reset and deserialization set the animation to match the stored state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class item_2_04A_Cutout : AItem
{
	[SerializeThis]
	public item_2_04A_Cutout.State state;

	private void OnLogic()
	{
	}

	private IEnumerator OpenSequenceCoroutine()
	{
		this.animations.StartAnimation("open", false, 0, true);
		this.Disable();
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		Globals.soundSystem.PlayManual("Pipes_rattle1", null, 1f, false);
		// Opening sets Open only after the animation ends, while closing sets Close at once, so
		// state serialized during opening still reads Close.
		this.state = item_2_04A_Cutout.State.Open;
		this.Enable();
		yield break;
	}

	private IEnumerator CloseSequenceCoroutine()
	{
		this.state = item_2_04A_Cutout.State.Close;
		this.animations.StartAnimation("close", false, 0, true);
		this.Disable();
		// The rattle started at the end of opening is stopped as soon as closing begins.
		Globals.soundSystem.StopManual("Pipes_rattle1", null);
		yield return new WaitForSeconds(this.animations.DurationToAnimationEnd(0));
		this.Enable();
		yield break;
	}

	public void Reset()
	{
		this.state = item_2_04A_Cutout.State.Close;
		this.animations.StartAnimation("close", false, 0, true);
		this.Enable();
	}

	public void OnClick()
	{
		if (this.state == item_2_04A_Cutout.State.Close)
		{
			base.StartCoroutine(this.OpenSequenceCoroutine());
		}
		else
		{
			base.StartCoroutine(this.CloseSequenceCoroutine());
		}
	}

	public override void AwakeItem()
	{
		this.state = item_2_04A_Cutout.State.Close;
	}

	public override void RegisterItem()
	{
		this.animations.StartAnimation("close", false, 0, true);
		// Delegate.Combine appends these handlers, so any handlers already on onClick and onLogic
		// stay attached.
		this.onClick = (AItem.DelegateOnClick)Delegate.Combine(this.onClick, new AItem.DelegateOnClick(this.OnClick));
		this.onLogic = (AItem.DelegateOnLogic)Delegate.Combine(this.onLogic, new AItem.DelegateOnLogic(this.OnLogic));
	}

	private void OnDeserialized()
	{
		if (this.state == item_2_04A_Cutout.State.Close)
		{
			this.animations.StartAnimation("close", false, 0, true);
		}
		else
		{
			this.animations.StartAnimation("open", false, 0, true);
		}
	}

	public enum State
	{
		Close,
		Open
	}
}
