// Plain stand-in for the Unity engine, written from the game's calls: Debug (log to the console and to the log callbacks; lines draw nothing).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		/// Whether log lines are written to the console (the host turns it on; tests may leave it off).
		public static bool writeToConsole = true;
		static bool logging;

		static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			if (writeToConsole) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			if (logging) return;
			logging = true;
			try
			{
				Application.RaiseLog(text, stackTrace, type);
			}
			finally
			{
				logging = false;
			}
		}

		public static void Log(object message)
		{
			Write(message, LogType.Log, string.Empty);
		}

		public static void Log(object message, Object context)
		{
			Write(message, LogType.Log, string.Empty);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning, string.Empty);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error, string.Empty);
		}

		public static void LogError(object message, Object context)
		{
			Write(message, LogType.Error, string.Empty);
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? string.Empty);
			if (writeToConsole && exception.StackTrace != null) Console.WriteLine(exception.StackTrace);
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}
}
