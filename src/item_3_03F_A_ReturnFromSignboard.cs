/*
 * Clicking this item starts the scene named Subroom_Main inside a cursor-managed coroutine, which
 * then waits a single frame before ending.
 */
using UnityEngine;
using System.Collections;

public class item_3_03F_A_ReturnFromSignboard : AItem {

	
	public void OnClick() {
		Globals.StartCoroutineWithCursorManagement(this, OnClickSequenceCoroutine());
	}
	
	private IEnumerator OnClickSequenceCoroutine() {
		
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
		
		yield return null;
		
	}	
	
	public override void AwakeItem() {}
	
	public override void RegisterItem() {
		onClick += OnClick;
	}
}
