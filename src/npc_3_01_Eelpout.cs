/*
 * Eelpout npc with no setup of its own; scene_3_01_Main drives it.
 */
using UnityEngine;

public class npc_3_01_Eelpout : AItem {

	public override void AwakeItem() {
	}
	
	public override void RegisterItem() {
	}
}
