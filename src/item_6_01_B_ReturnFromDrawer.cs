/*
 * Leaves the drawer close-up. It clears the pref for starting inside the drawer, puts the player
 * at the drawer's StandHelper and faces them by that helper's x scale. Then it restarts the main
 * scene with the drawer_reach_reverse animation.
 */
using UnityEngine;
using System;

public class item_6_01_B_ReturnFromDrawer : AItem
{
    private void OnClick()
    {
        PlayerPrefs.SetInt("Scene6_01ShouldStartInsideDrawer", 0);
        Transform helper = GameSceneManager.mainScene.items["Drawer"].GetComponent<item_6_01_Drawer>().helpers["StandHelper"].transform;
        Globals.bulbBoy.transform.position = helper.position;
        // Math.Sign turns the helper's x scale into a direction: a mirrored helper with scale -1
        // gives -1, a scale of 1 gives 1, and a zero scale gives 0.
        Globals.bulbBoy.moveSystem.direction = Math.Sign(helper.localScale.x);
        GameSceneManager.StartScene(GameSceneManager.mainScene, "drawer_reach_reverse");
    }

	#region Standard methods

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        onClick += OnClick;
    }
	#endregion Standard methods
}
