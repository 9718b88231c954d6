// Small replacement for the leaderboard and achievement service: nobody signs in here, so it logs what it would send or show.
using UnityEngine;

public static class SocialWrapper {
	public const string LEADERBOARD_MAIN = "leaderboard_main";
	public const string LEADERBOARD_HEADSHOTS = "leaderboard_headshots";

	public static bool isAuthenticate = false;

	public static void commitAchievement(string achievement, int percent) {
		Debug.Log(string.Format("SocialWrapper: commitAchievement {0} {1}%", achievement, percent));
	}

	public static void commitLeaderboard(string leaderboard, int score) {
		Debug.Log(string.Format("SocialWrapper: commitLeaderboard {0} {1}", leaderboard, score));
	}

	public static void showLeaderboardUI() {
		Debug.Log("SocialWrapper: showLeaderboardUI");
	}

	public static void showAchievementsUI() {
		Debug.Log("SocialWrapper: showAchievementsUI");
	}
}
