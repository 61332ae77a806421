/*
 * Wall sconce with no behaviour of its own: its awake and registration steps are empty.
 */
using UnityEngine;

/// <summary>
/// Item 2 04  sconce.
/// </summary>
public class item_2_04_Sconce : AItem {
					
	public item_2_04_Sconce() {
	}


	public override void AwakeItem()
	{
		
	}

	public override void RegisterItem() 
	{


	}

}
