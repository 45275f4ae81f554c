/*
 * Holds the current release profile in a scene singleton; the last manager to wake becomes
 * Instance. Each profile is a component of flags for content unlocking, advertisements and the
 * store.
 */
using UnityEngine;

public class ReleaseManager : MonoBehaviour {

    public ReleaseProfile currentProfile = null;

    private static ReleaseManager instance;
    public static ReleaseManager Instance {
        get { return instance; }
    }

    private void Awake() {
        if (instance != null)
            Debug.LogError("Multiple ReleaseManagers present in the scene!", this);

        instance = this;
    }
}

public class ReleaseProfile : MonoBehaviour {
    public string description = null;

    public bool unlockAllContent;
    public bool showAdvertisements;
    public bool contentStore;
}
