// Replacement of the UnitySerializer save plug-in, written from the game's calls: LevelSerializer (saved games, save, in-place load, PlayerPrefs storage), SerializationHelper and Radical.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using MonsterLove.StateMachine;
using UnityEngine;

public static class LevelSerializer
{
	public class SaveEntry
	{
		public string Name;
		public string Caption;
		public string Level;
		public DateTime When;
		public string Data;
	}

	/// <summary>
	/// Saved games by key; reading a missing key adds an empty list for it.
	/// </summary>
	public class SaveGameLookup : Dictionary<string, List<SaveEntry>>
	{
		public new List<SaveEntry> this[string key]
		{
			get
			{
				List<SaveEntry> list;
				if (!TryGetValue(key, out list))
				{
					list = new List<SaveEntry>();
					Add(key, list);
				}
				return list;
			}
			set { base[key] = value; }
		}
	}

	const int MaxGames = 20;
	const string PrefsKey = "LevelSerializer.SavedGames";
	static bool createdOnce;

	public static SaveGameLookup SavedGames = new SaveGameLookup();

	/// <summary>
	/// The key new saves are listed under.
	/// </summary>
	public static string PlayerName = string.Empty;

	/// <summary>
	/// True while LoadNow restores a save (including while OnDeserialized is sent).
	/// </summary>
	public static bool IsDeserializing;

	/// <summary>
	/// Saves the loaded level's state into a new entry, first in SavedGames[PlayerName] (which keeps the newest 20).
	/// </summary>
	public static SaveEntry SaveGame(string name)
	{
		SaveEntry entry = new SaveEntry();
		entry.Name = name;
		entry.When = DateTime.Now;
		entry.Caption = name + " " + entry.When.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		entry.Level = Application.loadedLevelName;
		entry.Data = LevelState.Write();
		List<SaveEntry> list = SavedGames[PlayerName];
		list.Insert(0, entry);
		while (list.Count > MaxGames)
		{
			list.RemoveAt(list.Count - 1);
		}
		return entry;
	}

	/// <summary>
	/// Restores a save into the live objects, then sends OnDeserialized to every live GameObject; then the restored
	/// states are entered, each unless its OnDeserialized has changed the state itself.
	/// </summary>
	public static void LoadNow(string data)
	{
		IsDeserializing = true;
		try
		{
			List<StateEngine> restored = LevelState.Read(data);
			foreach (GameObject go in GameObject.AllLiveObjects())
			{
				go.SendMessage("OnDeserialized", SendMessageOptions.DontRequireReceiver);
			}
			foreach (StateEngine machine in restored)
			{
				machine.EnterRestored();
			}
		}
		finally
		{
			IsDeserializing = false;
		}
	}

	/// <summary>
	/// Writes SavedGames into PlayerPrefs (one string).
	/// </summary>
	public static void SaveDataToPlayerPrefs()
	{
		JsonObject root = new JsonObject();
		foreach (KeyValuePair<string, List<SaveEntry>> pair in SavedGames)
		{
			JsonArray entries = new JsonArray();
			foreach (SaveEntry entry in pair.Value)
			{
				JsonObject e = new JsonObject();
				e["Name"] = entry.Name;
				e["Caption"] = entry.Caption;
				e["Level"] = entry.Level;
				e["When"] = entry.When.ToString("o", CultureInfo.InvariantCulture);
				e["Data"] = entry.Data;
				entries.Add(e);
			}
			root[pair.Key] = entries;
		}
		PlayerPrefs.SetString(PrefsKey, root.ToJsonString());
	}

	/// <summary>
	/// Forgets the saved games read so far, as a fresh start of the player does (the host calls it), so the next
	/// CreateMeOnce reads them from PlayerPrefs again.
	/// </summary>
	public static void Reset()
	{
		createdOnce = false;
		SavedGames = new SaveGameLookup();
	}

	/// <summary>
	/// Loads SavedGames from PlayerPrefs the first time it is called; later calls do nothing.
	/// </summary>
	public static void CreateMeOnce()
	{
		if (createdOnce)
		{
			return;
		}
		createdOnce = true;
		SavedGames = new SaveGameLookup();
		string text = PlayerPrefs.GetString(PrefsKey, string.Empty);
		if (text == string.Empty)
		{
			return;
		}
		foreach (KeyValuePair<string, JsonNode> pair in JsonNode.Parse(text).AsObject())
		{
			List<SaveEntry> list = SavedGames[pair.Key];
			foreach (JsonNode node in pair.Value.AsArray())
			{
				SaveEntry entry = new SaveEntry();
				entry.Name = (string)node["Name"];
				entry.Caption = (string)node["Caption"];
				entry.Level = (string)node["Level"];
				entry.When = DateTime.Parse((string)node["When"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				entry.Data = (string)node["Data"];
				list.Add(entry);
			}
		}
	}
}

public static class SerializationHelper
{
	/// <summary>
	/// True while a save is being restored.
	/// </summary>
	public static bool IsDeserializing(GameObject gameObject)
	{
		return LevelSerializer.IsDeserializing;
	}
}

/// <summary>
/// The serializer's debug log. Quiet unless IsLogging is set (the game logs every read of a saved property).
/// </summary>
public static class Radical
{
	public static bool IsLogging;

	/// <summary>
	/// Logs the message, formatted with the arguments when there are any, when IsLogging is set.
	/// </summary>
	public static void Log(string message, params object[] args)
	{
		if (IsLogging)
		{
			Debug.Log(args.Length == 0 ? message : string.Format(message, args));
		}
	}
}
