using UnityEngine;

/// <summary>
/// Makes animationsFollowing (by default this object's AnimationsFramework) mirror the animations
/// of a leader framework, like a torch or a sword that must play the hero's animation. The
/// leader is set in the inspector (the hero for the plug and for Grandpa's effort); when it is
/// not set, the nearest AnimationsFramework above this object is used (the spider's eyes). The
/// leader forwards its calls only while this component is enabled.
/// </summary>
public class AnimationFollower : MonoBehaviour
{
	public AnimationsFramework leader;
	public AnimationsFramework animationsFollowing;

	void Awake()
	{
		if (animationsFollowing == null)
		{
			animationsFollowing = GetComponent<AnimationsFramework>();
		}
	}

	void Start()
	{
		RegisterFollower();
	}

	public void RegisterFollower()
	{
		if (leader == null)
		{
			Transform t = transform.parent;
			while (t != null && leader == null)
			{
				leader = t.GetComponent<AnimationsFramework>();
				t = t.parent;
			}
		}
		leader.RegisterFollower(this);
	}
}
