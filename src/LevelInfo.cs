/*
 * Describes one level and persists its completion, played flag, best time and award in
 * SecurePlayerPrefs, under keys built from the level's name. Two levels with the same name
 * therefore share saved state. The gold, silver and bronze time limits default to 3, 6 and 9.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelInfo
{
    private const string completedKey = "level-{0}-completed";
    private const string playedKey = "level-{0}-player";
    private const string awardKey = "level-{0}-award";
    private const string bestTimeKey = "level-{0}-besttime";

    public enum AwardType
    {
        None,
        Gold,
        Silver,
        Bronze
    }
    
    public string number;
    public string name;
	public GameObject prefab;
    public bool hasLeaderboards = false;
	
	[NonSerialized]
	public LevelCollection levelCollection;

    public float timeLimitGold = 3.0f;
    public float timeLimitSilver = 6.0f;
    public float timeLimitBronze = 9.0f;
    
    public bool Completed {
        get {
            return SecurePlayerPrefs.GetInt (string.Format (completedKey, name), 0) == 1;
        }
        set {
            SecurePlayerPrefs.SetInt (string.Format (completedKey, name), value ? 1 : 0);
        }
    }
    
    public bool Played {
        get {
            return SecurePlayerPrefs.GetInt (string.Format (playedKey, name), 0) == 1;
        }
        set {
            SecurePlayerPrefs.SetInt (string.Format (playedKey, name), value ? 1 : 0);
        }
    }

	public float BestTime {
		get {
			// A best time that was never stored reads as 0.
			return SecurePlayerPrefs.GetFloat (string.Format (bestTimeKey, name), 0.0f);
		}
		set {
			SecurePlayerPrefs.SetFloat (string.Format (bestTimeKey, name), value);
		}
	}

	public AwardType Award {
		get {
			string value = SecurePlayerPrefs.GetString (string.Format (awardKey, name), AwardType.None.ToString ());
			// The award is stored as the enum member's name, such as Silver, and parsed back. A
			// stored string that does not name a member makes Enum.Parse throw.
			return (AwardType)Enum.Parse (typeof (AwardType), value);
		}
		set {
			SecurePlayerPrefs.SetString (string.Format (awardKey, name), value.ToString());
		}
	}
}
