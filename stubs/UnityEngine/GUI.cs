// Plain stand-in for the Unity engine, written from the game's calls: immediate-mode GUI (draws nothing but keeps the labels' texts; a button is "pressed" when the host queued its label).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		const float charWidth = 7f;
		const float lineHeight = 14f;

		public string name = string.Empty;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		/// The style of that name in the current skin: a fresh style carrying the name.
		public static implicit operator GUIStyle(string str)
		{
			GUIStyle style = new GUIStyle();
			style.name = str;
			return style;
		}

		/// 7 units per character of the longest line, 14 per line.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content.text == null ? string.Empty : content.text;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				if (line.Length > longest)
					longest = line.Length;
			}
			return new Vector2(longest * charWidth, lines.Length * lineHeight);
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUI
	{
		static readonly List<string> queuedPresses = new List<string>();

		/// The texts the labels showed in the last OnGUI pass, in drawing order (what the screen shows).
		public static readonly List<string> labels = new List<string>();

		/// The next button with this label reports one press.
		public static void QueueButtonPress(string label)
		{
			queuedPresses.Add(label);
		}

		/// Drops the queued presses (for a fresh world).
		internal static void Reset()
		{
			queuedPresses.Clear();
			labels.Clear();
		}

		/// A new OnGUI pass starts: the labels drawn before are gone.
		internal static void BeginPass()
		{
			labels.Clear();
		}

		/// Drops the presses no button took; true when there were any.
		public static bool DropPresses()
		{
			bool any = queuedPresses.Count > 0;
			queuedPresses.Clear();
			return any;
		}

		internal static bool TakePress(string label)
		{
			return queuedPresses.Remove(label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			labels.Add(text);
		}

		public static bool Button(Rect position, string text)
		{
			return TakePress(text);
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void BeginArea(Rect screenRect, GUIStyle style)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void Space(float pixels)
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.labels.Add(text);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.TakePress(text);
		}
	}
}
