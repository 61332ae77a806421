/*
 * Window subscene with empty logic that fades in with the base behavior.
 */
using UnityEngine;

public class scene_1_02_A_Window : SubGameScene {
	
	void Start () {
	}
	
	public override void Logic() {
	}
	
	public override void BeginToFadeIn() {
		base.BeginToFadeIn();
	}
}
