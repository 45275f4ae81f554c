using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene-wide singleton holding the content packs, the level currently instantiated and the pause
/// state. Callers reach it through Instance.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public delegate void ContentAddedHandler(ContentPack pack);

    public delegate void OnLevelCompletedDelegate(LevelInfo levelInfo);

    public delegate void OnLevelStartDelegate(LevelInfo levelInfo);

    public const string LevelSelectionScene = "levels";
    public bool nvidiaDevice;
    public Material FancyShader;
    public Material noFancyShader;
    public Camera backgroundCamera;
    public GameObject testControlsLevel;
    public SplashMenu splashMenu;
    public InGameButtons inGameButtons;

    public ContentPack mainContent;
    //Holds all the data from the packages
    public List<ContentPack> content;
    private LevelInfo currentLevel;
    public GameObject currentLevelRoot;
    private static LevelManager instance;
    public List<LevelCollection> levelCollections = new List<LevelCollection>();
    private Dictionary<string, ContentPack> contentPacks = new Dictionary<string, ContentPack>();
    public OnLevelStartDelegate onLevelStartCallback;
    public OnLevelCompletedDelegate onLevelCompletedCallback;

    public event ContentAddedHandler ContentAdded;

    public event System.Action Completed;

    public event System.Action LevelLoaded;

    private bool isLevelPauzed;

    public LevelInfo CurrentLevel
    {
        get
        {
            return currentLevel;
        }
    }

    public static LevelManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // A second LevelManager only logs an error. It still replaces the instance, so the last
        // one to run Awake wins.
        if (instance != null)
            Debug.LogError("Multiple LevelManagers present in the scene!", this);

        instance = this;

        if (SystemInfo.graphicsDeviceVendor.Contains("NVIDIA"))
        {
            print("nvidiaDevice");
            nvidiaDevice = true;
        }
        //Converts the ContentPacks to Dictionary
        for (int i = 0; i < content.Count; i++)
        {
            // Pack names are dictionary keys, so two packs sharing a name throw in AddContent.
            AddContent(content[i]);
        }

        //Most levels are dependent on the object trail so we add it at all times, except test level
        if (mainContent != null && !contentPacks.ContainsValue(mainContent))
            AddContent(mainContent);

        LockCursor();
    }

    void LockCursor()
    {
        Screen.lockCursor = true;
    }

    void OnApplicationFocus()
    {
        LockCursor();
    }

    void Start()
    {
        ReleaseManager releaseManager = ReleaseManager.Instance;
        if (releaseManager != null)
        {
            if (releaseManager.currentProfile.unlockAllContent)
            {
                // Packs go back to their defaults first, then every known pack is unlocked.
                ResetAllContentPackLockStates();
                SetAllContentPackLockStates(false);
                SetContentPackLockedState("demo", false); //you don't need the demo...
            }
            else
            {
                Debug.Log("locking All Content");
                // Names with no registered pack are ignored by SetContentPackLockedState.
                SetContentPackLockedState("demo", false);
                SetContentPackLockedState("fullgame", false);
                SetContentPackLockedState("DLC", false);
            }
        }
    }

    /// <summary>
    /// Destroys the previous level and instantiates the new one with its Player paused. The prefab
    /// must contain a Player, or the Pauze call throws.
    /// </summary>
    public void PreLoadLevel(LevelInfo levelinfo)
    {
        UnloadLevel();
        currentLevel = levelinfo;
        // Trying to load the level straight from the prefab reference
        if (levelinfo.prefab != null)
        {
            currentLevelRoot = GameObject.Instantiate(levelinfo.prefab);
            SetShader();
            var audioListener = currentLevelRoot.GetComponentInChildren<AudioListener>();
            // Any AudioListener inside the level prefab is removed.
            if (audioListener != null)
                Destroy(audioListener);
            var player = currentLevelRoot.GetComponentInChildren<Player>();
            player.Pauze();
        }
        else
        {
            LevelCollection levelCollection = levelinfo.levelCollection;
            Debug.LogError(String.Format("Level '{1}' at index {0} in collection '{2}' does not have an attached level prefab", levelCollection.IndexOf(levelinfo), levelinfo.name, levelCollection.name));
        }
    }

    public void LoadLevel(LevelInfo levelinfo)
    {
        PreLoadLevel(levelinfo);

        // Goes through the property setter, which calls UnPauze. That needs currentLevelRoot to
        // hold a Player.
        IsLevelPauzed = false;
        var previewCamera = currentLevelRoot.GetComponentInChildren<PreviewCamera>();
        
        if (previewCamera != null)
        {
            previewCamera.camera.enabled = false;
            
            //*
            //* Nvidia performance...
            //* 
            if (nvidiaDevice)
            {
                // Needs active objects named "Player" and "End" in the scene, or this throws.
                GameObject stars = GameObject.Instantiate(GameObject.Find("Player").GetComponent<Player>().stars, GameObject.Find("End").transform.position, Quaternion.identity) as GameObject;
                stars.name = "Stars";
                stars.transform.parent = currentLevelRoot.transform;
            }
        }

        if (LevelLoaded != null)
            this.InvokeNextFrame(LevelLoaded); //"After" OnLoad, wait for components to Awake()

        //set current level as played
        CurrentLevel.Played = true;

        if (onLevelStartCallback != null)
            onLevelStartCallback(CurrentLevel);

        //Resetting the timer..
        LevelTimer.Instance.Stop();
        LevelTimer.Instance.Reset();
        var player = currentLevelRoot.GetComponentInChildren<Player>();
        // With firstMoveDone false, UnPauze will not restart the timer until the player has moved.
        player.firstMoveDone = false;
    }

    //Destroy the loaded level
    public void UnloadLevel()
    {
        Time.timeScale = 1;
        //so ui things can still move
        if (currentLevelRoot != null)
        {
            // Destroy is deferred to the end of the frame, and currentLevelRoot keeps pointing at
            // the old object until it is reassigned.
            GameObject.Destroy(currentLevelRoot);
        }
    }

    public void AddContent(ContentPack pack)
    {
        if (pack == null)
        {
            Debug.LogError("Tried to add ContentPack but reference was null!", this);
            return;
        }

        contentPacks.Add(pack.name, pack);

        List<LevelCollection> packLevelCollections = pack.levelcollections;

        for (int i = 0; i < packLevelCollections.Count; i++)
        {
            LevelCollection levelCollection = packLevelCollections[i];

            // A collection shared by several packs gets every one of those packs appended here,
            // once per AddContent call.
            levelCollection.packs.Add(pack);

            
            if (!levelCollections.Contains(levelCollection)) // don't add level collections twice
                levelCollections.Add(levelCollection);
            

            List<LevelInfo> levels = levelCollection.levels;

            for (int j = 0; j < levels.Count; j++)
            {
                LevelInfo levelInfo = levels[j];
                // Sets the back-reference that LoadNextLevel and error messages rely on.
                levelInfo.levelCollection = levelCollection;

                if (levelInfo.prefab == null)
                {
                    String message = String.Format("Level {0} '{1}' in LevelCollection '{2}' is missing a prefab!!!", levelInfo.number, levelInfo.name, levelCollection.name);
                    Debug.LogError(message, levelCollection.gameObject);
                }
            }
        }

        if (ContentAdded != null)
            ContentAdded(pack);

    }

    /// <summary>
    /// Loads the next level in the current collection.
    /// </summary>
    /// <returns>
    /// <c>true</c> if another level is loaded, <c>false</c> otherwise.
    /// </returns>
    public bool LoadNextLevel()
    {
        if (backgroundCamera != null)
        {
            backgroundCamera.enabled = true;
        }
        else
        {
            // A looked-up camera is stored for later calls but is not enabled on this one.
            backgroundCamera = GameObject.Find("Background Camera").camera;
        }
        LevelCollection collection = CurrentLevel.levelCollection;

        int nextIndex = collection.IndexOf(CurrentLevel) + 1;
        // On the last level of a collection nothing is paused or disabled, and false is returned.
        if (nextIndex < collection.Length)
        {
            LevelInfo nextLevel = collection[nextIndex];
            // Buttons stay disabled and the game paused until loadLevelAction runs, which may be
            // only after a splash screen closes.
            inGameButtons.Disable();
            inGameButtons.PauzeGame();
            //After Callback is invoked, the library load a new level
            Action loadLevelAction = () =>
            {
                LoadLevel(nextLevel);
                inGameButtons.Enable();
                inGameButtons.UnPauzeGame();

            };

            //* Check if there are splashscreen for this level
            if (collection.startSplash == null)
            {
                Debug.Log("Startsplash == null");
                loadLevelAction();
            }
            else if (collection.startSplash.Length <= Convert.ToInt16(nextLevel.number) - 1)
            {
                Debug.Log("levels.startSplash.Length < (Convert.ToInt16(levels[levels.IndexOf (nextLevel)].number)-1)");
                loadLevelAction();
            }
            else if (collection.startSplash[Convert.ToInt16(nextLevel.number) - 1] != null)
            {
                Debug.Log("levels.startSplash[(Convert.ToInt16(levels[levels.IndexOf (nextLevel)].number) -1)] != null");
                // The level is loaded only when the splash menu invokes the callback.
                splashMenu.Enable(collection.startSplash[Convert.ToInt16(nextLevel.number) - 1], loadLevelAction);
            }
            else
            {
                Debug.Log("else");
                loadLevelAction();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="LevelManager"/> is level pauzed.
    /// </summary>
    /// <value>
    /// <c>true</c> if is level pauzed; otherwise, <c>false</c>.
    /// </value>
    public bool IsLevelPauzed { 
        get{ return isLevelPauzed; }
        // Every assignment calls Pauze or UnPauze, even when the value is unchanged.
        set{
            isLevelPauzed = value;
            if (isLevelPauzed)
            {
                Pauze();
            }
            else
            {
                UnPauze();
            }
        }
		
    }

    /*
     * IMPORTANT FUNCTION
     * 
     * Raises Completed and calls onLevelCompletedCallback with 
     * the levelInfo of the last level you just finished.
     * Use this to pass the result to your webservice!
     */
    public void CompleteLevel()
    {
        // Completed is set before the event and callback run, so handlers see the level as
        // finished.
        CurrentLevel.Completed = true;
        if (Completed != null)
            Completed();
        TryUploadTimeToLeaderboards(CurrentLevel);

        if (onLevelCompletedCallback != null)
            onLevelCompletedCallback(CurrentLevel);
    }
	
    /// <summary>
    /// Pauze all rigidbodies in the current level
    /// </summary>
    private void Pauze()
    {
        // Pauze the rigodbody
        Rigidbody[] rigidBodies = Instance.currentLevelRoot.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody b in rigidBodies)
        {
            b.Pauze();
        }
        // Stop the timer
        LevelTimer.Instance.Stop();
        // Notify scripts 
        Instance.currentLevelRoot.BroadcastMessage("Pauze");
    }

    /// <summary>
    /// Start all rigidbodies in the current level (after pauze)
    /// </summary>
    private void UnPauze()
    {
        // The timer resumes only once the player has made a first move. Rigidbodies are not
        // touched here.
        if (currentLevelRoot.GetComponentInChildren<Player>().firstMoveDone)
            LevelTimer.Instance.StartTimer();
        // Notify scripts 
        Instance.currentLevelRoot.BroadcastMessage("UnPauze");
    }

    public void LoadControlsLevel()
    {
        UnloadLevel();

        // currentLevel is left as it was, and SetShader is not applied to this level.
        if (testControlsLevel != null)
        {
            currentLevelRoot = GameObject.Instantiate(testControlsLevel);
            var audioListener = currentLevelRoot.GetComponentInChildren<AudioListener>();
            if (audioListener != null)
                Destroy(audioListener);
        }
    }

    public int GetLevelCollectionCount()
    {
        // Indices count only non-hidden collections, in the order they were added. The list is
        // rebuilt on every call.
        var visible = levelCollections.Where(x => !x.IsHidden).ToList();
        return visible.Count;
    }

    public LevelCollection GetLevelCollection(int index)
    {
        var visible = levelCollections.Where(x => !x.IsHidden).ToList();
        // An index outside the visible range throws ArgumentOutOfRangeException.
        return visible[index];
    }

    /// <summary>
    /// Locks/Unlock a content pack so the player can't visit that level yet
    /// </summary>
    /// <param name="name">Name of the content pack</param>
    /// <param name="locked">The locked state for this pack (locked = locked(true)/unlocked(false))</param>
    public void SetContentPackLockedState(String name, bool locked)
    {
        ContentPack pack;
        //* TryGetValue doesn't throw exceptions
        contentPacks.TryGetValue(name, out pack);

        if (pack != null)
        {
            pack.IsLocked = locked;
        }
    }

    /// <summary>
    /// Locks/Unlocks all known content packs
    /// </summary>
    /// <param name="locked">The locked state for all content packs (locked = locked(true)/unlocked(false))</param>
    public void SetAllContentPackLockStates(Boolean locked)
    {
        foreach (ContentPack pack in contentPacks.Values)
        {
            pack.IsLocked = locked;
        }
    }

    /// <summary>
    /// Sets all content pack lock states to their default value.
    /// </summary>
    public void ResetAllContentPackLockStates()
    {
        foreach (ContentPack pack in contentPacks.Values)
        {
            pack.ResetLockStateToDefault();
        }
    }

    public PreviewCamera GetPreviewCamera()
    {
        return currentLevelRoot.GetComponentInChildren<PreviewCamera>();
    }

    /// <summary>
    /// Hack for content packs...
    /// </summary>
    [ContextMenu("UnlockAll")]
    private void UnlockAll()
    {
        SetAllContentPackLockStates(false);
    }

    //Sends the level's best time via iO.Social and to the gp leaderboard.
    private void TryUploadTimeToLeaderboards(LevelInfo level)
    {
        if (level.hasLeaderboards)
        {
            //Get the correct leaderboardId
            string leaderboardId = String.Format("iO.level{0}", level.number);
            //Send the score
            iO.Social.SubmitLeaderboardScore((long)(level.BestTime * 100), leaderboardId);
            //publish for gp leaderboard
            GooglePlayMaster.PostTimeToLeaderboard(Convert.ToInt16(level.number), (long)Mathf.Round(level.BestTime * 1000));

        }

    }

    public void SetShader()
    {
        // Searches the whole scene, not just the level root, and finds active objects only. Each
        // tagged object needs a renderer.
        GameObject[] lineObjects = GameObject.FindGameObjectsWithTag("line");
        Material lineMaterial;

        if (nvidiaDevice)
        {
            lineMaterial = FancyShader;
        }
        else
        {
            lineMaterial = noFancyShader;
        }

        foreach (GameObject lineObject in lineObjects)
        {
            lineObject.renderer.material = lineMaterial;
        }
    }

}
