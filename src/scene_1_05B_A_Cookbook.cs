/*
 * A cookbook subscene that only adds one step to the base behavior: after fading out, it waits a
 * frame and gives the bulb boy's light sprite the table's light material from the main scene.
 */
using UnityEngine;
using System.Collections;

public class scene_1_05B_A_Cookbook : SubGameScene {

	#region Scene Action Sequences
	void Start() {
	}
	#endregion
	
	#region Base Methods
	public override void Logic() {
	}
	
	public override void BeginToFadeIn() {
		base.BeginToFadeIn();
	}
	
	protected override void FadeInCompleted() {
		base.FadeInCompleted();
	}

	protected override void FadeOutCompleted(SubGameScene nextScene) {
		base.FadeOutCompleted(nextScene);
		StartCoroutine(HackWithMaterialSequenceCoroutine());
	}


	IEnumerator HackWithMaterialSequenceCoroutine() {
		yield return null;
		Globals.bulbBoy.lightManager.lightSprite.Material = GameSceneManager.mainScene.items["Table"].GetComponent<item_1_05B_Table>().bbLightTableMaterial;
	}

	#endregion
}
