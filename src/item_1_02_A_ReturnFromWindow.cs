/*
 * Clicking this item starts the main scene again, passing "window_look_reverse" to the scene
 * start.
 */
using UnityEngine;

public class item_1_02_A_ReturnFromWindow : AItem {
	
	private void OnClick(){
		GameSceneManager.StartScene(GameSceneManager.mainScene, "window_look_reverse");
	}
	
	public override void AwakeItem() {
	}
	
	public override void RegisterItem() {
		onClick += OnClick;
	}
}
