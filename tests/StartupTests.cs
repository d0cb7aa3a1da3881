/*
 * Runs SplashManager on the splash scene and checks what first and later starts leave behind:
 * default PlayerPrefs, default player slots, the chosen game language, and when the intro scene
 * loads. Splash adds a SplashManager with or without the splash sequence. Each test resets with
 * FirstLaunch, and where a second start is needed, Relaunch keeps the saved prefs.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// SplashManager.Start on the first scene.
public class StartupTests
{
	static SplashManager Splash(bool showSplash)
	{
		GameObject go = new GameObject("SplashManager");
		SplashManager splash = go.AddComponent<SplashManager>();
		splash.showSplash = showSplash;
		return splash;
	}

	[Fact]
	public void FirstLaunchWritesDefaultsAndLoadsIntroAfterTheSplash()
	{
		TestHost.FirstLaunch("splash");
		SteamApps.SetCurrentGameLanguage("english");
		GameManager.gameLanguage = "rs";
		Splash(true);

		// With the splash shown, the intro loads between 4.6 s and 4.8 s. Before that, the
		// defaults are written and every player slot holds the keyboard-and-mouse defaults.
		EngineHost.RunSeconds(4.6f);
		Assert.Equal("splash", SceneManager.GetActiveScene().name);
		Assert.True(GameManager.fromSplash);
		Assert.Equal(GameManager.GameState.splash, GameManager.gameState);
		Assert.Equal(1, PlayerPrefs.GetInt("first_start"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("sfx_volume"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("music_volume"));
		Assert.Equal(1, PlayerPrefs.GetInt("fullscreen"));
		Assert.True(PlayerPrefs.HasKey("gamegore"));
		Assert.True(PlayerPrefs.HasKey("level30difficulty"));
		Assert.Equal(1, GameManager.progress);
		foreach (GameManager.GameCharacter slot in GameManager.playerCharacter)
		{
			Assert.False(slot.characterAssigned);
			Assert.Equal(1, slot.characterControllerID);
			Assert.Equal("keyboard-mouse", slot.characterControllerType);
			Assert.Equal("sean", slot.characterName);
		}

		EngineHost.RunSeconds(0.2f);
		Assert.Equal("intro", SceneManager.GetActiveScene().name);
		// The Steam language "english" has become "en" by the time the intro loads.
		Assert.Equal("en", GameManager.gameLanguage);
	}

	[Fact]
	public void LaterLaunchLoadsWhatWasSaved()
	{
		TestHost.FirstLaunch("splash");
		Splash(false);
		// After a first start, cleared levels 1 and 2 and a new volume are picked up by the next
		// start within one frame, giving progress 3.
		EngineHost.RunSeconds(1.1f);
		PlayerPrefs.SetInt("level1", 1);
		PlayerPrefs.SetInt("level2", 1);
		PlayerPrefs.SetFloat("sfx_volume", 0.2f);

		TestHost.Relaunch("splash");
		Splash(false);
		EngineHost.RunFrames(1);

		Assert.Equal(1, PlayerPrefs.GetInt("level1"));
		Assert.Equal(0.2f, GameManager.sfxVolume);
		Assert.Equal(3, GameManager.progress);
		Assert.Equal("keyboard-mouse", GameManager.playerCharacter[1].characterControllerType);
	}

	/// <summary>
	/// "english" and "schinese" map to "en" and "cn". "german" leaves the preset "rs", so an
	/// unmapped Steam language keeps the current language.
	/// </summary>
	[Theory]
	[InlineData("english", "en")]
	[InlineData("schinese", "cn")]
	[InlineData("german", "rs")]
	public void SteamLanguageChoosesTheGameLanguage(string steamLanguage, string expected)
	{
		TestHost.FirstLaunch("splash");
		SteamApps.SetCurrentGameLanguage(steamLanguage);
		GameManager.gameLanguage = "rs";
		Splash(true);
		EngineHost.RunSeconds(5f);
		Assert.Equal(expected, GameManager.gameLanguage);
	}

	[Fact]
	public void MobileUsesTheSavedLanguageElseEnglishAndSavesIt()
	{
		TestHost.FirstLaunch("splash");
		// On Mobile the saved game_language decides. With none saved, "en" is chosen and stored; a
		// saved "cn" is used as it is.
		GameManager.gameEdition = "Mobile";
		GameManager.gameLanguage = "rs";
		Splash(true);
		EngineHost.RunSeconds(5f);
		Assert.Equal("en", GameManager.gameLanguage);
		Assert.Equal("en", PlayerPrefs.GetString("game_language"));

		PlayerPrefs.SetString("game_language", "cn");
		TestHost.Relaunch("splash");
		GameManager.gameEdition = "Mobile";
		Splash(true);
		EngineHost.RunSeconds(5f);
		Assert.Equal("cn", GameManager.gameLanguage);
	}

	[Fact]
	public void WithoutSplashIntroLoadsAfterOneSecondAndTheLanguageStays()
	{
		TestHost.FirstLaunch("splash");
		SteamApps.SetCurrentGameLanguage("schinese");
		GameManager.gameLanguage = "rs";
		Splash(false);
		// Without the splash, the intro loads between 0.95 s and 1.05 s, and the Steam language
		// "schinese" is not applied.
		EngineHost.RunSeconds(0.95f);
		Assert.Equal("splash", SceneManager.GetActiveScene().name);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("intro", SceneManager.GetActiveScene().name);
		Assert.Equal("rs", GameManager.gameLanguage);
	}
}
