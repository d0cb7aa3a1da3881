using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host's part for the game's first scene: the splash object with SplashManager and showSplash
// on, frames run until the scene changes.
public static class Program
{
	public static int Main()
	{
		EngineHost.Reset("splash");
		bool firstLaunch = !PlayerPrefs.HasKey("first_start");

		GameObject splash = new GameObject("SplashManager");
		splash.AddComponent<SplashManager>().showSplash = true;

		bool changed = EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != "splash", 10f);
		PlayerPrefs.Save();

		Console.WriteLine("language: " + GameManager.gameLanguage);
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + " after " + Time.time.ToString("0.00") + " s");
		Console.WriteLine("first-launch defaults written: " + (firstLaunch && PlayerPrefs.GetInt("first_start") == 1 ? "yes" : "no (a later launch)"));
		Console.WriteLine("PlayerPrefs: " + PlayerPrefs.FilePath);
		return changed ? 0 : 1;
	}
}
