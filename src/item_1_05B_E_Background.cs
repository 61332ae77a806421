/*
 * Plays the eating cutscene's background animation. StartIntroCoroutine starts the eat loop as its
 * own coroutine, then plays random particle overlays until their total time reaches eatLoopTime.
 * It then clears eating, which ends the loop with eat_finish. After 4 seconds it sets the main
 * scene's door to ToOpen and returns to the main scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class item_1_05B_E_Background : AItem
{
	public float	eatLoopTime = 1.5f;
	public bool		eating		= true;

	/****/
	private void OnLogic ()
	{
	}
    /****/
	public override void AwakeItem ()
	{
	}
	/****/
	public override void RegisterItem ()
	{
	}
	/****/
	public IEnumerator EatLoopCoroutine ()
	{
		eating = true;
		// The eating flag is checked only after each full eat_loop pass, so the finish animation
		// waits for the current pass to end.
		do
		{
			animations.StartAnimation ("eat_loop", true, 1);
			yield return new WaitForSeconds (animations.DurationToAnimationEnd (1));
		} while(eating);
		animations.StartAnimation ("eat_finish", true, 1);
		yield return new WaitForSeconds (animations.DurationToAnimationEnd (1));
	}
	/****/
	public IEnumerator StartIntroCoroutine ()
	{
		animations.StartAnimation("sweet_eyes_mix", true, 0);
		animations.StartAnimation("eat_start", false, 1);

		yield return new WaitForSeconds (animations.DurationToAnimationEnd (1));
		StartCoroutine( EatLoopCoroutine() );

		float time = 0;
		do {
			// Random.Range with integers excludes the upper bound, so the suffix is 1, 2 or 3.
			string animationName = "particle_mix" + UnityEngine.Random.Range (1, 4);
			animations.StartAnimation (animationName, false, 2);
			float duration = animations.DurationToAnimationEnd (2);
			time += duration;
			yield return new WaitForSeconds (duration);
		} while(time < eatLoopTime);
		eating = false;

		yield return new WaitForSeconds (4);

		GameSceneManager.mainScene.items["Door"].GetComponent<item_1_05B_Door>().ChangeState( item_1_05B_Door.State.ToOpen);
		GameSceneManager.StartScene (GameSceneManager.mainScene, "eat_chicken_reverse");
	}
    
}
