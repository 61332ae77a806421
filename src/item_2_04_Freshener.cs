/*
 * Air freshener button. Targeting plays the hero's button_press animation, whose event callback
 * starts the freshener's own use animation. That animation's poopess_confused event then calls
 * Poopess's ConfusedByFreshener. OnUse always returns false, so no inventory item is accepted
 * here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;


public class item_2_04_Freshener : AItem {



	void OnLogic() 
	{		


	
	}



	IEnumerator TargetSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("button_press");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
	}


	IEnumerator PressSequenceCoroutine()
	{
		animations.StartAnimation("use");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
	}


	void ButtonPressEvent()
	{
		Globals.StartCoroutineWithCursorManagement(this, PressSequenceCoroutine());
	}






	public void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}



	public bool OnUse(AItem targetItem)
	{
			

		return false;
	}




	public override void AwakeItem()
	{
		
	}






	public override void RegisterItem() 
	{

		// animations
		Globals.bulbBoy.animations.AddEventCallback("button_press", ButtonPressEvent);
		// The Poopess component is looked up once here, so the callback stays bound to the
		// component found at registration.
		animations.AddEventCallback("poopess_confused", scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>().ConfusedByFreshener);


		onTarget += OnTarget;

		onLogic += OnLogic;
	}
}
