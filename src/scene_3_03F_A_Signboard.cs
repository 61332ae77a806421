/*
 * Signboard sub-scene with no startup work and no per-frame logic.
 */
using UnityEngine;

public class scene_3_03F_A_Signboard : SubGameScene {
	
	private void Start() {
	}
	
	public override void Logic() {
		
		
	}
}
