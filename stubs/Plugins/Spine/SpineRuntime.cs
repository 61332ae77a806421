// Replacement of the Spine runtime plug-in (spine-csharp), written from the game's calls: skeleton data, bones, events and the animation state.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class EventData
	{
		public string name;

		public EventData(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}

	/// <summary>
	/// A keyed event of an animation: its data and its time in the animation.
	/// </summary>
	public class Event
	{
		EventData data;
		float time;

		public Event(EventData data, float time)
		{
			this.data = data;
			this.time = time;
		}

		public EventData Data
		{
			get { return data; }
		}

		public float Time
		{
			get { return time; }
		}
	}

	public class Animation
	{
		public string name;
		float duration;
		internal readonly List<Event> events = new List<Event>();

		public Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}

		public float Duration
		{
			get { return duration; }
		}
	}

	/// <summary>
	/// The animations of one skeleton. Art is missing, so any name is accepted: an animation not in the table
	/// (<see cref="SkeletonTable"/>) is made on first use with duration 0 and no events, and kept.
	/// </summary>
	public class SkeletonData
	{
		public string name;
		public List<Animation> animations = new List<Animation>();

		public SkeletonData(string name)
		{
			this.name = name;
		}

		public Animation FindAnimation(string animationName)
		{
			foreach (Animation a in animations)
			{
				if (a.name == animationName)
				{
					return a;
				}
			}
			Animation blank = new Animation(animationName, 0f);
			animations.Add(blank);
			return blank;
		}
	}

	/// <summary>
	/// A bone. The art's setup pose is missing, so every bone starts at the skeleton's origin, unrotated, scale 1.
	/// </summary>
	public class Bone
	{
		public string name;
		public float x;
		public float y;
		public float rotation;
		public float scaleX = 1f;
		public float scaleY = 1f;

		public Bone(string name)
		{
			this.name = name;
		}

		internal void SetToSetupPose()
		{
			x = 0f;
			y = 0f;
			rotation = 0f;
			scaleX = 1f;
			scaleY = 1f;
		}
	}

	public class Skeleton
	{
		public SkeletonData data;
		public float r = 1f;
		public float g = 1f;
		public float b = 1f;
		public float a = 1f;
		readonly List<Bone> bones = new List<Bone>();
		/// The renderer this skeleton was built for (a copy made by Instantiate must build its own).
		internal object owner;

		public Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		/// <summary>
		/// The bone of that name; made on first use, as the art that would list the bones is missing.
		/// </summary>
		public Bone FindBone(string boneName)
		{
			foreach (Bone bone in bones)
			{
				if (bone.name == boneName)
				{
					return bone;
				}
			}
			Bone made = new Bone(boneName);
			bones.Add(made);
			return made;
		}

		public void SetToSetupPose()
		{
			foreach (Bone bone in bones)
			{
				bone.SetToSetupPose();
			}
		}
	}

	public class AnimationStateData
	{
		public SkeletonData skeletonData;

		public AnimationStateData(SkeletonData skeletonData)
		{
			this.skeletonData = skeletonData;
		}
	}

	/// <summary>
	/// One animation playing on a track. <c>time</c> is the time played so far (it keeps growing past the end and
	/// across loops); <c>endTime</c> is the animation's duration.
	/// </summary>
	public class TrackEntry
	{
		public Animation animation;
		public float time;
		public float endTime;
		public bool loop;
		internal bool applied;

		public TrackEntry(Animation animation, bool loop)
		{
			this.animation = animation;
			this.loop = loop;
			endTime = animation.Duration;
		}
	}

	/// <summary>
	/// Tracks of animations advanced over time. Start is raised when a track's animation is set, End when it is
	/// replaced or cleared, Event when the time passes an event's time, Complete each time a loop or the animation
	/// reaches its duration, StartLoop when a looping animation begins its next loop. A non-looping animation leaves
	/// its track once it has completed. A 0-length animation raises its events and completes on its first update,
	/// and does not loop again.
	/// </summary>
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event StartEndDelegate StartLoop;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		/// One entry per track index; null where a track is empty.
		public List<TrackEntry> tracks = new List<TrackEntry>();
		AnimationStateData data;
		internal object owner;

		public AnimationState(AnimationStateData data)
		{
			this.data = data;
		}

		public AnimationStateData Data
		{
			get { return data; }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			if (trackIndex >= tracks.Count)
			{
				return null;
			}
			return tracks[trackIndex];
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, data.skeletonData.FindAnimation(animationName), loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			while (tracks.Count <= trackIndex)
			{
				tracks.Add(null);
			}
			ClearTrack(trackIndex);
			TrackEntry entry = new TrackEntry(animation, loop);
			tracks[trackIndex] = entry;
			if (Start != null)
			{
				Start(this, trackIndex);
			}
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex >= tracks.Count || tracks[trackIndex] == null)
			{
				return;
			}
			tracks[trackIndex] = null;
			if (End != null)
			{
				End(this, trackIndex);
			}
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				ClearTrack(i);
			}
		}

		/// <summary>
		/// Advances every track by delta seconds and raises the events, completions and loop starts passed.
		/// </summary>
		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry != null)
				{
					Advance(i, entry, delta);
				}
			}
		}

		void Advance(int index, TrackEntry entry, float delta)
		{
			bool first = !entry.applied;
			entry.applied = true;
			float from = first ? -1f : entry.time;
			float to = entry.time + delta;
			entry.time = to;
			float duration = entry.endTime;

			if (duration <= 0f)
			{
				if (first && RaiseEvents(index, entry, -1f, 0f, 0f) && RaiseComplete(index, entry, 1) && !entry.loop)
				{
					ClearTrack(index);
				}
				return;
			}

			if (!entry.loop)
			{
				if (!RaiseEvents(index, entry, from, to, 0f))
				{
					return;
				}
				if (from < duration && to >= duration && RaiseComplete(index, entry, 1))
				{
					ClearTrack(index);
				}
				return;
			}

			// Looping: go through each loop the interval (from, to] touches, in time order.
			int firstLoop = from < 0f ? 0 : (int)Math.Floor(from / duration);
			int lastLoop = (int)Math.Floor(to / duration);
			for (int k = firstLoop; k <= lastLoop; k++)
			{
				float loopStart = k * duration;
				if (!RaiseEvents(index, entry, from, to, loopStart))
				{
					return;
				}
				float loopEnd = loopStart + duration;
				if (from < loopEnd && to >= loopEnd)
				{
					if (!RaiseComplete(index, entry, k + 1))
					{
						return;
					}
					if (!Raise(StartLoop, index, entry))
					{
						return;
					}
				}
			}
		}

		/// Raises the events of one pass of the animation starting at loopStart whose times fall in (from, to].
		/// Returns false when a handler replaced or cleared the track.
		bool RaiseEvents(int index, TrackEntry entry, float from, float to, float loopStart)
		{
			foreach (Spine.Event e in entry.animation.events.ToArray())
			{
				float t = loopStart + e.Time;
				if (t > from && t <= to && Event != null)
				{
					Event(this, index, e);
					if (!Current(index, entry))
					{
						return false;
					}
				}
			}
			return true;
		}

		bool RaiseComplete(int index, TrackEntry entry, int loopCount)
		{
			if (Complete != null)
			{
				Complete(this, index, loopCount);
			}
			return Current(index, entry);
		}

		bool Raise(StartEndDelegate handler, int index, TrackEntry entry)
		{
			if (handler != null)
			{
				handler(this, index);
			}
			return Current(index, entry);
		}

		bool Current(int index, TrackEntry entry)
		{
			return index < tracks.Count && tracks[index] == entry;
		}
	}
}
