using UnityEngine;
using SmartLocalization;

/// <summary>
/// Persists the chosen language in plain PlayerPrefs and builds localization key strings.
/// </summary>
public class KeyParser : MonoBehaviour
{
	// Save a static Instance of this class, so we can access it without having a direct reference.
    private static KeyParser instance = null;

    public static KeyParser GetInstance ()
    {
        if (instance == null) {
            Debug.Log ("Could not get KeyParser instance because it does not exists! Are you sure there is a KeyParser in the scene?");
        }
        return instance;
    }
	
	//if an Instance exists, allow us to destroy KeyParser (fixes error when changing from first to second scene and some cleanup is already in progress)
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	//check if an Instance exists, and if not, set instance equal to this
	void Awake()
	{
		// Do Not Destroy This One!
		DontDestroyOnLoad(this);

		// The first instance wins; later ones destroy their whole GameObject and return before
		// taking the language manager.
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Debug.LogError("It looks like there are two KeyParser in this scene. This should not happen!");
			Debug.Log("Destroying Gameobject. There can only be 1 instance of KeyParser at a time!");
			Destroy(this.gameObject);
			return;
		}
		
		thisLanguageManager = LanguageManager.Instance;
	}
	
	void Start ()
	{
		LoadLanguage ();
	}
	
	void OnLanguageChanged (LanguageManager languageManager)
	{
		
	}

	void OnEnable ()
	{
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
	}
	
	void OnDisable ()
	{
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
		// Saving on disable keeps the last loaded culture as the stored and default language; a
		// destroyed second KeyParser never took the language manager and saves nothing.
		if (thisLanguageManager != null)
			SaveLanguage ();
	}
	
	private LanguageManager thisLanguageManager;
	
	/// <summary>
	/// Prefixes the enum name, e.g. Key.Play gives "Localization.Play".
	/// </summary>
	public string GetKey (Key key)
	{
		return "Localization." + key.ToString ();
	}
	
	void SaveLanguage ()
	{
		PlayerPrefs.SetString ("Language", thisLanguageManager.CurrentlyLoadedCulture.languageCode);
		SmartLocalization.LanguageManager.Instance.defaultLanguage = thisLanguageManager.CurrentlyLoadedCulture.languageCode;
	}

	void LoadLanguage ()
	{
		
		// English is loaded first, then the stored language.
		if (thisLanguageManager.CurrentlyLoadedCulture.languageCode != PlayerPrefs.GetString ("Language", "en")) {
			LanguageManager.Instance.ChangeLanguage ("en");
			SmartLocalization.LanguageManager.Instance.ChangeLanguage (PlayerPrefs.GetString ("Language", "en"));
		}
	}
}
