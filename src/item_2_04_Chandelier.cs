using UnityEngine;

/// <summary>
/// Placeholder item with no behaviour.
/// </summary>
public class item_2_04_Chandelier : AItem
{
	// (override) SSceneObject
	public override void AwakeItem() {}

	// (override) SSceneObject
	public override void RegisterItem()
	{
	}
}
