/*
 * Runs the turnable pipe handle, whose state cycles 0 to 3. Each logic tick shows the pouring
 * water and plays the rattle sound from the state and the mirror scene's cutout. It also shakes
 * pipe objects looked up by name in the shared PipeThrilling dictionary. A click only gives a
 * refusal line until pipeUsed is true; after that, each click plays the next turn animation and
 * advances the state, wrapping 3 back to 0. OnDeserialized replays the animation that matches the
 * saved state.
 */
using System.Collections;
using UnityEngine;

public class item_2_04A_Pipe : AItem
{
	[SerializeThis]
	public int state; // 0-3
	public Renderer rendererWaterPouring;
	[SerializeThis]
	public bool pipeUsed;
	private item_2_04A_Cutout cutout;
	
	
	// Logic ~~
	private void OnLogic()
	{
		WaterPouringLogic();
		PipesLogic();
	}

	private void PipesLogic()
	{
		// Pipes add themselves to the dictionary in their Start, so it can be empty on early
		// ticks.
		if (mono_2_04A_PipeThrilling.pipeDictionary.Count <= 0) { return; }
		
		if (scene.GetComponent<scene_2_04A_Mirror>().cutout.state == item_2_04A_Cutout.State.Open)
		{
			mono_2_04A_PipeThrilling.pipeDictionary["spine_2_04_A_water_pouring"].StartThrill();
			// At state 3 with the cutout open the handle disables itself and the last pipe segment
			// shakes too.
			if (state == 3)
			{
				Disable();
				mono_2_04A_PipeThrilling.pipeDictionary["image_2_04_A_rura7"].StartThrill();
			}
		}
		else
		{
			mono_2_04A_PipeThrilling.pipeDictionary["spine_2_04_A_water_pouring"].StopThrill();
			mono_2_04A_PipeThrilling.pipeDictionary["image_2_04_A_rura7"].StopThrill();
		}
		
		
		if (state != 3)
		{
			mono_2_04A_PipeThrilling.pipeDictionary["image_2_04_A_rura7"].StopThrill();
		}
	}

	private void WaterPouringLogic()
	{
		if (cutout == null)
		{
			cutout = GameSceneManager.GetSceneWithName("Subroom_Mirror")
				.GetComponent<scene_2_04A_Mirror>().cutout;
		}

		if (cutout != null)
		{
			// Visibility is rebuilt each tick: the pour is shown only while the cutout is open and
			// the state is not 3.
			rendererWaterPouring.enabled = false;
			
			if (cutout.state == item_2_04A_Cutout.State.Open)
			{
				rendererWaterPouring.enabled = true;
			}
			
		
			if (state == 3)
			{
				if (cutout.state == item_2_04A_Cutout.State.Open)
				{
					if (Globals.soundSystem.IsPlayingManual("Pipes_rattle2") == false)
					{
						Globals.soundSystem.PlayManual("Pipes_rattle2");
					}
				}
				
				rendererWaterPouring.enabled = false;
			}


			// Stops the rattle as soon as either the state leaves 3 or the cutout closes.
			if (state != 3 || cutout.state != item_2_04A_Cutout.State.Open)
			{
				if (Globals.soundSystem.IsPlayingManual("Pipes_rattle2"))
				{
					Globals.soundSystem.StopManual("Pipes_rattle2");
				}
			}
		}
	}
	
	
	// Events ~~
	public void OnClick()
	{
		if (pipeUsed == false)
		{
			Globals.bulbBoy.BetterNot(this, string.Empty, string.Empty);
		}
		else
		{
			StartCoroutine(RotatePipeSequenceCoroutine());
		}
	}

	private IEnumerator RotatePipeSequenceCoroutine()
	{
		Disable();
		
		// The clip is picked from the state before the turn: state 0 plays turn1 and state 3 plays
		// turn4.
		animations.StartAnimation("turn" + (state + 1), false, 0, true);
		
		// Kiedy kurek ma juz otwierac zbiornik pomin animacje niebieskiej wody
		if (state == 2)
		{
			// For the turn into state 3 the state changes only after the animation ends, so logic
			// never sees state 3 mid-turn.
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		}
		
		state += 1;
		if (state > 3) { state = 0; }
		
		// Kao mugla
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		// Kiedy otwieramy worek to kiedy juz jest worek tot juz nie damy sie nam kliknac na kurek
		if (state == 3 && cutout.state == item_2_04A_Cutout.State.Open)
		{
			// Returning here leaves the handle disabled, so the finished setup cannot be turned
			// again.
			yield break;
		}
		
		Enable();
	}

	public void Reset()
	{
		animations.StartAnimation("turn1", false, 0, true);
		state = 0;
		Enable();
	}
	
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
		rendererWaterPouring = meshes["spine_2_04_A_water_pouring"].GetComponent<Renderer>();
		state = 0;
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		animations.StartAnimation("screw_only", false, 0, true);
		rendererWaterPouring.enabled = false;
		
		WaterPouringLogic();
		
		/** Events */
		onClick += OnClick;

		/** Logic */
		onLogic += OnLogic;
	}

	private void OnDeserialized()
	{
		WaterPouringLogic();
		animations.SetStartPose();
		// State N replays turnN, the animation that led into it; state 0 shows screw_only only
		// while the pipe has not been used.
		if (state == 0)
		{
			if (pipeUsed == false)
			{
				animations.StartAnimation("screw_only", false, 0, true);
			}
		}
		else
		{
			animations.StartAnimation("turn" + state, false, 0, true);
		}
	}
}
