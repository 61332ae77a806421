// Plain stand-in for the Unity engine, written from the game's calls: simulated Time (each frame advances a fixed 0.02 s).
namespace UnityEngine
{
	public static class Time
	{
		internal const float frameStep = 0.02f;
		static float m_TimeScale = 1f;
		static float m_DeltaTime;
		static float m_Time;
		static float m_UnscaledTime;
		static int m_FrameCount;

		internal static void BeginFrame()
		{
			m_FrameCount++;
			m_DeltaTime = frameStep * m_TimeScale;
			m_Time += m_DeltaTime;
			m_UnscaledTime += frameStep;
		}

		internal static void Reset()
		{
			m_TimeScale = 1f;
			m_DeltaTime = 0f;
			m_Time = 0f;
			m_UnscaledTime = 0f;
		}

		public static float timeScale
		{
			get { return m_TimeScale; }
			set { m_TimeScale = value; }
		}

		public static float deltaTime
		{
			get { return PlayerLoop.inFixedUpdate ? fixedDeltaTime : m_DeltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return frameStep; }
		}

		public static float fixedDeltaTime
		{
			get { return frameStep; }
		}

		public static float time
		{
			get { return m_Time; }
		}

		public static float unscaledTime
		{
			get { return m_UnscaledTime; }
		}

		/// <summary>
		/// This counts simulated frames of 0.02 s each, unlike Unity, where it is real elapsed
		/// time.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return m_UnscaledTime; }
		}

		public static int frameCount
		{
			get { return m_FrameCount; }
		}
	}
}
