/*
 * Keeps each content pack's locked and hidden flags as integers in SecurePlayerPrefs, under keys
 * built from the GameObject name. Renaming the object therefore loses its saved state. Unlocking a
 * pack can hide another pack and report the purchase to the achievement manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContentPack : MonoBehaviour
{
	/// <summary>
	/// The {0} is filled with the GameObject name, so a pack named Pack1 uses the key
	/// content-Pack1-locked.
	/// </summary>
	private const string lockedKey = "content-{0}-locked";
	private const string hiddenKey = "content-{0}-hidden";

	[SerializeField]
	private bool defaultLocked;
	public string title = string.Empty;
	public string description = string.Empty;
	public Texture storeSplash;
	public ContentPack hideOnUnlock;

	public string achievementId = string.Empty;
	
	public List<LevelCollection> levelcollections;
	

	public bool IsLocked {
		get {
			// Until a value is stored, the serialized defaultLocked decides the result;
			// ResetLockStateToDefault deletes the key to fall back to it.
			return SecurePlayerPrefs.GetInt (string.Format (lockedKey, name), defaultLocked ? 1 : 0) == 1;
		}
		set {
		    SecurePlayerPrefs.SetInt (string.Format (lockedKey, name), value ? 1 : 0);
			if (!value && hideOnUnlock != null)
			{
				hideOnUnlock.IsHidden = true;
			}
			if (!value && achievementId != string.Empty)
			{
				//we've actually bought the pack and not started it from IAP panel after a restore
				AchievementManager.GetInstance().OnLevelPackBought(achievementId);
			}
		}
	}
	
	public void ResetLockStateToDefault ()
	{
		SecurePlayerPrefs.DeleteKey (string.Format (lockedKey, name));
	}
	
	public bool IsHidden {
		get {
			return SecurePlayerPrefs.GetInt (string.Format (hiddenKey, name), 0) == 1;
		}
		set {
			SecurePlayerPrefs.SetInt (string.Format (hiddenKey, name), value ? 1 : 0);
		}
	}

	[ContextMenu("Hide")]
	public void Hide ()
	{
		IsHidden = true;
	}

	[ContextMenu("Unhide")]
	public void UnHide ()
	{
		IsHidden = false;
	}
}
