// Plain stand-in for the Unity engine, written from the game's calls: audio clips, sources, the listener and the DSP clock (nothing is heard; sources play for their clip's length in simulated time).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AudioClipLoadType
	{
		DecompressOnLoad = 0,
		CompressedInMemory = 1,
		Streaming = 2
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	/// A placeholder clip: the sound is missing, so a blank clip lasts 0 s.
	public class AudioClip : Object
	{
		float m_Length;
		AudioClipLoadType m_LoadType = AudioClipLoadType.DecompressOnLoad;

		public AudioClip()
		{
		}

		/// A silent clip of lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Length = (float)lengthSamples / frequency;
			clip.m_LoadType = stream ? AudioClipLoadType.Streaming : AudioClipLoadType.DecompressOnLoad;
			return clip;
		}

		public float length
		{
			get { return m_Length; }
		}

		public AudioClipLoadType loadType
		{
			get { return m_LoadType; }
		}

		[Obsolete("Use AudioClip.loadState instead to get more detailed information about the loading process.")]
		public bool isReadyToPlay
		{
			get { return true; }
		}
	}

	public static class AudioSettings
	{
		/// Seconds of simulated (unscaled) time.
		public static double dspTime
		{
			get { return Time.unscaledTime; }
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;

		static bool m_Pause;
		static double pauseStartedAt;
		static double pausedTotal;

		/// Pauses every source that does not ignore it.
		public static bool pause
		{
			get { return m_Pause; }
			set
			{
				if (value == m_Pause)
					return;
				if (value)
					pauseStartedAt = AudioSettings.dspTime;
				else
					pausedTotal += AudioSettings.dspTime - pauseStartedAt;
				m_Pause = value;
			}
		}

		/// Volume 1, not paused (for a fresh world).
		internal static void Reset()
		{
			volume = 1f;
			m_Pause = false;
			pauseStartedAt = 0.0;
			pausedTotal = 0.0;
		}

		/// Seconds spent paused so far.
		internal static double PausedTotal()
		{
			return pausedTotal + (m_Pause ? AudioSettings.dspTime - pauseStartedAt : 0.0);
		}
	}

	/// Plays its clip for the clip's length (times pitch) in simulated time, or until the scheduled end; loops when asked.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float dopplerLevel = 1f;
		public bool ignoreListenerPause;
		public float maxDistance = 500f;
		public float minDistance = 1f;
		public AudioMixerGroup outputAudioMixerGroup;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float spatialBlend = 0f;

		bool playing;
		double startAt;
		double endAt = double.PositiveInfinity;
		double pausedAtStart;
		float startPosition;

		internal override void ResetForClone()
		{
			base.ResetForClone();
			playing = false;
			startPosition = 0f;
		}

		double Paused()
		{
			return ignoreListenerPause ? 0.0 : AudioListener.PausedTotal();
		}

		/// Position in the clip now, not wrapped.
		float Position()
		{
			double now = AudioSettings.dspTime;
			if (now < startAt)
				return startPosition;
			double elapsed = (now - startAt) - (Paused() - pausedAtStart);
			if (elapsed < 0.0)
				elapsed = 0.0;
			return startPosition + (float)(elapsed * pitch);
		}

		bool Refresh()
		{
			if (!playing)
				return false;
			if (clip == null || AudioSettings.dspTime >= endAt || (!loop && Position() >= clip.length))
			{
				playing = false;
				startPosition = 0f;
			}
			return playing;
		}

		public bool isPlaying
		{
			get { return Refresh(); }
		}

		public float time
		{
			get
			{
				if (!Refresh())
					return startPosition;
				float p = Position();
				if (loop && clip.length > 0f)
					p %= clip.length;
				return p;
			}
			set
			{
				if (Refresh() && AudioSettings.dspTime >= startAt)
				{
					startAt = AudioSettings.dspTime;
					pausedAtStart = Paused();
				}
				startPosition = value;
			}
		}

		public void Play()
		{
			if (Refresh())
				startPosition = 0f;
			PlayScheduled(AudioSettings.dspTime);
		}

		/// Starts at the given DSP time.
		public void PlayScheduled(double time)
		{
			playing = true;
			startAt = time;
			endAt = double.PositiveInfinity;
			pausedAtStart = Paused();
		}

		/// Stops at the given DSP time.
		public void SetScheduledEndTime(double time)
		{
			endAt = time;
		}

		public void Stop()
		{
			playing = false;
			startPosition = 0f;
		}
	}
}
