using System;
using System.Collections.Generic;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Base of the job tests: a fresh PlayerPrefs file, the game's log collected, and the host driving the player.
public abstract class GameTest : IDisposable
{
	protected readonly List<string> log = new List<string>();
	readonly string prefsFile = Path.GetTempFileName();

	protected GameTest()
	{
		Debug.writeToConsole = false;
		PlayerPrefs.path = prefsFile;
		Application.logMessageReceived += Collect;
	}

	void Collect(string condition, string stackTrace, LogType type)
	{
		log.Add(type + ": " + condition);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= Collect;
		File.Delete(prefsFile);
	}

	protected static void Boot(string level)
	{
		Host.Boot(level);
	}

	protected static void Do(params string[] lines)
	{
		foreach (string line in lines) Host.Do(line);
	}

	protected static string Room
	{
		get { return GameSceneManager.actualSubScene != null ? GameSceneManager.actualSubScene.name : null; }
	}

	protected static string Level
	{
		get { return Application.loadedLevelName; }
	}

	/// Runs frames until the condition holds or the time (in seconds) is up; returns the condition.
	protected static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0f; t < seconds && !condition(); t += 0.02f) PlayerLoop.Frame();
		return condition();
	}
}
