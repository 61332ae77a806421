/*
 * Each click on the tap plays use_tap. If the mirror scene's waterProgress is above 1, the click
 * triggers WaterSplash and records success in the saved tapUsedPropertly. ReturnFromMirror reads
 * that flag, and each scene start clears it.
 */
using System.Collections;
using UnityEngine;

public class item_2_04A_Tap : AItem
{
	[SerializeThis]
	public bool tapUsedPropertly;
	
	// Logic ~~
	private void OnLogic()
	{
	}
	
	
	// Events ~~
	private IEnumerator TapSequenceCoroutine()
	{
		animations.StartAnimation("use_tap", false, 0, true);

		// Above 1 only when all three 0.34 shares are counted (1.02), i.e. valve open, pipe at 3
		// and cutout not closed.
		if (scene_2_04A_Mirror.waterProgress > 1f)
		{
			scene.gameObject.GetComponent<scene_2_04A_Mirror>().WaterSplash();
			tapUsedPropertly = true;
		}
		yield return null;
	}
	
	public void OnClick()
	{
		StartCoroutine(TapSequenceCoroutine());
	}

	public void OnStart()
	{
		tapUsedPropertly = false;
	}
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		/** Events */
		onClick += OnClick;

		/** Logic */
		onLogic += OnLogic;
		onSceneStart += OnStart;
	}
}
