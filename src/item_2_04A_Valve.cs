/*
 * A two-state valve that toggles on click. The item is disabled while the open or close animation
 * plays. Each logic tick shakes the valve pipe only when the pipe is at state 3, the cutout is
 * open and the valve is open. AwakeItem and Reset return it to Close, and OnDeserialized replays
 * the animation for the saved state. scene_2_04A_Mirror reads state when computing the water
 * level.
 */
using System.Collections;
using UnityEngine;

public class item_2_04A_Valve : AItem
{
	public enum State
	{
		Close, Open
	}
	[SerializeThis]
	public State state;
	
	// Logic ~~
	private void OnLogic()
	{
		PipeLogic();
	}

	private void PipeLogic()
	{
		// Empty until the pipe objects' Start has run.
		if (mono_2_04A_PipeThrilling.pipeDictionary.Count <= 0) { return; }
		
		if (scene.GetComponent<scene_2_04A_Mirror>().pipe.state == 3
			&& scene.GetComponent<scene_2_04A_Mirror>().cutout.state == item_2_04A_Cutout.State.Open
			&& state == State.Open)
		{
			mono_2_04A_PipeThrilling.pipeDictionary["spine_2_04_A_valve"].StartThrill();
		}
		else
		{
			mono_2_04A_PipeThrilling.pipeDictionary["spine_2_04_A_valve"].StopThrill();
		}
	}
	
	private IEnumerator OpenSequenceCoroutine()
	{
		// The state changes before the animation, so the scene's water level counts it at once.
		state = State.Open;
		
		animations.StartAnimation("open", false, 0, true);
		Disable();
		
		// Kao mugla
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		Enable();
	}

	private IEnumerator CloseSequenceCoroutine()
	{
		state = State.Close;
		
		animations.StartAnimation("close", false, 0, true);
		Disable();
		
		// Kao mugla
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		Enable();
	}
	
	
	// Events ~~
	public void OnClick()
	{
		if (state == State.Close)
		{
			StartCoroutine(OpenSequenceCoroutine());
		}
		else
		{
			StartCoroutine(CloseSequenceCoroutine());
		}
	}

	public void Reset()
	{
		state = State.Close;
		
		// Used by the scene's puzzle reset after a successful splash.
		animations.StartAnimation("close", false, 0, true);
		Enable();
	}
	
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
		state = State.Close;
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		animations.StartAnimation("close", false, 0, true);
		
		/** Events */
		onClick += OnClick;

		/** Logic */
		onLogic += OnLogic;
	}
	
	private void OnDeserialized()
	{
		if (state == State.Close)
		{
			// Restores the pose for the loaded state, since AwakeItem and RegisterItem set Close.
			animations.StartAnimation("close", false, 0, true);
		}
		else
		{
			animations.StartAnimation("open", false, 0, true);
		}
	}
}
