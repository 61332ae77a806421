using UnityEngine;

/// <summary>
/// Scene 2 Return From Locker item
/// </summary>
public class item_1_02_B_ReturnFromLocker : AItem
{
	#region Unity handlers
	
	/// <summary>
	/// Callback for onClick event
	/// </summary>
	public void OnClick()
	{
		//Play locker reversed animation
		GameSceneManager.StartScene (GameSceneManager.mainScene, "locker_look_reverse");
	}
	#endregion
	
	#region Public flow methods
	
	/// <summary>
	/// Initialize item, invoked when the item is created
	/// </summary>
	public override void AwakeItem()
	{

	}
	
	/// <summary>
	/// Registers item's methods
	/// </summary>
	public override void RegisterItem()
	{
		//Set up onClick callback
		onClick += OnClick;
	}
	#endregion
}
