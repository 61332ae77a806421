/*
 * Tracks what lies in the nest and loops the matching animation. Each change resets the pose
 * first. An egg disables the hollow, a ball triggers a blocking save, and the nest is set empty
 * only on the scene's first visit.
 */
using UnityEngine;

public class item_1_04F_Nest : AItem
{
	public enum NestState {Empty, Egg, Ball}
	
	[HideInInspector]
	[SerializeThis]
	public NestState nestState;
	
	public void OnEggInNest ()
	{
		animations.SetStartPose();
		animations.StartAnimation("nest_egg", true, 0, true);
		nestState = NestState.Egg;

		scene.items["Hollow"].GetComponent<item_1_04F_Hollow>().Disable();
	}

	public void OnBallInNest()
	{
		animations.SetStartPose();
		animations.StartAnimation("nest_ball", true, 0, true);
		nestState = NestState.Ball;

		Globals.SaveGameWithBlocker(this, "BallInNest");
	}

	public void OnEmptyNest ()
	{
		animations.SetStartPose();
		animations.StartAnimation("nest_empty", true, 0, true);
		nestState = NestState.Empty;
	}

	public override void AwakeItem()
	{}
	
	public override void RegisterItem()
	{
		onSceneStart += OnSceneStart;
	}

	private void OnSceneStart()
	{
		if(scene.firstTime)
		{
			OnEmptyNest();
		}
	}
}
