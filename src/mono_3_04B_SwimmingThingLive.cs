/*
 * Loops liveAnimationName while the character is more than 4 XY units away and "idle" when closer.
 * The flag restarts an animation only when the character crosses that distance, not every frame.
 */
using UnityEngine;

public class mono_3_04B_SwimmingThingLive : MonoBehaviour
{
	public string liveAnimationName = "";
	bool liveAnimationPlaying = false;
	AnimationsFramework animations;
	
	void Awake ()
	{
		animations = GetComponent<AnimationsFramework>();
	}
	
	void Start ()
	{
		animations.StartAnimation ("idle", true);
	}
	
	void Update ()
	{
		float dist = Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, transform.position);
		
		if (dist > 4f)
		{
			if (!liveAnimationPlaying)
			{
				liveAnimationPlaying = true;
				animations.StartAnimation (liveAnimationName, true);
			}
		}
		else if (liveAnimationPlaying)
		{
			liveAnimationPlaying = false;
			animations.StartAnimation ("idle", true);
		}
	}
}
