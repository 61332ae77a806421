/*
 * A shelf subscene that plays the cupboard-opening sound as fade-in starts and the closing sound
 * as fade-out starts, each after the base call.
 */
using UnityEngine;

public class scene_1_05B_B_Shelf : SubGameScene {

	#region Scene Action Sequences
	void Start() {
	}
	#endregion
	
	#region Base Methods
	public override void Logic() {
	}
	
	public override void BeginToFadeIn() {
		base.BeginToFadeIn();
		Globals.soundSystem.PlayManual("Open_kitchen_cuppboard");
	}

	public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim) {
		base.BeginToFadeOut(nextScene, bbReverseAnim);
		Globals.soundSystem.PlayManual("Close_kitchen_cuppboard");
	}
	
	protected override void FadeInCompleted() {
		base.FadeInCompleted();
	}
	#endregion
}
