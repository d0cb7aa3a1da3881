// Stand-in for Steamworks.NET (namespace Steamworks): the game language comes from the setting
// STEAM_LANGUAGE (default "english") and achievements are kept here, in memory. The host members
// marked so are the stand-in's own, for the example and the tests.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamApps
	{
		static string language;

		public static string GetCurrentGameLanguage()
		{
			if (language != null)
				return language;
			string setting = Environment.GetEnvironmentVariable("STEAM_LANGUAGE");
			return string.IsNullOrEmpty(setting) ? "english" : setting;
		}

		/// <summary>Host API: the language Steam reports; null goes back to the setting.</summary>
		public static void SetCurrentGameLanguage(string steamLanguage) { language = steamLanguage; }
	}

	public static class SteamUserStats
	{
		static readonly HashSet<string> achieved = new HashSet<string>();

		/// <summary>Host API: the achievements in the order they were stored, each once.</summary>
		public static readonly List<string> stored = new List<string>();

		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = SteamUserStats.achieved.Contains(name);
			return true;
		}

		public static bool SetAchievement(string name)
		{
			achieved.Add(name);
			return true;
		}

		public static bool StoreStats()
		{
			foreach (string name in achieved)
				if (!stored.Contains(name))
					stored.Add(name);
			return true;
		}

		/// <summary>Host API: forgets every achievement.</summary>
		public static void ResetAll()
		{
			achieved.Clear();
			stored.Clear();
		}
	}
}
