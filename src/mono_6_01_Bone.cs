/*
 * Drives a bone prop that stays hidden until StartBone shows it and plays its one-shot fly
 * animation. An animation event during that flight switches the TV item to TurnedOn. boneShowed is
 * serialized, so after a load OnDeserialized replays the fly at a raised time scale to bring the
 * bone back to its end pose.
 */
using UnityEngine;
using System.Collections;

public class mono_6_01_Bone : MonoBehaviour
{
	private AnimationsFramework animations;

	[SerializeThis]
	private bool boneShowed = false;

	public void StartBone()
	{
		Globals.StartCoroutineWithCursorManagement(this, BoneFlySequenceCoroutine());
	}
	
	IEnumerator BoneFlySequenceCoroutine()
	{
		// The callback is registered before the animation starts so the turn_on_tv event can fire
		// during this flight.
		animations.AddEventCallback("turn_on_tv", TurnOnTVEvent);

		GetComponent<MeshRenderer>().enabled = true;
		animations.SetStartPose();
		animations.StartAnimation("fly", false, 0);

		// Set once the flight begins, so a save taken mid-flight still restores the bone.
		boneShowed = true;

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
	}

	private void TurnOnTVEvent()
	{
		// Reaches the TV through the main scene's items collection under the key "TV".
		GameSceneManager.mainScene.items["TV"].GetComponent<item_6_01_TV>().ChangeState(item_6_01_TV.State.TurnedOn);
	}

	void Awake()
	{
		animations = GetComponent<AnimationsFramework>();
	}

	void Start()
	{
		GetComponent<MeshRenderer>().enabled = false;
	}

	void Update()
	{
	}

	IEnumerator RestoreSequenceCoroutine()
	{
		float oldTimeScale = animations.GetTimeScale();
		// A time scale of 1000 makes the replayed flight finish almost at once. The previous scale
		// is put back after the wait.
		animations.SetTimeScale(1000);

		GetComponent<MeshRenderer>().enabled = true;
		animations.SetStartPose();
		animations.StartAnimation("fly", false, 0);

		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));

		animations.SetTimeScale(oldTimeScale);
	}

	void OnDeserialized()
	{
		if (boneShowed)
			StartCoroutine(RestoreSequenceCoroutine());
	}
}
