/*
 * Sets up the TV subroom. Start collects every item with a button component and builds the TV set
 * from the movie, the buttons, the plug and an on state. It then restarts the set on the current
 * button's channel. BeginToFadeIn calls SetManualAtPoint for the three channel sounds and clears
 * the main scene's soundsTVHelper.
 */
using UnityEngine;
using System.Linq;

class scene_0_01A_TV : SubGameScene
{
    // TV
    public struct_0_01A_TVSet tvSet;

	void Start() 
	{
        // Buttons keep the items dictionary's order. The TV set's constructor picks index 1 as the
        // initial button.
        var buttonsList = items.Where(pair => pair.Value.GetComponent<item_0_01A_Button>() != null).ToDictionary(p => p.Key, p => p.Value.GetComponent<item_0_01A_Button>());
        item_0_01A_Button[] buttons = buttonsList.Values.ToArray();
        item_0_01A_Movie movie = items["Movie"].GetComponent<item_0_01A_Movie>();
        item_0_01A_Plug plug = items["Plug"].GetComponent<item_0_01A_Plug>();
        tvSet = new struct_0_01A_TVSet(movie, buttons, plug, true);
        // The constructor already restarts through the CurrentPressedButton setter, so this runs
        // restart a second time.
        tvSet.restart(true);
	}

	public override void AwakeScene()
	{
    }

    public override void OnRestarted()
    {
    }

	public override void Logic()
	{
	}
    
	public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
        Globals.soundSystem.SetManualAtPoint ("tvb1_alien");
        Globals.soundSystem.SetManualAtPoint ("tvb2_he-man");
        Globals.soundSystem.SetManualAtPoint ("tvb3_ringu");
        GameSceneManager.mainScene.GetComponent<scene_0_01_Main> ().soundsTVHelper = null;
    }
}
