/*
 * Shares the bulb boy's AnimationsFramework through a static field. It wires two events on that
 * framework: "transistor_to_socket" calls the main room Transistor's TransistorInEvent, and
 * "button_pressed" calls the VacuumSwitch. The bulb boy's light gets the same StartScale calls on
 * entry and exit as the medkit scene.
 */
using UnityEngine;

public class scene_5_02_Vacuum : SubGameScene
{
	public static AnimationsFramework bulbBoyAnimations;
	
	void Start()
	{
		// Because the field is static, the lookup and both callbacks happen only while it is still
		// null, which keeps them from being registered twice.
		if (bulbBoyAnimations == null)
		{
			bulbBoyAnimations = GameObject.Find("spine_5_02_B_bulbboy").GetComponent<AnimationsFramework>();
			// Reaches into the main subroom for its Transistor item, so that scene must exist by
			// the time this runs.
			bulbBoyAnimations.AddEventCallback("transistor_to_socket", 	GameSceneManager.GetSceneWithName("Subroom_Main").items["Transistor"].GetComponent<item_5_02_Transistor>().TransistorInEvent);
			bulbBoyAnimations.AddEventCallback("button_pressed", 		items["VacuumSwitch"].GetComponent<item_5_02_VacuumSwitch>().ButtonPressedEvent);
		}
	}
	
	public override void BeginToFadeIn()
	{
		base.BeginToFadeIn();
		Globals.bulbBoy.lightManager.StartScale(11, 11, 0.5f);
	}
	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
	}
	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		Globals.bulbBoy.lightManager.StartScale(11, 3, 0.5f);
		base.FadeOutCompleted(nextScene);
	}
	public override void OnRestarted()
	{
	}
	
	public override void Logic()
	{
	}
}
