/*
 * Floor item whose stand point follows the click: GetStandHelper moves the StandHelper to the 3D
 * mouse position and gives it an x scale of 1 when it lies right of the hero, -1 otherwise.
 */
using UnityEngine;




public class item_2_04_Ground : AItem {

	/// <summary>
	/// Reused scale vector; only x is changed, so y and z stay 1.
	/// </summary>
	Vector3 s = new Vector3(1, 1, 1);
	public item_2_04_Ground() {
	}


	public override GameObject GetStandHelper() {
		var standHelper = helpers["StandHelper"];
		standHelper.transform.position = InputManager.mousePosition3D;

		s.x = (standHelper.transform.position.x > Globals.bulbBoy.transform.position.x) ? 1.0f : (-1.0f);
		standHelper.transform.localScale = s;

		return standHelper;
	}


	// LIFECYCLE ─────────────────────────────────────────────────────────────



	public override void AwakeItem()
	{
		
	}



	public override void RegisterItem() 
	{
	}

}
