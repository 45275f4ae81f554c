using UnityEngine;
using GooglePlayGames;

namespace iO {
	/// <summary>
	/// Leaderboard submission for the game's own leaderboard ids ("iO.level" plus the level number).
	/// </summary>
	public static class Social {
		public static void SubmitLeaderboardScore (long score, string leaderboardId) {
			PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, (bool success) => {
				if (success) {
					Debug.Log("Score " + score + " submitted to " + leaderboardId);
				} else {
					Debug.Log("Submitting score " + score + " to " + leaderboardId + " failed");
				}
			});
		}
	}
}
