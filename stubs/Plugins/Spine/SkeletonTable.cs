// Replacement of the Spine plug-in's skeleton data, written from the game's calls: the table of animations (duration, events) per skeleton, in place of the missing art.
using System;
using System.Collections.Generic;
using Spine;

/// <summary>
/// Skeleton data by skeleton name (the name of the GameObject that carries the SkeletonRenderer). Blank by default:
/// every animation name is accepted with duration 0 and no events. The host or a test defines the animations it needs.
/// </summary>
public static class SkeletonTable
{
	static Dictionary<string, SkeletonData> skeletons = new Dictionary<string, SkeletonData>();

	/// <summary>
	/// Defines (or redefines) one animation of a skeleton: its duration and its events as pairs of event name and
	/// time in seconds, e.g. Define("spine_bulbboy", "key_take", 1.2f, "key_add_inventory", 0.8f).
	/// </summary>
	public static void Define(string skeletonName, string animationName, float duration, params object[] eventNameAndTimePairs)
	{
		Spine.Animation animation = new Spine.Animation(animationName, duration);
		for (int i = 0; i + 1 < eventNameAndTimePairs.Length; i += 2)
		{
			EventData data = new EventData((string)eventNameAndTimePairs[i]);
			animation.events.Add(new Spine.Event(data, Convert.ToSingle(eventNameAndTimePairs[i + 1])));
		}
		animation.events.Sort(delegate(Spine.Event x, Spine.Event y) { return x.Time.CompareTo(y.Time); });

		SkeletonData skeleton = Get(skeletonName);
		skeleton.animations.RemoveAll(delegate(Spine.Animation a) { return a.name == animationName; });
		skeleton.animations.Add(animation);
	}

	/// <summary>
	/// The data of that skeleton (made blank on first use).
	/// </summary>
	public static SkeletonData Get(string skeletonName)
	{
		SkeletonData data;
		if (!skeletons.TryGetValue(skeletonName, out data))
		{
			data = new SkeletonData(skeletonName);
			skeletons[skeletonName] = data;
		}
		return data;
	}

	/// <summary>
	/// Forgets every definition (skeletons built before keep the data they have).
	/// </summary>
	public static void Clear()
	{
		skeletons = new Dictionary<string, SkeletonData>();
	}
}
