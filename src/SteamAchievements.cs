/*
 * Unlocks a Steam achievement only in the Steam edition and only when not already set, then stores
 * stats.
 */
using Steamworks;
using UnityEngine;

public static class SteamAchievements {
	public static bool achievementSet;
	
	public static void SetAchievement(string ach){
        if (GameManager.gameEdition == "Steam") {
            SteamUserStats.GetAchievement(ach, out achievementSet);
            if (!achievementSet){
				SteamUserStats.SetAchievement(ach);
				SteamUserStats.StoreStats ();
			}
        }
	}
}
