/*
 * Covers the platform-facing pieces outside missions: unlocking achievements from saved level
 * progress, disabling components on network copies, and the on-screen log overlay. Clear writes
 * the PlayerPrefs keys that mark a range of levels done at one difficulty. Check runs the
 * achievement pass and returns everything stored so far, so its result only grows within a test.
 */
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

// Achievements, network players, log overlay.
public class PlatformTests
{
	static void Clear(int from, int to, int difficulty)
	{
		for (int i = from; i <= to; i++)
		{
			PlayerPrefs.SetInt("level" + i, 1);
			PlayerPrefs.SetInt("level" + i + "difficulty", difficulty);
		}
	}

	static string[] Check()
	{
		GameManager.CheckAchievements();
		return SteamUserStats.stored.ToArray();
	}

	[Fact]
	public void EpisodeAchievementsFollowClearedLevelsAndDifficultyOnceEachOnSteamOnly()
	{
		TestHost.FirstLaunch();
		Clear(1, 5, 2);
		Clear(6, 9, 1);
		// Levels 1–5 at difficulty 2 and levels 6–9 at difficulty 1 give these four achievements.
		string[] first = { "ACH_FIRST_BLOOD", "ACH_SPIN_DOCTOR", "ACH_A_GENT", "ACH_MASTER_A_GENT" };
		Assert.Equal(first, Check());
		// Clearing through level 30, with level 10 only at difficulty 0, adds WILD_CAT. Raising
		// level 10 to 1 adds REAL_A_GENT, and clearing 6–30 at 2 adds A_GENT_SUPREME. Each name is
		// stored once.
		Clear(10, 10, 0);
		Clear(11, 30, 1);
		Assert.Equal(new[] { "ACH_FIRST_BLOOD", "ACH_SPIN_DOCTOR", "ACH_A_GENT", "ACH_MASTER_A_GENT", "ACH_WILD_CAT" }, Check());
		Clear(10, 10, 1);
		Assert.Equal("ACH_REAL_A_GENT", Check()[5]);
		Clear(6, 30, 2);
		Assert.Equal(new[] { "ACH_REAL_A_GENT", "ACH_A_GENT_SUPREME" }, Check()[5..]);
		bool achieved;
		SteamUserStats.GetAchievement("ACH_A_GENT_SUPREME", out achieved);
		Assert.True(achieved);
		SteamUserStats.GetAchievement("ACH_BUTCHER", out achieved);
		Assert.False(achieved);

		TestHost.FirstLaunch();
		// On the Mobile edition, clearing every level at top difficulty stores nothing.
		GameManager.gameEdition = "Mobile";
		Clear(1, 30, 2);
		Assert.Empty(Check());
	}

	[Fact]
	public void NetworkPlayerSetupDisablesTheListedComponentsOnRemoteCopiesOnly()
	{
		TestHost.FirstLaunch("multiplayer");
		GameObject player = new GameObject("Player");
		AudioSource audio = player.AddComponent<AudioSource>();
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.transform.SetParent(player.transform);
		NetworkPlayerSetup setup = player.AddComponent<NetworkPlayerSetup>();
		// componentsToDisable is private, so reflection fills it before the copy is made.
		// Instantiate points the copy's list at the copy's own audio and child camera.
		typeof(NetworkPlayerSetup).GetField("componentsToDisable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(setup, new Behaviour[] { audio, camera });
		setup.isLocalPlayer = true;
		GameObject remote = Object.Instantiate(player);
		remote.GetComponent<NetworkPlayerSetup>().isLocalPlayer = false;
		EngineHost.Frame();
		Assert.True(audio.enabled && camera.enabled);
		Assert.False(remote.GetComponent<AudioSource>().enabled);
		Assert.False(remote.GetComponentInChildren<Camera>().enabled);
	}

	[Fact]
	public void ReporterGUIDrawsTheLogOverlayOnEachFrame()
	{
		TestHost.FirstLaunch();
		GameObject go = new GameObject("Reporter");
		Reporter reporter = go.AddComponent<Reporter>();
		go.AddComponent<ReporterGUI>();
		// Each frame the overlay redraws the whole log, putting the entry type first and a newline
		// after each entry.
		Debug.Log("mission started");
		EngineHost.Frame();
		Assert.Equal(1, reporter.drawCount);
		Assert.Equal("Log: mission started\n", reporter.drawnText);
		Debug.LogWarning("low ammo");
		EngineHost.Frame();
		Assert.Equal(2, reporter.drawCount);
		Assert.Equal("Log: mission started\nWarning: low ammo\n", reporter.drawnText);
	}
}
