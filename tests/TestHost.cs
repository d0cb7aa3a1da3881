using System;
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared setup: the engine and the game's static state are shared, so every test starts from a new
// launch with its own PlayerPrefs file.
public static class TestHost
{
	static readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json");

	/// <summary>A first launch: no saved PlayerPrefs, game statics at their defaults, an empty scene.</summary>
	public static void FirstLaunch(string scene = "")
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
		File.Delete(prefsPath);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		ResetGame();
		EngineHost.Reset(scene);
	}

	/// <summary>A later launch: what was saved stays, everything else starts afresh.</summary>
	public static void Relaunch(string scene = "")
	{
		PlayerPrefs.Save();
		ResetGame();
		EngineHost.Reset(scene);
	}

	static void ResetGame()
	{
		GameManager.gameEdition = "Steam";
		GameManager.gameLanguage = "en";
		GameManager.fromSplash = false;
		GameManager.progress = 0;
		GameManager.gameScore = 0;
		GameManager.difficulty = 0;
		GameManager.goreOff = 0;
		GameManager.sfxVolume = 0.5f;
		GameManager.musicVolume = 0.5f;
		GameManager.fullscreen = true;
		GameManager.levelUnlocked = new int[31];
		GameManager.levelScore = new int[31];
		GameManager.playerCharacter = new GameManager.GameCharacter[2];
		SteamApps.SetCurrentGameLanguage(null);
		SteamUserStats.ResetAll();
		GameManager.episode1Normal = GameManager.episode2Normal = GameManager.episode3Normal = GameManager.episode4Normal = GameManager.episode5Normal = GameManager.episode6Normal = 0;
		GameManager.episode1Hard = GameManager.episode2Hard = GameManager.episode3Hard = GameManager.episode4Hard = GameManager.episode5Hard = GameManager.episode6Hard = 0;
		Rewired.ReInput.Reset();
		ETCInput.Reset();
	}
}
