// Plain stand-in for the Unity engine, written from the game's calls: the audio mixer, its groups and snapshots (placeholders; nothing is mixed).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	/// A placeholder mixer: the asset is missing, so a group or snapshot the game asks for that does not exist yet is made
	/// then (every mixer starts with the group "Master").
	public class AudioMixer : Object
	{
		readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
		readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
		internal AudioMixerSnapshot currentSnapshot;
		internal float transitionTime;

		public AudioMixer()
		{
			AddGroup("Master");
		}

		AudioMixerGroup AddGroup(string groupName)
		{
			AudioMixerGroup g = new AudioMixerGroup();
			g.name = groupName;
			g.mixer = this;
			groups.Add(g);
			return g;
		}

		/// The groups whose names contain the text.
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			List<AudioMixerGroup> found = new List<AudioMixerGroup>();
			foreach (AudioMixerGroup g in groups)
			{
				if (g.name.Contains(subPath))
					found.Add(g);
			}
			if (found.Count == 0)
				found.Add(AddGroup(subPath));
			return found.ToArray();
		}

		public AudioMixerSnapshot FindSnapshot(string name)
		{
			foreach (AudioMixerSnapshot s in snapshots)
			{
				if (s.name == name)
					return s;
			}
			AudioMixerSnapshot snapshot = new AudioMixerSnapshot();
			snapshot.name = name;
			snapshot.mixer = this;
			snapshots.Add(snapshot);
			return snapshot;
		}
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixer mixer;
	}

	public class AudioMixerSnapshot : Object
	{
		internal AudioMixer mixer;

		/// Makes this the mixer's current snapshot (recorded with the transition time).
		public void TransitionTo(float timeToReach)
		{
			mixer.currentSnapshot = this;
			mixer.transitionTime = timeToReach;
		}
	}
}
