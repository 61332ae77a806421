/*
 * A gas pipe runs one loop per frame. The loop reads the gas switch and temperature knob, sets
 * flameLevel and drives the light, the pipe animation and the looping sounds while the oven
 * sub-scene is shown. The flame is lit only through FlameTurnOn, which succeeds just while the
 * switch is held on. The loop ends for good once the chicken reaches Eat. The indicator and the
 * oven scene read flameLevel, and the oven scene starts cooking at level 2.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_D_GasPipe : AItem
{

	[SerializeThis]
	public int flameLevel;

	[SerializeThis]
	private item_1_05B_D_GasSwitch.State gasState;
	[SerializeThis]
	private item_1_05B_D_TemperatureKnob.State temperatureState;

	[SerializeThis]
	public bool flameTurnOn = false;


	public void OnClick ()
	{
		Globals.bulbBoy.BetterNot(this);
	}
	
	
	private void OnLogic () {
		
	}


	private IEnumerator GasSequenceCoroutine()
	{
		string gasOrFlame = string.Empty;

		// The light starts faded out, with a flicker between 0.925 and 1.075.
		lightManager.StartFadeOut(0.0f, iTween.EaseType.linear, 0.0f);
		lightManager.StartShock(0.925f, 1.075f);

		npc_1_05B_Chicken chicken = GameSceneManager.mainScene.npcs["Chicken"].GetComponent<npc_1_05B_Chicken>();

		while (true) {
			gasState = (item_1_05B_D_GasSwitch.State)scene.items["GasSwitch"].GetComponent<item_1_05B_D_GasSwitch>().GetState();
			temperatureState = (item_1_05B_D_TemperatureKnob.State)scene.items["TemperatureKnob"].GetComponent<item_1_05B_D_TemperatureKnob>().GetState();
			bool flameChange = false;
			string lowOrHigh;
			// flameLevel is set from the knob on every pass: 2 for High, 1 otherwise. It is reset
			// to 0 only in the oven branch while there is no flame.
			if (temperatureState == item_1_05B_D_TemperatureKnob.State.High) {
				if (flameLevel != 2) flameChange = true;
				lowOrHigh = "high";
				flameLevel = 2;
			} else {
				if (flameLevel != 1) flameChange = true;
				lowOrHigh = "low";
				flameLevel = 1;
			}

			// The light is rescaled only on a level change. For example, before the flame the oven
			// branch sets the level to 0. After FlameTurnOn, the next pass with the knob Low goes
			// from 0 to 1, so the light fades in at scale 12.
			if (flameTurnOn && flameChange) {
				if (flameLevel == 1) {
					lightManager.StartFadeIn(0.0f, iTween.EaseType.linear, 0.0f);
					lightManager.StartScale(12.0f, 0.0f);
				} else if (flameLevel == 2) {
					lightManager.StartFadeIn(0.0f, iTween.EaseType.linear, 0.0f);
					lightManager.StartScale(20.0f, 0.0f);
				}
			}

			if ((npc_1_05B_Chicken.State)chicken.GetState() == npc_1_05B_Chicken.State.Eat) {
				yield break;
			}

			if (GameSceneManager.actualSubScene is scene_1_05B_D_Oven) { 
				bool animOn = false;
				if (flameTurnOn) {
					animOn = true;
					gasOrFlame = "flame";

					// Each check stops the other loop, so only one pipe sound plays. The
					// IsPlayingManual test keeps the sound from restarting every frame.
					if (flameLevel == 1 && !Globals.soundSystem.IsPlayingManual("Oven_pipe_low"))	{ 
						Globals.soundSystem.PlayManual("Oven_pipe_low");
						Globals.soundSystem.StopManual("Oven_pipe_high");
					}
					if (flameLevel == 2 && !Globals.soundSystem.IsPlayingManual("Oven_pipe_high")) { 
						Globals.soundSystem.PlayManual("Oven_pipe_high");
						Globals.soundSystem.StopManual("Oven_pipe_low");
					}
				} else {
					// With no flame the level is 0, so the next pass counts as a change.
					flameLevel = 0;
					if (gasState == item_1_05B_D_GasSwitch.State.TurnOn) {
						animOn = true;
						gasOrFlame = "gass";
					}
				}

				if (animOn) {
					// Builds names such as "high_flame" or "low_gass".
					animations.StartAnimation(lowOrHigh + "_" + gasOrFlame, false, 0, true);
					yield return new WaitForSeconds(animations.DurationToAnimationEnd());
					
					// Resets the pose after the gas animation if the switch has been released and
					// there is no flame.
					if (gasState == item_1_05B_D_GasSwitch.State.TurnOff && flameLevel == 0) {
						animations.SetStartPose();
					}
				}
			}
			
			yield return null;
		}
	}


	/// <summary>
	/// Returns false unless the switch is in TurnOn. On success it lights the flame, disables the
	/// switch and this pipe, puts the oven in Flame and clears the matches hint.
	/// </summary>
	public bool FlameTurnOn()
	{
		if ((item_1_05B_D_GasSwitch.State)scene.items["GasSwitch"].GetComponent<item_1_05B_D_GasSwitch>().GetState() == item_1_05B_D_GasSwitch.State.TurnOn) {
			flameTurnOn = true;
			scene.items["GasSwitch"].GetComponent<item_1_05B_D_GasSwitch>().Disable();
			GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>().ChangeState(item_1_05B_Oven.State.Flame);
			Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint09_use_matches");
			Disable();

			return true;
		}

		return false;
	}


	public override void AwakeItem()
	{	
		
	}
	
	
	public override void RegisterItem()
	{
		StartCoroutine(GasSequenceCoroutine());
		onLogic += OnLogic;

		onClick += OnClick;

		flameLevel	= 0;
	}
}
