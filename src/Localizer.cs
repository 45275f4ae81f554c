/*
 * Shows the localized text for stringKey in the TextMesh on the same GameObject, and rewrites it
 * each time the language changes.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class Localizer : MonoBehaviour
{
    public Key stringKey;
    private TextMesh tMesh;
    
    private LanguageManager thisLanguageManager;

    private List<SmartCultureInfo> availableLanguages;

    void Start ()
    {
        tMesh = gameObject.transform.GetComponent<TextMesh> ();
        
        thisLanguageManager = LanguageManager.Instance;
	    
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
	    
        // Needs a KeyParser instance to exist, because GetInstance returns null without one.
        thisLanguageManager.GetTextValue (KeyParser.GetInstance ().GetKey (stringKey));
        
        if (tMesh != null &&
            tMesh.text != thisLanguageManager.GetTextValue (KeyParser.GetInstance ().GetKey (stringKey))) {
            tMesh.text = thisLanguageManager.GetTextValue (KeyParser.GetInstance ().GetKey (stringKey));
        }
    }
	
    void OnDestroy ()
    {
        // Unsubscribes only while a LanguageManager exists, so a destroyed object is not called on
        // later language changes.
        if (LanguageManager.HasInstance) {
            LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
        }
    }
	
    void OnLanguageChanged (LanguageManager languageManager)
    {
        // A GameObject without a TextMesh ignores language changes.
        if (tMesh != null) {
            tMesh.text = languageManager.GetTextValue (KeyParser.GetInstance ().GetKey (stringKey));
        }
    }
}
