// Plain stand-in for the Unity engine, written from the game's calls: Application (level list and loading through the host's loader, log callbacks, quit).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly List<string> levels = new List<string>();
		static Action<string> levelLoader;
		static LogCallback legacyLogHandler;
		static int pendingLevel = -1;
		static AsyncOperation pendingOperation;
		static int m_LoadedLevel = -1;
		static string m_LoadedLevelName = string.Empty;
		static bool m_QuitRequested;

		/// Raised for every log line (Debug.Log and friends).
		public static event LogCallback logMessageReceived;

		/// The host registers the build's level list (index order) and the loader that builds a level's objects.
		public static void SetLevels(IList<string> buildLevels, Action<string> loader)
		{
			levels.Clear();
			levels.AddRange(buildLevels);
			levelLoader = loader;
		}

		internal static void Reset()
		{
			pendingLevel = -1;
			pendingOperation = null;
			m_LoadedLevel = -1;
			m_LoadedLevelName = string.Empty;
			m_QuitRequested = false;
			legacyLogHandler = null;
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsPlayer; }
		}

		/// The desktop player's data folder beside the program.
		public static string dataPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Game_Data").Replace('\\', '/'); }
		}

		[Obsolete("Use SceneManager.GetActiveScene().buildIndex")]
		public static int loadedLevel
		{
			get { return m_LoadedLevel; }
		}

		[Obsolete("Use SceneManager.GetActiveScene().name")]
		public static string loadedLevelName
		{
			get { return m_LoadedLevelName; }
		}

		/// Whether the game asked to quit.
		public static bool quitRequested
		{
			get { return m_QuitRequested; }
		}

		static int IndexOf(string name)
		{
			for (int i = 0; i < levels.Count; i++)
				if (string.Equals(levels[i], name, StringComparison.OrdinalIgnoreCase)) return i;
			return -1;
		}

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name)
		{
			int index = IndexOf(name);
			if (index < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else LoadLevel(index);
		}

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= levels.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index;
		}

		[Obsolete("Use SceneManager.LoadSceneAsync")]
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			int index = IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return op;
			}
			pendingLevel = index;
			pendingOperation = op;
			return op;
		}

		/// At the end of a frame: destroys every object not kept with DontDestroyOnLoad and asks the host's loader for
		/// the new level, whose objects then get Awake and OnEnable.
		internal static void ProcessPendingLoad()
		{
			if (pendingLevel < 0) return;
			if (pendingOperation != null && !pendingOperation.allowSceneActivation) return;
			int index = pendingLevel;
			AsyncOperation op = pendingOperation;
			pendingLevel = -1;
			pendingOperation = null;
			PlayerLoop.UnloadLevelObjects();
			m_LoadedLevel = index;
			m_LoadedLevelName = levels[index];
			Debug.Log("Loading level " + index + " '" + m_LoadedLevelName + "'");
			PlayerLoop.BeginDeferAwake();
			try
			{
				if (levelLoader != null) levelLoader(m_LoadedLevelName);
			}
			finally
			{
				PlayerLoop.EndDeferAwake();
			}
			if (op != null) op.m_Done = true;
		}

		public static void Quit()
		{
			m_QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		[Obsolete("Application.RegisterLogCallback is deprecated. Use Application.logMessageReceived instead.")]
		public static void RegisterLogCallback(LogCallback handler)
		{
			legacyLogHandler = handler;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (legacyLogHandler != null) legacyLogHandler(condition, stackTrace, type);
			if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
		}
	}
}
