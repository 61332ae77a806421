/*
 * Makes a hidden item appear now and then while the window subscene is current. A countdown of 15
 * to 20 seconds runs only while "Subroom_A_Window" is the active subscene. When it passes zero
 * with the item hidden, the item shows, plays its animation once, hides and sets an achievement.
 */
using UnityEngine;
using System.Collections;

public class item_1_02_A_PoopessGhost : AItem {
	
	float time;
	
	private void OnLogic(){
		if(GameSceneManager.actualSubScene == null || GameSceneManager.actualSubScene.name != "Subroom_A_Window"){
			return;
		}
		time -= Time.deltaTime;
		if(time < 0){
			if(!IsItemVisible()){
				// The timer is reset before the sequence starts, so the next wait counts from the
				// start of this appearance.
				RandomTimeToWait();
				StartCoroutine(ShowPoopessSequenceCoroutine());
			}
		}
	}
	
	private IEnumerator ShowPoopessSequenceCoroutine() {
		Show();
		animations.SetStartPose();
		animations.StartAnimation("animation");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		Hide();
		Globals.SetAchievement("ACHIEVEMENT_12_SHE_IS_COMING");
	}
	
	private void RandomTimeToWait() {
		time = Random.Range(15f, 20f);
	}
	
	private void OnSceneStart(){
		RandomTimeToWait();
	}
	
	public override void AwakeItem() {
	}
	
	public override void RegisterItem() {
		onSceneStart += OnSceneStart;
		onLogic += OnLogic;
		RandomTimeToWait();
		Hide();
	}
}
