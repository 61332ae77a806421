/*
 * An exit item that returns to the main room with the mirror_reverse animation. OnExitScream is
 * called from the reflection's animation event. It exits only if the tap was not used properly,
 * starting the poopess scream and shortening the fade-out to 0.2 seconds for that one exit.
 */
using UnityEngine;

public class item_2_04A_ReturnFromMirror : AItem, IExitable
{
	item_2_04A_Tap tap;
	
	// Events ~~
	public void OnExit()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main", "mirror_reverse");
	}

	public void OnExitScream()
	{
		if (tap.tapUsedPropertly == false)
		{
			Globals.StartCoroutineWithCursorManagement(this, GameSceneManager.mainScene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>().ScreamSequenceCoroutine(false, "shake", 1.2f));
			
			float fadeTime = scene.fadeOutTime;
			scene.fadeOutTime = 0.2f;
			OnExit();
			// Restores the previous fade time, so later exits use the normal length.
			scene.fadeOutTime = fadeTime;
		}
	}
	
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		tap = scene.items["Tap"].GetComponent<item_2_04A_Tap>();
		/** Events */
		onClick += OnExit;
	}
}
