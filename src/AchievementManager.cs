using UnityEngine;

/// <summary>
/// Unlocks achievements for the game's events. Reached through GetInstance, which makes one when
/// the scene has none (content packs may be unlocked before any scene object is up).
/// </summary>
public class AchievementManager : MonoBehaviour {
	private static AchievementManager instance;

	public static AchievementManager GetInstance () {
		if (instance == null) {
			instance = FindObjectOfType(typeof(AchievementManager)) as AchievementManager;
		}
		if (instance == null) {
			GameObject go = new GameObject("AchievementManager");
			instance = go.AddComponent<AchievementManager>();
		}
		return instance;
	}

	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}

	public void OnLevelPackBought (string achievementId) {
		GooglePlayMaster.UnlockAchievement(achievementId);
	}
}
