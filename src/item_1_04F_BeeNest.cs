/*
 * When the stick touches the nest, plays the poke animation with the cursor hidden for half a
 * second. After a further 0.1 s it makes the bird flee from the bees, but only if the bird is
 * playing on_nest or on_nest_wait. The nest's flappy_comeback animation event calls the bird's
 * StopWaitingForBee.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_04F_BeeNest : AItem 
{

	public void EventOnStickTouch (){	
		StartCoroutine(PokeSequenceCoroutine());
	}
	
	IEnumerator PokeSequenceCoroutine(){
		
		CursorManager.showCursor = false;
		animations.StartAnimation("poke");
		yield return new WaitForSeconds(0.5f);
		CursorManager.showCursor = true;
		
		yield return new WaitForSeconds(0.1f);
		 
		npc_1_04F_Flappy flappy = (npc_1_04F_Flappy)scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>();
		if (flappy.animations.skeletonAnimation.AnimationName == "on_nest" ||
			flappy.animations.skeletonAnimation.AnimationName == "on_nest_wait") 
		{
            flappy.StartFearedByBees();
        }
		
		yield return null;
	}
		

	
	#region AItem
	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem () 
	{
	  	animations.AddEventCallback("flappy_comeback", scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>().StopWaitingForBee);
	}
	
	#endregion
}
