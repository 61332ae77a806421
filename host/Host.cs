// The start: the Unity player's part - the build's level list, the level loader, the prefabs, and the frame loop
// driven by the player's input lines. No game logic: what happens comes from the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

#pragma warning disable 618 // Application.LoadLevel and loadedLevelName are the Unity 5 calls the player stands for.

namespace GameHost
{
	public static class Host
	{
		/// The build's levels in index order, as the code implies it: the splash, gamma and title screens first (0-2),
		/// the levels in the order they are played, the trailer last (23).
		public static readonly string[] Levels =
		{
			"company", "gammascreen", "Titlescreen",
			"0_00C_PrologueIntro", "0_01_Dayroom1", "0_04_BulbRoom1", "1_01_BulbRoom2", "1_02_Corridor2",
			"1_03_Dayroom2", "1_04F_Picnic", "1_05B_HeadlessChicken", "2_04_PoopessPuzzle", "3_00C_SewersIntro",
			"3_03F_Fishing", "3_01_SewersLabyrinth", "3_04B_Earthworm", "4_00C_GlasshouseIntro",
			"4_03F_WateringStrawberries", "4_04B_Skullberry", "5_00C_AtticIntro", "5_02_SnottyBunny",
			"5_05B_PossessedGrandpa", "6_01_Epilog",
			"trailer"
		};

		/// Frames a click holds the button down.
		const int clickFrames = 3;
		/// Frames a drag takes to move the pointer.
		const int dragFrames = 10;

		/// Called with the status line whenever the level or the active sub-room changes from one frame to the next.
		public static Action<string> onChange;
		static string lastPlace;

		/// Starts the player afresh at that level (a name from Levels).
		public static void Boot(string level)
		{
			ResetStatics();
			PlayerLoop.ResetWorld();
			// The saved games are read from PlayerPrefs again, as by a new run of the player.
			LevelSerializer.Reset();
			Prefabs.Register();
			Application.SetLevels(Levels, LevelBuilder.Build);
			Application.LoadLevel(level);
			lastPlace = null;
			Frame();
		}

		/// The game's static fields as a new run of the player finds them (read at the first start).
		static List<KeyValuePair<FieldInfo, object>> firstStatics;

		/// Puts the game's static fields back to what a new run of the player starts with: their values at the first
		/// start, a new copy of an array, a new empty collection where one started empty.
		static void ResetStatics()
		{
			if (firstStatics == null)
			{
				firstStatics = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type t in typeof(InitManagers).Assembly.GetTypes())
				{
					if (t.ContainsGenericParameters) continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsLiteral || f.IsInitOnly) continue;
						object value = f.GetValue(null);
						if (value is Array) value = ((Array)value).Clone();
						firstStatics.Add(new KeyValuePair<FieldInfo, object>(f, value));
					}
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> first in firstStatics)
			{
				object value = first.Value;
				IEnumerable collection = value as IEnumerable;
				if (value is Array) value = ((Array)value).Clone();
				else if (collection != null && !(value is string) && !collection.GetEnumerator().MoveNext()) value = Activator.CreateInstance(value.GetType());
				first.Key.SetValue(null, value);
			}
		}

		/// Runs one frame, then reports a change of level or sub-room.
		public static void Frame()
		{
			PlayerLoop.Frame();
			string place = Application.loadedLevelName + " " + RoomName();
			if (place != lastPlace && onChange != null) onChange(Status());
			lastPlace = place;
		}

		static string RoomName()
		{
			return GameSceneManager.actualSubScene != null ? GameSceneManager.actualSubScene.name : "-";
		}

		/// Runs one input line: "click X Y" (screen pixels, origin bottom-left), "click <object name>", "drag <X Y or object name> <X> <Y>" (pressed there,
		/// moved to X Y, released), "key <KeyCode> ..." (held together),
		/// "wait <seconds>", "press <button label>", "add <component>" (puts a component of the game into the level, as a
		/// scene would: the debug panels DeleteSaveGamesMenu, PauseMenu, Logger), "labels" (logs the texts the screen's
		/// labels show) or "quit". Returns false for quit, or once the game has quit.
		public static bool Do(string line)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, 2);
			string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0].ToLowerInvariant())
			{
				case "":
					break;
				case "click":
					Click(arg);
					break;
				case "drag":
					Drag(arg);
					break;
				case "key":
					string[] names = arg.Split(' ');
					KeyCode[] keys = new KeyCode[names.Length];
					bool known = true;
					for (int i = 0; i < names.Length; i++) known &= Enum.TryParse(names[i], true, out keys[i]);
					if (!known)
					{
						Debug.LogWarning("Unknown input: " + line);
						break;
					}
					foreach (KeyCode key in keys) Input.SetKey(key, true);
					Frame();
					foreach (KeyCode key in keys) Input.SetKey(key, false);
					Frame();
					break;
				case "wait":
					float seconds = float.Parse(arg, CultureInfo.InvariantCulture);
					for (int i = (int)Math.Round(seconds / Time.unscaledDeltaTime); i > 0; i--) Frame();
					break;
				case "press":
					GUI.QueueButtonPress(arg);
					Frame();
					// A press no button took in that frame's OnGUI pass is dropped, as a click where no button is.
					if (GUI.DropPresses()) Debug.LogWarning("Unknown input: " + line);
					break;
				case "add":
					Type type = typeof(InitManagers).Assembly.GetType(arg);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) Debug.LogWarning("No component of the game named '" + arg + "'");
					else
					{
						new GameObject(arg).AddComponent(type);
						Frame();
					}
					break;
				case "labels":
					foreach (string label in GUI.labels) Debug.Log("Label: " + label);
					break;
				case "quit":
					return false;
				default:
					Debug.LogWarning("Unknown input: " + line);
					break;
			}
			return !Application.quitRequested;
		}

		/// A click at a screen point, or at the screen point of a named object's collider seen through Camera.main.
		static void Click(string target)
		{
			Vector3 point;
			if (!Point(target, out point)) return;
			Input.SetMousePosition(point);
			Input.SetMouseButton(0, true);
			for (int i = 0; i < clickFrames; i++) Frame();
			Input.SetMouseButton(0, false);
			Frame();
			Frame();
		}

		/// A press where a click would be (the last two words are the screen point it moves to), the pointer moved there
		/// over dragFrames frames with the button held, then a release.
		static void Drag(string line)
		{
			string[] words = line.Split(' ');
			Vector3 from, to;
			if (words.Length < 3 || !Point(string.Join(" ", words, 0, words.Length - 2), out from)
				|| !Point(words[words.Length - 2] + " " + words[words.Length - 1], out to)) return;
			Input.SetMousePosition(from);
			Input.SetMouseButton(0, true);
			for (int i = 0; i < clickFrames; i++) Frame();
			for (int i = 1; i <= dragFrames; i++)
			{
				Input.SetMousePosition(Vector3.Lerp(from, to, (float)i / dragFrames));
				Frame();
			}
			Input.SetMouseButton(0, false);
			Frame();
			Frame();
		}

		/// The screen point "X Y" names, or that of a named object's collider seen through Camera.main; false (with a
		/// warning) when nothing has that name.
		static bool Point(string target, out Vector3 point)
		{
			string[] xy = target.Split(' ');
			float x, y;
			if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				point = new Vector3(x, y, 0f);
				return true;
			}
			GameObject go = Named(target);
			point = Vector3.zero;
			if (go == null)
			{
				Debug.LogWarning("Nothing named '" + target + "' to click");
				return false;
			}
			Collider c = go.GetComponentInChildren<Collider>();
			Collider2D c2 = go.GetComponentInChildren<Collider2D>();
			Vector3 world = c != null ? c.bounds.center : c2 != null ? c2.transform.position : go.transform.position;
			point = Camera.main.WorldToScreenPoint(world);
			point.z = 0f;
			return true;
		}

		/// The active object of that name, one in the active sub-room first (several rooms have a Drawer).
		static GameObject Named(string name)
		{
			GameObject found = GameObject.Find(name);
			SubGameScene room = GameSceneManager.actualSubScene;
			if (room == null || name.IndexOf('/') >= 0) return found;
			foreach (Transform t in room.GetComponentsInChildren<Transform>())
				if (t.name == name) return t.gameObject;
			return found;
		}

		/// The level, the active sub-room, the hero's position and the inventory.
		public static string Status()
		{
			string room = RoomName();
			string hero = "-";
			if (Globals.bulbBoy != null)
			{
				Vector3 p = Globals.bulbBoy.transform.position;
				hero = "(" + p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.00", CultureInfo.InvariantCulture) + ")";
			}
			List<string> items = new List<string>();
			foreach (InventoryItemData item in InventoryManager.inventoryItemsList) items.Add(item.name);
			return "level=" + Application.loadedLevelName + " room=" + room + " hero=" + hero + " inventory=[" + string.Join(", ", items.ToArray()) + "]";
		}
	}
}
