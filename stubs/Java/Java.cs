// Stand-ins for the Java classes that the engine's AndroidJavaClass reaches by full class name:
// the player's current activity, and the Scoreground score plug-in, which keeps submitted scores
// in a list instead of sending them to the Scoreground service.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public class Activity
	{
		public override string ToString() { return "UnityPlayerActivity"; }
	}

	public class UnityPlayer
	{
		public static object currentActivity = new Activity();
	}
}

namespace com.gamious.scoregroundplugin
{
	public class ScoregroundPlugin
	{
		public static readonly List<(string key, float score, bool isTime)> Submitted = new List<(string key, float score, bool isTime)>();

		public static bool ToScoreground(object activity, string apiKey, float score, bool isTime)
		{
			if (string.IsNullOrEmpty(apiKey))
			{
				Debug.LogWarning("Scoreground: refused score " + score + ", no API key");
				return false;
			}
			Submitted.Add((apiKey, score, isTime));
			Debug.Log("Scoreground: submitted " + (isTime ? "time " : "score ") + score);
			return true;
		}
	}
}
