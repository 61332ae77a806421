// Replacement of the Spine plug-in's skeleton data, written from the game's calls: the table of animations (duration, events) per skeleton, in place of the missing art.
using System;
using System.Collections.Generic;
using System.Globalization;
using Spine;
using UnityEngine;

/// <summary>
/// Skeleton data by skeleton name (the name of the GameObject that carries the SkeletonRenderer), read from the shipped
/// Resources file "Skeletons": a line per animation, "skeleton animation length [event time]...". Any animation not
/// there is accepted with duration 0 and no events. A test may define more.
/// </summary>
public static class SkeletonTable
{
	static Dictionary<string, SkeletonData> skeletons;

	static SkeletonTable()
	{
		Clear();
	}

	/// <summary>
	/// Defines (or redefines) one animation of a skeleton: its duration and its events as pairs of event name and
	/// time in seconds, e.g. Define("spine_bulbboy", "key_take", 1.2f, "key_add_inventory", 0.8f). Events at the same
	/// time keep their order.
	/// </summary>
	public static void Define(string skeletonName, string animationName, float duration, params object[] eventNameAndTimePairs)
	{
		Spine.Animation animation = new Spine.Animation(animationName, duration);
		for (int i = 0; i + 1 < eventNameAndTimePairs.Length; i += 2)
		{
			Spine.Event e = new Spine.Event(new EventData((string)eventNameAndTimePairs[i]), Convert.ToSingle(eventNameAndTimePairs[i + 1]));
			int at = animation.events.Count;
			while (at > 0 && animation.events[at - 1].Time > e.Time) at--;
			animation.events.Insert(at, e);
		}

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
	/// Forgets what tests defined and reads the shipped data again (skeletons built before keep the data they have).
	/// </summary>
	public static void Clear()
	{
		skeletons = new Dictionary<string, SkeletonData>();
		TextAsset file = Resources.Load<TextAsset>("Skeletons");
		if (file == null) return;
		foreach (string line in file.text.Split('\n'))
		{
			string[] w = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length < 3 || w[0].StartsWith("#")) continue;
			object[] events = new object[w.Length - 3];
			for (int i = 3; i < w.Length; i++)
				events[i - 3] = (i % 2 == 0) ? (object)float.Parse(w[i], CultureInfo.InvariantCulture) : w[i];
			Define(w[0], w[1], float.Parse(w[2], CultureInfo.InvariantCulture), events);
		}
	}
}
