/*
 * Plays the head animation in the upper hollow with a light that swells and then fades. It also
 * routes this object's own animation events to the egg, ball and bee nest items, so their fall and
 * poke reactions fire on the matching frames.
 */
using UnityEngine;
using System.Collections;

public class item_1_04F_UpperHollow : AItem
{
	public override void AwakeItem()
	{}

	public void StartHeadAnimation()
	{
		Globals.StartCoroutineWithCursorManagement(this, HeadAnimationSequenceCoroutine());
	}
	private IEnumerator HeadAnimationSequenceCoroutine()
	{
		float fadeTime = 0.5f;

		animations.StartAnimation("use_head", false, 0, true);
		lightManager.StartFadeIn();
		lightManager.StartScale(10, fadeTime);

		// Leaves fadeTime for the shrink. For example, in a 2 s animation the light stays at scale
		// 10 for 1.5 s and then shrinks to 0 during the last 0.5 s.
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0) - fadeTime);

		lightManager.StartScale(0f, fadeTime);

		yield return new WaitForSeconds(fadeTime);

		lightManager.StartFadeOut();

	}

	public override void RegisterItem ()
	{
		// Starts scaled to 0 and faded out, so no light shows until StartHeadAnimation runs.
		lightManager.StartScale(0);
		lightManager.StartFadeOut();

		animations.AddEventCallback("remove_egg", scene.items["Egg"].GetComponent<item_1_04F_Egg>().OnFallFromTheBranch);
		animations.AddEventCallback("remove_egg2", scene.items["Egg"].GetComponent<item_1_04F_Egg>().OnFallFromTheNest);

		animations.AddEventCallback("remove_ball", scene.items["Ball"].GetComponent<item_1_04F_Ball>().OnFallFromTheBranch);
		animations.AddEventCallback("remove_ball2", scene.items["Ball"].GetComponent<item_1_04F_Ball>().OnFallFromTheNest);

		animations.AddEventCallback("poke_stick", scene.items["BeeNest"].GetComponent<item_1_04F_BeeNest>().EventOnStickTouch);
	}
}
