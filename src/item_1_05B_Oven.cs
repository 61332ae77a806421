/*
 * An oven that moves through a cake recipe as a state machine: Wait, the three ingredient states,
 * Flame, Cooked, Opened and OpenedEaten. Each entry handler plays the animation for that step; the
 * ingredient mixes use tracks 1 to 3 so they layer over track 0. Targeting it shows the oven
 * sub-scene until the cake is cooked; after that it opens the door and sends the chicken running.
 * isDeserializing lets a loaded game restore the visuals without replaying the cooking sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_05B_Oven : AItem
{
	public enum State
	{		
		Wait,
		AddEggs,
		AddFlour,
		AddLarvae,
		Flame,
		Cooked,
		Opened,
		OpenedEaten
	};

	[SerializeThis]
	private bool			isCakeBaked			= false;
	[DoNotSerialize]
	public bool				cookingInProgres	= false;
	[SerializeThis]
	private bool			flameOn				= false;
	private bool			isDeserializing		= false;
	/****/
	public void OnTarget ()
	{
		if ((State)GetState () == State.Cooked) {
			
			ChangeState (State.Opened);

		} else if ((State)GetState () != State.Opened) {

			LookIntoOven ();
		}
	}
	/****/
	public void LookIntoOven ()
	{
		GameSceneManager.StartSceneWithName ("Subroom_D_Oven");
	}
	/****/
	private IEnumerator Opened_Enter ()
	{
		Globals.soundSystem.PlayManual ("Oven_open_close", this.gameObject, 1, false);

		animations.StartAnimation ("open", false, 0);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (0));
		animations.StartAnimation ("open_loop", true, 0);
		npc_1_05B_Chicken chicken = scene.npcs ["Chicken"].GetComponent<npc_1_05B_Chicken>();
		chicken.ChangeState (npc_1_05B_Chicken.State.RunToOven);
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint10_oven_open");

		// The oven is disabled after the chicken has been sent toward it.
		Disable ();
		
	}
	/****/
	public override GameObject GetStandHelper ()
	{
		if ((State)GetState () == State.Cooked) {
			// Once the cake is cooked, the player walks to a separate helper for opening the door.
			return helpers ["StandHelperToOpen"];
		}
		return helpers ["StandHelper"];
	}
	/****/
	private void OpenedEaten_Enter ()
	{
		flameOn = false;
		Globals.soundSystem.StopManual ("Oven_pipe_low", null);
		Globals.soundSystem.StopManual ("Oven_pipe_high", null);
		animations.StartAnimation ("open_eaten", false, 0);
	}
	/****/
	private IEnumerator Cooked_Enter ()
	{
		// On a restore, the flag is cleared and the scripted sequence is skipped; RestoreCoroutine
		// sets the baked pose instead.
		if (isDeserializing == true) {
			isDeserializing = false;
			yield break;
		}

		cookingInProgres = true;
		CursorManager.showCursor = false;

		yield return new WaitForSeconds (2);
		// The coroutine waits one frame so the move has started before it polls moveSystem.moving.
		Globals.bulbBoy.StartMoveSystem (helpers ["CookHelper"].transform.position, true, true, null);
		yield return null;

		do {				
			yield return null;
		} while (Globals.bulbBoy.moveSystem.moving == true);
		// The player is made to face direction 1 after arriving, and the flip is applied to the
		// transform.
		Globals.bulbBoy.moveSystem.direction = 1;
		Globals.bulbBoy.moveSystem.UpdateFlipX(Globals.bulbBoy.transform);
		
		// If the player has died, the sequence stops after each wait instead of continuing.
		if (Globals.bulbBoy.dead == true)
			yield break;
		
		animations.StartAnimation ("bake_start", false, 2);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (2));
		if (Globals.bulbBoy.dead == true)
			yield break;

		Globals.bulbBoy.animations.StartAnimation ("laugh", false, 0);
		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		if (Globals.bulbBoy.dead == true)
			yield break;
		Globals.bulbBoy.animations.SetStartPose ();



		yield return new WaitForEndOfFrame ();

		CursorManager.showCursor = true;
		isCakeBaked = true;
		cookingInProgres = false;
		// isCakeBaked is set and the save is made only after the whole sequence has finished.
		Globals.SaveGame ("BakedCake");
	}
	/****/
	private void AddEggs_Enter ()
	{
		animations.StartAnimation ("eggs_mix", false, 1);
	}
	/****/
	private void AddFlour_Enter ()
	{
		animations.StartAnimation ("flour_mix", false, 2);
	}
	/****/
	private void AddLarvae_Enter ()
	{
		animations.StartAnimation ("larvae_mix", false, 3);
	}
	/****/
	private void Flame_Enter ()
	{
		flameOn = true;
		animations.StartAnimation ("flame_mix", true, 0);
		// The light flickers between 0.95 and 1.05 and fades in. OnDeserialized repeats this when
		// flameOn was saved as true.
		lightManager.StartShock (0.95f, 1.05f, 0);
		lightManager.StartFadeIn (0, iTween.EaseType.linear, 0);

	}
	/****/
	public override void AwakeItem ()
	{
		Initialize<State> ();
	}
	/****/
	public override void RegisterItem ()
	{
		// The oven light starts faded out until the Flame state turns it on.
		lightManager.StartFadeOut (0, iTween.EaseType.linear, 0);

		ChangeState (State.Wait);
		onTarget += OnTarget;
	}
	/****/
	private IEnumerator RestoreCoroutine ()
	{
		// bake_start is played sped up so the oven reaches its baked pose quickly after a load.
		SpeedUpAnimation ();
		animations.StartAnimation ("bake_start", false, 2);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (2));
		SlowDownAnimation ();
	}
	/****/
	private void OnDeserialized ()
	{
		isDeserializing = true;
		// The light effect itself is not saved, so it is restarted from the saved flameOn flag.
		if (flameOn == true) {
			lightManager.StartShock (0.95f, 1.05f, 0);
			lightManager.StartFadeIn (0, iTween.EaseType.linear, 0);

		}

		if ((State)GetState () == State.Cooked) {
			StartCoroutine (RestoreCoroutine ());
		} else {
			// If the state is not Cooked, the flag is cleared so it cannot make a later real
			// Cooked entry skip its sequence.
			isDeserializing = false;
		}
	}
}
