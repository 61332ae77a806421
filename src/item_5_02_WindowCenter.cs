/*
 * Both required overrides are empty, so this item has only the base AItem behaviour.
 */
using UnityEngine;

public class item_5_02_WindowCenter : AItem
{
	public override void AwakeItem() {
	}

	public override void RegisterItem() {
	}
}
