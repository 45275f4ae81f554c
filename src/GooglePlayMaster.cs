using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Reports achievements and level times to Google Play Games.
/// </summary>
public static class GooglePlayMaster {
	private const string leaderboardPrefix = "leaderboard_level_";

	public static void UnlockAchievement (string achievementId) {
		PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, (bool success) => {
			if (success) {
				Debug.Log("Achievement unlocked: " + achievementId);
			} else {
				Debug.Log("Achievement unlock failed: " + achievementId);
			}
		});
	}

	/// <summary>
	/// Each level has its own leaderboard, "leaderboard_level_" plus the level number.
	/// </summary>
	public static void PostTimeToLeaderboard (int levelNumber, long time) {
		string leaderboardId = leaderboardPrefix + levelNumber;
		PlayGamesPlatform.Instance.ReportScore(time, leaderboardId, (bool success) => {
			if (success) {
				Debug.Log("Time " + time + " posted to " + leaderboardId);
			} else {
				Debug.Log("Posting time " + time + " to " + leaderboardId + " failed");
			}
		});
	}
}
