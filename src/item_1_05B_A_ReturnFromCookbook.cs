/*
 * A clickable item that leaves the cookbook view: a click, run under Globals cursor management,
 * starts the "Subroom_Main" subscene.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_A_ReturnFromCookbook : AItem {
	#region Events
	public void OnClick() {
		Globals.StartCoroutineWithCursorManagement(this, OnClickSequenceCoroutine());
	}
	#endregion
	
	#region Scene Action Sequences
	IEnumerator OnClickSequenceCoroutine() {
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty); //Main
		yield return null;
	}
	#endregion
	
	#region Base Methods
	public override void AwakeItem() {
		
	}
	
	public override void RegisterItem() {
		onClick += OnClick;
	}
	#endregion
}
