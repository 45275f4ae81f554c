using System;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using System.Text.RegularExpressions;

/// <summary>
/// Translates a string by matching it, spaces removed, against the names of the Key enum. Strings
/// that match no key are handed back unchanged.
/// </summary>
public class StringLocalizer : MonoBehaviour 
{
    //This one is used to set strings in Unity Editor, if needed
    //for some special reason, which translates to text. 
    public Key stringKey;
    string text;

    //variables
    LanguageManager thisLanguageManager;
    List<SmartCultureInfo> availableLanguages;

	public string originalText;
	public bool didTranslate = false;

    // Use this for initialization
    void Start () 
    {
		thisLanguageManager = LanguageManager.Instance;

        //Events
        LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
    }
	
	// Update is called once per frame
	void Update () 
	{
		if(thisLanguageManager == null)
        {
            if(LanguageManager.HasInstance)
            {
                thisLanguageManager = LanguageManager.Instance;
            }
            else
            {
                Debug.LogError("LanguageManager does not have an instance");
            }
        }
	}

	//Called by any of the Scripts that handles the translation
	public string TranslateString(string originalString)
	{

		// Reset before each call, since only GetCorrectKey sets it and a flag left over from an
		// earlier match would return the wrong key's text.
		didTranslate = false;
		
		text = originalString;
		originalText = originalString;
		string translatedValue = GetTranslatedText();
        // When no key matched, stringKey still holds whatever it held before, so the value fetched
        // for it is thrown away here.
        if (didTranslate)
        {
            return translatedValue;
        }
        else
        {
            return originalText;
        }		
    }

	string GetTranslatedText()
	{
        //We have to check if we need to switch enumkey, since it sets with out spaces
        SetStringKey();

		if (thisLanguageManager == null)
		{
			thisLanguageManager = LanguageManager.Instance;
            if (thisLanguageManager == null)
            {
                Debug.Log(LanguageManager.HasInstance);
            }
		}
		// Throws if there is still no language manager at this point, because the branch above
		// only logs.
		return thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(stringKey));
	}

    void OnDestroy()
    {
        if(LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
        }
        
    }

    void OnLanguageChanged(LanguageManager languageManager)
    {

        //We have to check if we need to switch enumkey, since it sets with out spaces
        SetStringKey();

        // Nothing is refreshed until TranslateString has given this component a text.
        if(text != null)
        {
            text = languageManager.GetTextValue(KeyParser.GetInstance().GetKey(stringKey));
        }
        
    }

    void SetStringKey()
    {
        GetCorrectKey();
    }

    void GetCorrectKey()
    {
        if (text == null)
        {
            return;
        }

        // Enum names have no spaces, so "Best Time" must become "BestTime" before it can match.
        text = FormatStringKey(text);

        var keys = Enum.GetNames(typeof(Key));
        foreach (var keyName in keys)
        {
            if (text == keyName)
            {
                // The match is case sensitive, so "besttime" would not match "BestTime".
                stringKey = (Key)Enum.Parse(typeof(Key), text);
                didTranslate = true;
                return;
            }
        }
    }

    //Remove spaces in between words
    string FormatStringKey(string keyWithSpaces)
    {
        return Regex.Replace(keyWithSpaces, @"\s+", String.Empty);
    }

}
