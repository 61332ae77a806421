/*
 * On click, deletes the saves for the goToScene level and exits to it. The RepeatLevel pref is 0
 * during the StartExitToLevel call and is set to 1 afterwards.
 */
using UnityEngine;

public class item_6_01B_Illustration : AItem
{
    public string goToScene = string.Empty;

    private void OnClick()
    {
        Globals.DeleteSaveGamesFromLevel(goToScene);
        PlayerPrefs.SetInt("RepeatLevel", 0);
        GameSceneManager.StartExitToLevel(goToScene);
        PlayerPrefs.SetInt("RepeatLevel", 1);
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
