// Stand-in for the Google Play Games plug-in: no service; it keeps every reported achievement
// progress and score in memory and the "UI" calls Debug.Log what was reported.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public IDictionary<string, double> Achievements
		{
			get { return new ReadOnlyDictionary<string, double>(achievements); }
		}

		public IDictionary<string, List<long>> Scores
		{
			get { return new ReadOnlyDictionary<string, List<long>>(scores); }
		}

		public void ResetForTest()
		{
			achievements.Clear();
			scores.Clear();
		}

		/// <summary>
		/// This stores the progress in memory and calls back with true at once. The real plug-in
		/// sends the progress to the Play Games service.
		/// </summary>
		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			achievements[achievementId] = progress;
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string leaderboardId, Action<bool> callback)
		{
			List<long> list;
			if (!scores.TryGetValue(leaderboardId, out list)) scores[leaderboardId] = list = new List<long>();
			list.Add(score);
			if (callback != null) callback(true);
		}

		/// <summary>
		/// Only logs the stored progress; the real call opens the achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			if (achievements.Count == 0)
			{
				Debug.Log("Achievements: none");
				return;
			}
			Debug.Log("Achievements: " + string.Join(", ", achievements.Select(a => a.Key + "=" + a.Value.ToString(CultureInfo.InvariantCulture))));
		}

		public void ShowLeaderboardUI()
		{
			if (scores.Count == 0)
			{
				Debug.Log("Leaderboards: none");
				return;
			}
			foreach (KeyValuePair<string, List<long>> board in scores)
				Debug.Log("Leaderboard " + board.Key + ": scores " + string.Join(", ", board.Value));
		}
	}
}
