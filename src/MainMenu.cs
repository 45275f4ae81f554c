/*
 * Main menu on a RotatingMenu wheel. Start adds one button per action, recording an English label
 * for it in labels and an action in handlers, and then selects the first item. Select moves the
 * highlight and rewrites the centre button's label in the current language. Clicking the centre
 * button, confirming, or selecting the already selected item runs the selected button's handler.
 * Every input handler does nothing until EnableInput runs, which Start schedules after inputDelay
 * seconds. The language item cycles through the supported languages, and OnLanguageChanged,
 * subscribed while the menu is enabled, updates the centre label.
 */
using UnityEngine;
using iO;
using System.Collections.Generic;

public class MainMenu : RotatingMenu {
	public string normalItemSprite = "optional_graphic";
	public string activeItemSprite = "active_graphic";
	
	public const string playIconSprite = "play_icon";
	public const string musicIconSprite = "sound_icon";
	public const string musicMuteIconSprite = "sound_icon_mute";
	public const string controlsIconSprite = "controls_icon";
	public const string infoIconSprite = "credits_icon";
	public const string everyplayIconSprite = "everyplay_icon";
	public const string languageIconSprite = "icon_language";
	public const string playServiceIcon = "icon_achievements";
	public const string leaderboardsIcon = "icon_leaderboards";
	
	public ControlsSelectionMenu controlsMenu;
	public LevelGroupMenu levelGroupMenu;
	public LevelPackMenu levelPackMenu;
	public InfoMenu infoMenu;
	public SplashMenu splashMenu;
	public TitleMenu titleMenu;
	
	public AudioClip menuTrack;
	public Texture controlsSplash;
	
	/// <summary>
	/// English names that are turned into Key values by removing spaces. The language entry holds
	/// localized text instead, since Select uses Key.Language for that item.
	/// </summary>
	private Dictionary<GameObject, string> labels;
	private Dictionary<GameObject, UIEventListener.VoidDelegate> handlers;
	
	private bool started;
	private bool rotating;
	private bool selectedBefore;
	private bool inputEnabled;
	private float inputDelay;
	private int languageCounter = 1;
	SmartLocalization.LanguageManager thisLanguageManager;
	private List<SmartLocalization.SmartCultureInfo> availableLanguages;

	private void EnableInput () {
		inputEnabled = true;
	}
	
	protected override void OnEnable () {
		base.OnEnable();
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
	}
	
	public void Enable () {
		NGUITools.SetActive(gameObject, true);
		
		base.OnEnable();
	}
	
	protected override void Start () {
		base.Start();
		
		labels = new Dictionary<GameObject, string>();
		handlers = new Dictionary<GameObject, UIEventListener.VoidDelegate>();
		
		thisLanguageManager = SmartLocalization.LanguageManager.Instance;

		SmartLocalization.SmartCultureInfo sysLang = thisLanguageManager.GetSupportedSystemLanguage();
		// Switches to the system language when it is supported.
		if(sysLang != null){ thisLanguageManager.ChangeLanguage(sysLang); }

		// availableLanguages stays null when no language is supported; OnLanguage relies on it
		// being set.
		if(thisLanguageManager.NumberOfSupportedLanguages > 0) {
			availableLanguages = thisLanguageManager.GetSupportedLanguages();
		}

		
		GameObject itemObj;
		
		// The order fixes the indices Select checks: 0 Play, 1 Music, 2 Language, 3 Credits, 4
		// Achievements, 5 Leaderboards, and 6 Controls only when controlsSplash is set.
		itemObj = AddItemButton(string.Empty, normalItemSprite, OnItemClick, playIconSprite);
		labels.Add(itemObj, "Play");
		handlers.Add(itemObj, OnPlay);
		
		itemObj = AddItemButton(string.Empty, normalItemSprite, OnItemClick, GetMusicIconSprite());
		labels.Add(itemObj, "Music");
		handlers.Add(itemObj, OnMusic);
		
		string languageLabel = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(Key.Language)).ToString();
		itemObj = AddItemButton(string.Empty, normalItemSprite, OnItemClick, languageIconSprite);
		labels.Add(itemObj, languageLabel);
		handlers.Add(itemObj, OnLanguage);
		
		
		itemObj = AddItemButton(string.Empty, normalItemSprite, OnItemClick, infoIconSprite);
		labels.Add(itemObj, "Credits");
		handlers.Add(itemObj, OnCredits);
		
		itemObj = AddItemButton(string.Empty, normalItemSprite, OnItemClick, playServiceIcon);
		labels.Add(itemObj, "Achievements");
		handlers.Add(itemObj, OnAchievements);
		
		itemObj = AddItemButton(string.Empty, normalItemSprite, OnItemClick, leaderboardsIcon);
		labels.Add(itemObj, "Leaderboards");
		handlers.Add(itemObj, OnLeaderboards);
		
		if (controlsSplash != null) {
			itemObj = AddItemButton(string.Empty, normalItemSprite, OnItemClick, controlsIconSprite);
			labels.Add(itemObj, "Controls");
			handlers.Add(itemObj, OnControls);
		}
		
		UIButton mainButtonButton = mainButton.GetComponentInChildren<UIButton>();
		UIEventListener.Get(mainButtonButton.gameObject).onClick += OnMainButtonClick;
		
		// selectedBefore is still false here, so this first Select does not run the Play handler.
		Select(0);
		
		InputManager.Instance.gameObject.SetActive(false);
		
		started = true;
		
		// Input stays ignored until this call fires.
		Invoke("EnableInput", inputDelay);
	}
	
	protected override void OnDisable () {
		base.OnDisable();
		
		// Subscribed again in OnEnable, so language changes reach OnLanguageChanged while shown.
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
	}
	
	protected override void Update () {
		base.Update();
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBack(gameObject);
		}
	}
	
	void Select (int index) {
		
		// rotating is false only when the index is already selected, which Select treats as a
		// confirm.
		rotating = true;
		if(Selection == index)
		rotating = false;
		
		int next;
		int afterNext;
		int previous;
		int beforePrevious;
		
			// next/previous are the neighbours one step away and afterNext/beforePrevious two steps
			// away, wrapping round; with 6 items and Selection 0, previous = 5 and beforePrevious = 4.
			next = Selection + 1;
			if(Selection + 1 > (itemButtons.Count - 1)) {
				next = 0;
			}
	
			previous = Selection - 1;
			if(Selection - 1 < 0) {
				previous = itemButtons.Count - 1;
			}
			
			afterNext = next + 1;
			if(next + 1 > (itemButtons.Count - 1)) {
				afterNext = 0;
			}
			
			beforePrevious = previous - 1;
			if(previous - 1 < 0) {
				beforePrevious = itemButtons.Count - 1;
			}
		
			if((next == index) || (index == previous)) {
				if (SFXManager.Instance != null && rotating) SFXManager.Instance.PlayOneTime("Rotate");
			}
			
			if((afterNext == index) || (index == beforePrevious)) {
				if (SFXManager.Instance != null && rotating) SFXManager.Instance.PlayOneTime("Rotate");
			}
				
		// The highlight is shown through the sprite on each button's Background child.
		itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = normalItemSprite;
		
		Selection = index;
		itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = activeItemSprite;
		
		UILabel mainButtonLabel = mainButton.GetComponentInChildren<UILabel>();
		string tempLanguageCode = thisLanguageManager.CurrentlyLoadedCulture.languageCode;
        // Switching to English lets the English label be parsed as a Key name, for example
        // "Credits" to Key.Credits. Enum.Parse throws if no Key has that name.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
        mainButtonLabel.text = labels[itemButtons[Selection]];
        Key key;
        // Index 2 (Language) uses Key.Language. Indices 4 and 5 use Key.none and later show fixed
        // English text.
        if (Selection == 2) {
        	key = Key.Language;
        } else if ((Selection == 4) || (Selection == 5)) {
        	key = Key.none;
        }else {
        	key = (Key)System.Enum.Parse (typeof (Key), FormatStringKey(mainButtonLabel.text));
        }
		// Restores the player's language before the localized text is read.
		SmartLocalization.LanguageManager.Instance.ChangeLanguage(tempLanguageCode);
        
		string mainButtonOutName;
		if (Selection == 4) {
			mainButtonOutName = "Achievements";
		}else if(Selection == 5){
			mainButtonOutName = "Leaderboards";
		}else {
			mainButtonOutName = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(key));
		}
		
		mainButtonLabel.text = mainButtonOutName;
		
		// Reselecting the already selected item runs its action; selectedBefore stays false during
		// the Select(0) from Start so that call does not fire Play.
		if (selectedBefore && !rotating) {
			OnMainButtonClick(gameObject);
		}
		
		selectedBefore = true;
	}
	
	string FormatStringKey(string keyWithSpaces){
		return System.Text.RegularExpressions.Regex.Replace(keyWithSpaces, @"\s+", string.Empty);
	}
	
	void OnItemClick (GameObject obj) {
		
		if (inputEnabled) {
			Select(itemButtons.IndexOf(obj));
		}
	}
	
	public void Forward () {
		if (inputEnabled) {
			// Wraps forward: with 7 items, 6 becomes 0.
			Select((Selection + 1) % itemButtons.Count);
		}
	}
	
	public void OnAchievements(GameObject obj) {
		GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	
	public void OnLeaderboards(GameObject obj) {
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}
	
	public void Reverse () {
		if (inputEnabled) {
			if (Selection > 0) {
				Select(Selection - 1);
			} else {
				// Stepping back from the first item wraps to the last.
				Select(itemButtons.Count - 1);
			}
		}
	}
	
	void OnMainButtonClick (GameObject obj) {
		if (inputEnabled) {
			if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Confirm");
			
			// Looks up the selected button's action; every button added in Start has one.
			handlers[itemButtons[Selection]](obj);
		}
	}
	
	void OnBack (GameObject obj) {
		
		if (inputEnabled) {
			// Escape quits the application once input is enabled.
			Application.Quit();
		}
	}
	
	void GoBack (GameObject obj) {
		
		// Reached through OnCancel; returns to the title menu.
		if (inputEnabled) {
			if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Confirm");
			
			NGUITools.SetActive(gameObject, false);
				titleMenu.Enable();
		}
	}
	
	void OnPlay (GameObject obj) {
		NGUITools.SetActive(gameObject, false);
		levelPackMenu.Enable();
		
		MusicManager.Instance.Shuffle();
	}
	
	void OnMusic (GameObject obj) {
		MusicManager.Instance.Mute = !MusicManager.Instance.Mute;
		
		// This handler runs only through the dispatch with the music item selected, so the
		// selected button's Image child is the music icon.
		itemButtons[Selection].transform.Find("Image").GetComponentInChildren<UISprite>().spriteName = GetMusicIconSprite();
	}
		
	void OnLanguage(GameObject obj) {
		
		// Steps to the next supported language, wrapping to 0 after the last; with three languages
		// the counter goes 1, 2, 0, 1.
		if(languageCounter < availableLanguages.Count - 1) {
			languageCounter++;
		} else {
			languageCounter = 0;
		}
		thisLanguageManager.ChangeLanguage(availableLanguages[languageCounter]);
			
		UILabel mainButtonLabel = mainButton.GetComponentInChildren<UILabel>();
		Key key;
		string tempLanguageCode = thisLanguageManager.CurrentlyLoadedCulture.languageCode;
        // Uses the same English round-trip as Select. OnLanguage runs only with the language item
        // selected, so the key resolves to Key.Language.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
        mainButtonLabel.text = labels[itemButtons[Selection]];
        if (Selection == 2) {
        	key = Key.Language;
        } else {
        	key = (Key)System.Enum.Parse (typeof (Key), FormatStringKey(mainButtonLabel.text));
        }
		SmartLocalization.LanguageManager.Instance.ChangeLanguage(tempLanguageCode);
        mainButtonLabel.text = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(key));
	}
	
	void OnLanguageChanged(SmartLocalization.LanguageManager languageManager)
    {
        UILabel itemLabel = mainButton.GetComponentInChildren<UILabel>();
		// Puts the word for Language, in the newly loaded language, on the centre button.
		string languageText = languageManager.GetTextValue(KeyParser.GetInstance().GetKey(Key.Language));
		
		if (itemLabel != null) {
			itemLabel.text = languageText;
			return;
		} else {
			itemLabel = mainButton.GetComponentInChildren<UILabel>();
			languageText = languageManager.GetTextValue(KeyParser.GetInstance().GetKey(Key.Language));
			itemLabel.text = languageText;
			
		}
    }
    
	string GetMusicIconSprite () {
		bool muted = MusicManager.Instance.Mute;
		if (muted) {
			return musicMuteIconSprite;
		}
		return musicIconSprite;
	}
	
	void OnControls (GameObject obj) {
		NGUITools.SetActive(gameObject, false);
		
		// The controls menu opens only after the splash ends.
		System.Action openControlsMenu = () => {
			NGUITools.SetActive(controlsMenu.gameObject, true);
		};
		// Each controller type opens its own localized splash; the controls menu opens when the
		// splash finishes.
		if(ControllerType.Instance.controllerType == Instance.ControllerType.Touch){
			splashMenu.Enable(thisLanguageManager.GetTexture("Localization.ControlsSplashTouch"), openControlsMenu);
		}
		if(ControllerType.Instance.controllerType == Instance.ControllerType.NoTouch){
			splashMenu.Enable(thisLanguageManager.GetTexture("Localization.ControlsSplashNoTouch"), openControlsMenu);
		}
	}
	
	void OnCredits (GameObject obj) {
		NGUITools.SetActive(gameObject, false);
		NGUITools.SetActive(infoMenu.gameObject, true);
	}
	
	/// <summary>
	/// Swiping left moves forward and swiping right moves back.
	/// </summary>
	void OnSwipeLeft () {
		Forward();
	}
	
	void OnSwipeRight () {
		Reverse();
	}
	
	void OnNext () {
		Forward();
	}
	
	void OnPrevious () {
		Reverse();
	}
	
	void OnConfirm () {
		// Confirm acts like a click on the centre button, including its inputEnabled check.
		OnMainButtonClick(gameObject);
	}
	
	void OnCancel () {
		GoBack(gameObject);
	}
	
}
