using UnityEngine;
using SmartLocalization;
using System.Text.RegularExpressions;

//To localize a UILabel widget and make UILabel visible in Editor
[RequireComponent(typeof(UIWidget))]
public class LocalizeWidget : MonoBehaviour
{
    //Change the String value from the inspector
    public Key stringKey;

    private UILabel label;						//The widget as a UILabel
    private string tempLabel;						//the label text with its spaces removed, to match a Key name

    private SmartLocalization.LanguageManager thisLanguageManager;
    private string originalText;
    private string oldString;
    private string newString;

    private bool retranslate;
    private bool translateActive;

    //Strings returned when unlabeled object is faced
    string[] exceptions = { "[ffffff]Trial\nPack", string.Empty };

    void Awake()
    {
        // Subscribed in Awake so language changes are received even before Start runs.
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
    }
    void Start()
    {
        //Find SmartLocalization.LanguageManager manager instance
        thisLanguageManager = SmartLocalization.LanguageManager.Instance;

        FindLabel();							//Find Label in a widget
        oldString = label.text;					//Store initial value to observe for changes every fixed update
        if (stringKey == Key.DoNotTranslate || stringKey == Key.none)
        {
            Debug.LogError("String == null/empty, from gameObject: " + gameObject.transform.name + ", with parent: " + gameObject.transform.parent.name);

        }
        else
            GetCorrectKey();

        //If there is no string Key found, but there is a Label Object somehow: get the current corresponding text
        if (stringKey == Key.none)
        {
            label.text = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(stringKey));
        }

        Translate();							//Translate string into correct language
    }

    private void FindLabel()
    {
        UIWidget widget = GetComponent<UIWidget>();
        // The widget must be a UILabel. Otherwise label is null and the next line throws.
        label = widget as UILabel;					//Get UILabel from Widget. 

        //Check for typical exceptions
        for (int i = 0; i < exceptions.Length; i++)
        {
            // Labels showing one of these texts get Key.none and are not matched against keys.
            if (label.text == exceptions[i])
            {
                Debug.Log("Exception found");
                stringKey = Key.none;
            }
        }
        if (label.text == null)
        {
            stringKey = Key.none;
        }
        else
        {
            originalText = label.text;	//Finally save the original text in its initial language
        }
    }

    private void GetCorrectKey()
    {
        //Store current language key
        if (thisLanguageManager == null && SmartLocalization.LanguageManager.HasInstance)
        {
            thisLanguageManager = SmartLocalization.LanguageManager.Instance;
        }
        string language = thisLanguageManager.CurrentlyLoadedCulture.languageCode;

        if (stringKey == Key.DoNotTranslate)
        {
            return; //this key has been assigned to not translate
        }

        //Letting the label's original text be the key during this step.
        if (thisLanguageManager.CurrentlyLoadedCulture.languageCode != "en")
        {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
        }

        tempLabel = FormatStringKey(label.text);

        string[] enumNames = System.Enum.GetNames(typeof(Key));
        foreach (string keyName in enumNames)
        {
            // Exact, case-sensitive match. For example, "Best Time" becomes "BestTime", which must
            // equal a Key name.
            if (tempLabel == keyName)
            {							//Parses the label text (e.g. Best Time) 
                stringKey = (Key)System.Enum.Parse(typeof(Key), FormatStringKey(label.text)); //The label text with its spaces removed, as a Key for SmartLocalization's string getting
                LanguageManager.Instance.ChangeLanguage(language);				//change back to original language
                if (this.enabled)													//only run the following code on an active game object
                {
                    UpdateString();										//update and localize the string immediately upon getting the correct key. Skipping an update function call
                }
            }
        }
        if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != language)
        {
            LanguageManager.Instance.ChangeLanguage(language);				//change back to original language when no key matched
        }
    }
    private string FormatStringKey(string keyWithSpaces)
    {
        // Removes every whitespace run, line breaks included.
        return Regex.Replace(keyWithSpaces, @"\s+", string.Empty);
    }

    //change text
    private void UpdateString()
    {
        // This object shows its text through a TextMesh, which it must have, instead of the label.
        if (name == "ControlsInstructionText")
        {
            if (GetComponent<TextMesh>().text != thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(stringKey)))
            {
                GetComponent<TextMesh>().text = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(stringKey));
            }
        }
        else
        {
            // The label is written only when the localized value differs from what it shows.
            if (label.text != thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(stringKey)))
            {
                label.text = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(stringKey));
            }
        }
    }

    //change text and initiate Localize call
    private void Translate()
    {
        FindLabel();							//Find Label
        oldString = label.text;					//Store initial value
        GetCorrectKey();
    }

    void FixedUpdate()
    {
        newString = label.text;
        if (oldString != newString && newString != string.Empty)
        {
        }
    }

    void OnEnable()
    {
        // Skipped while the localization singletons are not yet available. Start translates later
        // in that case.
        if (SmartLocalization.LanguageManager.HasInstance && KeyParser.GetInstance() != null)
            Translate();												//Retranslate when enabled
    }



    void OnDestroy()
    {
        // Unsubscribing only when the manager still exists keeps teardown from touching a
        // destroyed manager.
        if (SmartLocalization.LanguageManager.HasInstance)
        {

            SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
        }
    }

    void OnLanguageChanged(LanguageManager languageManager)
    {
        // label is null until FindLabel has run, so events arriving earlier are ignored.
        if (label != null && this.enabled)
        {
            UpdateString();
        }
    }
}
