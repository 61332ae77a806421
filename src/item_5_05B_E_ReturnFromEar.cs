/// <summary>
/// Clickable item that sends the player back to the Subroom_A_Inside scene. Before starting that
/// scene it sets the scene's fromEar flag and resets the bulb boy to his start pose.
/// </summary>
public class item_5_05B_E_ReturnFromEar : AItem
{
	private void OnClick()
	{
		scene_5_05B_A_Inside component = GameSceneManager.GetSceneWithName("Subroom_A_Inside").GetComponent<scene_5_05B_A_Inside>();
		component.fromEar = true;
		Globals.bulbBoy.animations.SetStartPose();
		GameSceneManager.StartScene(component, string.Empty);
	}

	public override void AwakeItem()
	{
	}

	public override void RegisterItem()
	{
		this.onClick += new AItem.DelegateOnClick(this.OnClick);
	}
}
