// Plain stand-in for the Unity engine, written from the game's calls: Input (mouse, keys, axes, touches), its state set by the host before a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0, Mouse1, Mouse2
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		static Vector3 m_MousePosition;
		static readonly bool[] buttons = new bool[3];
		static readonly bool[] buttonsLastFrame = new bool[3];
		static readonly bool[] buttonsAtFrame = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysLastFrame = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysAtFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		// What the host sets before a frame.
		public static void SetMousePosition(Vector3 position)
		{
			m_MousePosition = position;
		}

		public static void SetMouseButton(int button, bool down)
		{
			buttons[button] = down;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) keys.Add(key);
			else keys.Remove(key);
		}

		public static void SetAxis(string axis, float value)
		{
			axes[axis] = value;
		}

		internal static void BeginFrame()
		{
			Array.Copy(buttons, buttonsAtFrame, buttons.Length);
			keysAtFrame.Clear();
			keysAtFrame.UnionWith(keys);
		}

		internal static void EndFrame()
		{
			Array.Copy(buttonsAtFrame, buttonsLastFrame, buttons.Length);
			keysLastFrame.Clear();
			keysLastFrame.UnionWith(keysAtFrame);
		}

		internal static void Reset()
		{
			m_MousePosition = Vector3.zero;
			for (int i = 0; i < buttons.Length; i++) buttons[i] = buttonsAtFrame[i] = buttonsLastFrame[i] = false;
			keys.Clear();
			keysAtFrame.Clear();
			keysLastFrame.Clear();
			axes.Clear();
		}

		public static Vector3 mousePosition
		{
			get { return m_MousePosition; }
		}

		public static bool mousePresent
		{
			// Fixed at true, whereas Unity reports whether a mouse device is actually present.
			get { return true; }
		}

		public static bool GetMouseButton(int button)
		{
			return buttonsAtFrame[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return buttonsAtFrame[button] && !buttonsLastFrame[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !buttonsAtFrame[button] && buttonsLastFrame[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return keysAtFrame.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysAtFrame.Contains(key) && !keysLastFrame.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !keysAtFrame.Contains(key) && keysLastFrame.Contains(key);
		}

		public static bool anyKey
		{
			get { return keysAtFrame.Count > 0 || buttonsAtFrame[0] || buttonsAtFrame[1] || buttonsAtFrame[2]; }
		}

		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in keysAtFrame)
					if (!keysLastFrame.Contains(k)) return true;
				return GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2);
			}
		}

		/// Axes the host has set, else the desktop defaults: Fire1 (left button or left Ctrl), Cancel (Escape),
		/// Horizontal and Vertical (arrows); every other axis rests at 0.
		public static float GetAxis(string axisName)
		{
			float value;
			if (axes.TryGetValue(axisName, out value)) return value;
			// Keyboard axes jump at once to -1, 0 or 1, unlike Unity's GetAxis, which smooths
			// toward the key state. Unity's default Horizontal and Vertical also read A/D and W/S.
			// An axis missing from Unity's input settings makes it throw an ArgumentException
			// rather than give 0.
			switch (axisName)
			{
				case "Fire1": return GetMouseButton(0) || GetKey(KeyCode.LeftControl) ? 1f : 0f;
				case "Cancel": return GetKey(KeyCode.Escape) ? 1f : 0f;
				case "Horizontal": return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
				case "Vertical": return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
			}
			return 0f;
		}

		/// The desktop player has no touches.
		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}
	}
}
