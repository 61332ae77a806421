// The start: `dotnet run --project host [level]` - reads the player's input lines and prints, after each, the status
// under the game's own log.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace GameHost
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			PlayerPrefs.path = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.prefs");
			Debug.writeToConsole = true;
			Host.onChange = delegate(string status)
			{
				Console.WriteLine("  " + Time.realtimeSinceStartup.ToString("0.00", CultureInfo.InvariantCulture) + "s " + status);
			};
			Host.Boot(args.Length > 0 ? args[0] : "Titlescreen");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				bool go = Host.Do(line);
				Console.WriteLine(Host.Status());
				if (!go) break;
			}
			PlayerPrefs.Save();
		}
	}
}
