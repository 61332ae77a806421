/*
 * Controls the chicken item. At registration it starts its two aroma animations 0.4 s apart, so
 * the two loops run out of step. On request it enables a bone follower, obtained through
 * Globals.UpdateBoneFollower, that is tied to the helper_chicken bone of the
 * spine_1_04F_grandpa_mothdog skeleton. It then plays the one-shot steal_chicken_begin animation
 * and, once that ends, loops steal_chicken_loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_04F_Chicken : AItem, ILogic
{
	GameObject aromat1, aromat2;
	
	#region ILogic
	public void OnLogic()
	{
	}
	#endregion

    public void StartStealChickenSequenceCoroutine() 
    {
        Globals.StartCoroutineWithCursorManagement(this, StealChickenSequenceCoroutine());
    }
	IEnumerator StealChickenSequenceCoroutine(){
        Globals.UpdateBoneFollower(gameObject, "spine_1_04F_grandpa_mothdog", "helper_chicken").enabled = true;

		animations.StartAnimation("steal_chicken_begin", false);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("steal_chicken_loop", true);
		
        yield return null;
	}

    IEnumerator AromaAnimationSequenceCoroutine(){
		aromat1.GetComponent<AnimationsFramework>().StartAnimation("animation", true);
		yield return new WaitForSeconds(0.4f);
        aromat2.GetComponent<AnimationsFramework>().StartAnimation("animation", true);
        yield return null;
    }
	
	#region AItem
	public override void AwakeItem()
	{
		aromat1 = meshes["spine_1_04F_chicken_aroma1"];
		aromat2 = meshes["spine_1_04F_chicken_aroma2"];
	}
	
	public override void RegisterItem () 
	{

        StartCoroutine(AromaAnimationSequenceCoroutine());
		
		onLogic += OnLogic;

	}
	
	#endregion
}
