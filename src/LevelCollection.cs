/*
 * Groups LevelInfo entries with the content packs that grant them, and derives lock, hidden and
 * progress state from those packs and levels. The packs list is not serialized, so it starts empty
 * unless something fills it at runtime. The indexer stamps each level it returns with this
 * collection, because that back-reference is not serialized either.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelCollection : MonoBehaviour
{
    public enum Identifier
    {
        Unknown,
        Demo,
        Tutorials,
        LevelPack1,
        LevelPack2,
        LevelPack3,
        LevelPack4,
        LevelPack5,
        LevelPack6,
        ImpossiballPack,
	    DLC
    }
	
    public LevelCollection.Identifier identifier;
    
    public string title;

    [NonSerialized]
    public List<ContentPack> packs = new List<ContentPack>();

    [SerializeField]
    public List<LevelInfo> levels = new List<LevelInfo> ();

    public string[] prerequisites;

    public Vector2 position;
    
    public Texture[] startSplash;

    public Texture endSplash;

    public ContentPack linkBuy;

    public bool IsLocked {
        get {
            // With an empty packs list this returns true, so the collection stays locked until an
            // unlocked pack is added.
            foreach (var pack in packs) {
                if (!pack.IsLocked) {
                    return false;
                }
            }
            return true;
        }
    }
    
    public bool IsHidden {
        get {
            foreach (var pack in packs) {
                if (!pack.IsHidden) {
                    return false;
                }
            }
            return true;
        }
    }

    public LevelInfo this [int index] {
        get {
            // An index outside 0 to Length-1 throws, as List indexing does.
            LevelInfo levelInfo = levels [index];
            levelInfo.levelCollection = this;
            return levelInfo;
        }
    }

    public int Length {
        get { return levels.Count; }
    }
    
    public int IndexOf (LevelInfo level) {
        return levels.IndexOf (level);
    }
    
    public void Add (LevelInfo item) {
        levels.Add (item);
    }

    public int Progress {
        get {
            int completed = 0;
            for (int i = 0; i < levels.Count; ++i) {
                if (levels [i].Completed) {
                    completed++;
                }
            }
            return completed;
        }
    }
    
    
    public int LevelsPlayed {
        get {
            int playedAndCompleted = 0;
            for (int i = 0; i < levels.Count; ++i) {
                // A level counts only if it is both played and completed: three played levels of
                // which two are completed give 2.
                if (levels [i].Played && levels [i].Completed) {
                    playedAndCompleted++;
                }
            }
            return playedAndCompleted;
        }
    }

	public bool Completed {
		get {
			// An empty collection has Progress 0 equal to Count 0, so it counts as completed.
			return Progress == levels.Count;
		}
	}
}
