// Plain stand-in for the Unity engine, written from the game's calls: Screen, Cursor, SleepTimeout, RuntimePlatform.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Screen
	{
		static int m_Width = 1920;
		static int m_Height = 1080;

		/// How long before the screen dims (SleepTimeout values or seconds); only kept.
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static int width
		{
			get { return m_Width; }
		}

		public static int height
		{
			get { return m_Height; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
