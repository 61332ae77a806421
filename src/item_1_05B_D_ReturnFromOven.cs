/*
 * A click returns to the Subroom_Main sub-scene. It passes string.Empty where the fridge's return
 * passes "hide_reverse".
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_D_ReturnFromOven : AItem {

	public void OnClick()
	{
		// return back to main scene
		Globals.StartCoroutineWithCursorManagement(this, OnClickSequenceCoroutine());
	}


	private IEnumerator OnClickSequenceCoroutine()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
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
