/*
 * A click returns to the Subroom_Main sub-scene with the "hide_reverse" argument, run as a
 * coroutine under cursor management.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_C_ReturnFromFridge : AItem {


	public void OnClick()
	{
		// return back to main scene
		Globals.StartCoroutineWithCursorManagement(this, OnClickSequenceCoroutine());
	}


	private IEnumerator OnClickSequenceCoroutine()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main", "hide_reverse");
		yield return null;
	}


	public override void AwakeItem()
	{

	}


	public override void RegisterItem()
	{
		onClick += OnClick;
	}
}
