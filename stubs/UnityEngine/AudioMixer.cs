// Plain stand-in for the Unity engine, written from the game's calls: the audio mixer, its groups and snapshots (placeholders; nothing is mixed).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	/// A placeholder mixer: the asset is missing, so a group or snapshot the game asks for by a name it does not have yet is
	/// made then (every mixer starts with the group "Master").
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

		/// The groups whose names contain the text, the one of exactly that name first (made if missing).
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			AudioMixerGroup exact = null;
			foreach (AudioMixerGroup g in groups)
			{
				if (g.name == subPath)
					exact = g;
			}
			if (exact == null)
				exact = AddGroup(subPath);
			List<AudioMixerGroup> found = new List<AudioMixerGroup>();
			found.Add(exact);
			foreach (AudioMixerGroup g in groups)
			{
				if (g != exact && g.name.Contains(subPath))
					found.Add(g);
			}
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
