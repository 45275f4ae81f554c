/*
 * Copies inspector settings into static fields on Start, then sends a score through Unity's
 * Android Java bridge to a static Java method, passing the current activity, key and time flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoregroundPlugin : MonoBehaviour {
	public string apiKey;
	public bool isTime = false;
	private static bool time = false;
	static string key = null;
	void Start() {
		// SubmitScore reads these statics, so it passes a null key until some instance's Start has
		// run.
		key = apiKey;
		time = isTime;
	}

	public static bool SubmitScore(float score) {
		using (AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
				using (AndroidJavaClass pluginClass = new AndroidJavaClass ("com.gamious.scoregroundplugin.ScoregroundPlugin")) {
					// The Java method's boolean result is returned as is.
					return pluginClass.CallStatic<bool> ("ToScoreground", activityObject, key, score, time);
				}
			}
		}
	}
}
