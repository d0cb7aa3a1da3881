/*
 * Checks how GameManager saves to and loads from PlayerPrefs: saving after a level, reloading
 * after a relaunch, and how loading treats missing keys and the display mode.
 */
using UnityEngine;
using Xunit;

// GameManager.OnSaveGame, OnLoadGame, SetFullScreen, SetWindow.
public class SaveLoadTests
{
	[Fact]
	public void SaveThenLoadRestoresProgress()
	{
		TestHost.FirstLaunch();
		GameManager.OnFirstStart();
		GameManager.difficulty = 1;
		GameManager.levelScore[1] = 300;
		GameManager.gameScore = 300;
		GameManager.OnSaveGame(1);

		// Values are checked only after a relaunch and a load. Saving level 1 unlocks it and moves
		// progress to the next level, 2.
		TestHost.Relaunch();
		GameManager.OnLoadGame();

		Assert.Equal(1, GameManager.levelUnlocked[1]);
		Assert.Equal(300, GameManager.levelScore[1]);
		Assert.Equal(300, GameManager.gameScore);
		Assert.Equal(1, GameManager.difficulty);
		Assert.Equal(2, GameManager.progress);
		Assert.Equal(1, PlayerPrefs.GetInt("level1difficulty"));
	}

	[Fact]
	public void LevelDifficultyIsOnlyRaisedAndLevelZeroSavesSettingsOnly()
	{
		TestHost.FirstLaunch();
		GameManager.difficulty = 2;
		GameManager.OnSaveGame(4);
		GameManager.difficulty = 0;
		GameManager.sfxVolume = 0.3f;
		// A later save of level 4 at difficulty 0 keeps the stored 2. Saving level 0 writes
		// settings such as sfx_volume but no level0 key.
		GameManager.OnSaveGame(4);
		Assert.Equal(2, PlayerPrefs.GetInt("level4difficulty"));

		GameManager.OnSaveGame(0);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("sfx_volume"));
		Assert.False(PlayerPrefs.HasKey("level0"));
	}

	[Fact]
	public void ProgressIsCappedAtTheLevelLimit()
	{
		TestHost.FirstLaunch();
		for (int i = 1; i <= 25; i++)
			PlayerPrefs.SetInt("level" + i, 1);
		// Twenty-five cleared levels still give progress equal to levelLimit.
		GameManager.OnLoadGame();
		Assert.Equal(GameManager.levelLimit, GameManager.progress);
	}

	[Fact]
	public void GoreIsReadOnlyWhenSaved()
	{
		TestHost.FirstLaunch();
		GameManager.goreOff = 1;
		// With no gamegore key, loading leaves the value already in memory.
		GameManager.OnLoadGame();
		Assert.Equal(1, GameManager.goreOff);

		PlayerPrefs.SetInt("gamegore", 0);
		GameManager.OnLoadGame();
		Assert.Equal(0, GameManager.goreOff);
	}

	[Fact]
	public void FullscreenSettingSwitchesTheScreen()
	{
		TestHost.FirstLaunch();
		// Fullscreen 0 gives a 1280 × 720 window. Fullscreen 1 switches to fullscreen at the
		// current resolution's width.
		PlayerPrefs.SetInt("fullscreen", 0);
		GameManager.OnLoadGame();
		Assert.False(GameManager.fullscreen);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);

		PlayerPrefs.SetInt("fullscreen", 1);
		GameManager.OnLoadGame();
		Assert.True(Screen.fullScreen);
		Assert.Equal(Screen.currentResolution.width, Screen.width);
	}
}
