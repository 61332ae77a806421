/*
 * Runs the gamma setup screen. A slider drag sets gamma, and with a gamepad LB and RB step it by
 * 0.1 within the slider's limits. Each change copies gamma into brightness and pushes both to the
 * main camera's colour effect. OK saves the values, marks gamma as set and exits to the title
 * screen.
 */
using UnityEngine;

public class scene_Gammascreen : SubGameScene
{
	private bool once = false;
	
	bool lbOld = false;
	bool rbOld = false;
	
	float brightness = 0.0f;
	float gamma = 1.0f;
	
	void Start()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);			
		
		// Hides the cursor for gamepad players, who adjust with LB and RB instead.
		if (UserInterfaceManager.playerUsingPad)
			CursorManager.showCursor = false;
		else
			CursorManager.showCursor = true;
	}
	
	public override void Logic()
	{
		if (UserInterfaceManager.playerUsingPad)
		{
			
			if (InputManager.clickDown)
			{
				OnOkButtonClicked();
			}

			
			// Compares with lbOld so a held button steps only once per press.
			if (InputManager.lb && !lbOld)
			{
				float value = gamma;
				items["Slider"].GetComponent<MainMenu_SliderStub>().CurrentValue = value;
				
				float num = value;
				// Steps down by 0.1 but never below the slider's minValue. For example, 1.0
				// becomes 0.9.
				num -=  0.1f;
				if (num < items["Slider"].GetComponent<MainMenu_SliderStub>().minValue)
				{
					num = items["Slider"].GetComponent<MainMenu_SliderStub>().minValue;
				}
				
				gamma = value = num;
				// Brightness stays equal to gamma; the value sent to the camera is computed from
				// gamma.
				brightness = gamma;
				
				
				Camera.main.GetComponent< CC_BrightnessContrastGamma>
				().gamma = gamma;
				
				Camera.main.GetComponent< CC_BrightnessContrastGamma>
				().brightness=
					Globals.CalculateBrightnessIOS(gamma);
				
				items["Slider"].GetComponent< MainMenu_SliderStub>
				().CurrentValue = gamma;
				
			}
			
			lbOld = InputManager.lb;
			
			if (InputManager.rb && !rbOld)
			{
				float value = gamma;
				items["Slider"].GetComponent<MainMenu_SliderStub>().CurrentValue = value;
				
				float num = value;
				// Steps up by 0.1 but never above the slider's maxValue. For example, 1.0 becomes
				// 1.1 if maxValue is at least 1.1.
				num +=  0.1f;
				if (num > items["Slider"].GetComponent<MainMenu_SliderStub>().maxValue)
				{
					num = items["Slider"].GetComponent<MainMenu_SliderStub>().maxValue;
				}
				
				gamma = value = num;
				brightness = gamma;
				

				Camera.main.GetComponent< CC_BrightnessContrastGamma>
				().gamma = gamma;
				
				Camera.main.GetComponent< CC_BrightnessContrastGamma>
				().brightness=
					Globals.CalculateBrightnessIOS(gamma);

				
				items["Slider"].GetComponent< MainMenu_SliderStub>
				().CurrentValue = gamma;
				
				
				
			}
		
			
			rbOld = InputManager.rb;
			
		}
	}
	
	public override void BeginToFadeIn()
	{
		base.BeginToFadeIn();
		
		Time.timeScale = 1;
	}
	
	protected override void FadeInCompleted() 
	{
		base.FadeInCompleted();
	}

	public override void AwakeScene()
	{
		items["ButtonOK"].GetComponent<MainMenu_Button>().onClicked += OnOkButtonClicked;
		items["Slider"].GetComponent<MainMenu_SliderStub>().onStubDragged += onSliderStubDragged;
		
		// The stored values are then replaced, so the screen always starts from brightness 0 and
		// gamma 1.
		brightness = PlayerPrefs.GetFloat("GameSettingsBrightness", brightness);
		gamma = PlayerPrefs.GetFloat("GameSettingsGamma", gamma);
		
		brightness=0.0f;
		gamma=1.0f;
	}
	
	public void OnOkButtonClicked()
	{
		// once stops a second click or button press from saving and exiting twice.
		if (!once)
		{
			once = true;
			
			// Save and exit
			PlayerPrefs.SetFloat("GameSettingsBrightness", brightness);
			PlayerPrefs.SetFloat("GameSettingsGamma", gamma);
			
			// scene_company checks this flag to skip the gamma screen on later launches.
			PlayerPrefs.SetInt("AlreadySetGamma", 1);
			
			GameSceneManager.StartExitToLevel("Titlescreen");
		}
	}
	
	public void onSliderStubDragged(float value)
	{

		brightness = gamma = value;
		
	Camera.main.GetComponent< CC_BrightnessContrastGamma>().gamma = gamma;
	
	Camera.main.GetComponent< CC_BrightnessContrastGamma>().brightness=
					Globals.CalculateBrightnessIOS(gamma);
		
	}
}
