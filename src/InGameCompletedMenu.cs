/*
 * Implements the end-of-level menu on top of RotatingMenu. It shows the level number and title,
 * the medal time limits, the run's time and the best time, and offers three rotating items: next
 * level, restart and back to the level list. Awake creates the three item buttons and maps each
 * button, in two dictionaries, to a localization label name and an action. Select highlights an
 * item and relabels the main button, and OnMainButtonClick runs the action of the selected item.
 * Enable pauses the level, fills the labels, records the best time and medal, and sets up a
 * score-submission button that fades out once a score is sent.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using SmartLocalization;

public class InGameCompletedMenu : RotatingMenu
{
	public const string nextLevelIconSprite = "next_icon";
	public const string restartIconSprite = "retry_icon";
	public const string levelsIconSprite = "exit_icon";

	const string titleLabelFormat = "{0}";
	/// <summary>
	/// Appended after the localized best-time text. "0.00" gives two decimals, so 12.5 shows as ":
	/// 12.50".
	/// </summary>
	const string bestTimeLabelFormat = ": {0:0.00}";
	const string currentTimeLabelFormat = "{0:0.00}";
	const string timeLimitFormat = "{0:0.00}";
	const string goldAwardSprite = "medal_gold";
	const string silverAwardSprite = "medal_silver";
	const string bronzeAwardSprite = "medal_bronze";

    //Touch device bool
    bool isTouchDevice;
    //Fade boolean
    bool fade;

	public Camera backgroundCamera;
	public InGameButtons inGameButtons;
	public LevelSelectMenu levelSelectMenu;
	public SplashMenu splashMenu;
	public string itemBackgroundSprite = "optional_graphic";
	public string itemBackgroundActiveSprite = "active_graphic";

	public UILabel numberLabel;
	public UILabel titleLabel;
	public UILabel captionLabel;
	public UILabel elapsedTimeLabel;
	public UISprite awardSprite;
	public UILabel currentTimeLabel;
	public UILabel goldTimeLabel;
	public UILabel silverTimeLabel;
	public UILabel bronzeTimeLabel;

	/// <summary>
	/// Both dictionaries are keyed by the item button objects created in Awake. handlers holds each
	/// item's action, and labels holds the name that GetCorrectKey turns into a Key for the main
	/// button's text.
	/// </summary>
	Dictionary<GameObject, UIEventListener.VoidDelegate> handlers;
	Dictionary<GameObject, string> labels;
	bool rotating;
	/// <summary>
	/// Resting scale of the medal, captured in Awake; the pop animation in UpdateBestTime tweens
	/// back to it.
	/// </summary>
	Vector3 awardSpriteScale;
    /// <summary>
    /// The score button's fade stops once its alpha reaches this value or less.
    /// </summary>
    const float hiddenAlpha = 0.01f;

	public AudioClip preferredMusicTrack;

	private SmartLocalization.LanguageManager thisLanguageManager;

    /// <summary>
    /// Button that submits the elapsed time through the score plugin; InitScoreground decides
    /// whether it is shown.
    /// </summary>
    public GameObject scoregroundButton;

	void Awake()
	{
		thisLanguageManager = LanguageManager.Instance;

		labels = new Dictionary<GameObject, string>();
		handlers = new Dictionary<GameObject, UIEventListener.VoidDelegate>();
		// Items are added in the order Next, Restart, Levels. OnItemClick is the click callback
		// for all three, and each button gets its own label name and action.
		var button = AddItemButton(string.Empty, itemBackgroundSprite, OnItemClick, nextLevelIconSprite);
		labels.Add(button, "Next");
		handlers.Add(button, OnNextLevel);

		button = AddItemButton(string.Empty, itemBackgroundSprite, OnItemClick, restartIconSprite);
		labels.Add(button, "Restart");
		handlers.Add(button, OnRestart);

		button = AddItemButton(string.Empty, itemBackgroundSprite, OnItemClick, levelsIconSprite);
		labels.Add(button, "Levels");
		handlers.Add(button, OnLevels);
		// The main button runs whichever action belongs to the selected item.
		UIEventListener.Get(mainButton.gameObject).onClick = OnMainButtonClick;
		awardSpriteScale = awardSprite.transform.localScale;
	}

	protected override void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnLevels(gameObject);
		}
        UISlicedSprite background = scoregroundButton.GetComponentInChildren<UISlicedSprite>();
        if(fade)
        {
            // Alpha falls by the frame time, so from 1 it takes about one second to reach
            // hiddenAlpha. The button is then deactivated and the fade ends.
            background.color = new Color(background.color.r, background.color.g, background.color.b, background.color.a - Time.deltaTime);
            if (background.color.a <= hiddenAlpha)
            {
                scoregroundButton.SetActive(false);
                fade = false;
            }
        }

        // Any touch marks the device as touch-capable, and the flag stays set from then on.
        if(Input.touchCount > 0)
        {
            isTouchDevice = true;
        }
	}

	public void Enable()
	{
		// The input manager is switched off while this menu is shown.
		iO.InputManager.Instance.gameObject.SetActive(false);
		inGameButtons.Enable();
		NGUITools.SetActive(gameObject, true);
		// Each time the menu opens it snaps to the first item, Next, and selects it.
		RotateTowardsInstantly(0);
		Select(0);
		LevelManager manager = LevelManager.Instance;
		manager.IsLevelPauzed = true;
		LevelInfo level = manager.CurrentLevel;
		numberLabel.text = manager.CurrentLevel.number;

        // Only titles in the "Demo" collection are localized, using the name with whitespace
        // removed: "Obstacle Course" becomes the key "Localization.ObstacleCourse".
        if(level.levelCollection.name == "Demo")
            titleLabel.text = string.Format(titleLabelFormat, thisLanguageManager.GetTextValue("Localization." + FormatStringKey(manager.CurrentLevel.name)));
        else
            titleLabel.text = string.Format(titleLabelFormat, manager.CurrentLevel.name);

		goldTimeLabel.text = string.Format(timeLimitFormat, level.timeLimitGold);
		silverTimeLabel.text = string.Format(timeLimitFormat, level.timeLimitSilver);
		bronzeTimeLabel.text = string.Format(timeLimitFormat, level.timeLimitBronze);
		// UpdateBestTime must run before InitScoreground. That order means the times and medal are
		// recorded before the score button is set up.
		UpdateBestTime();
        InitScoreground();
	}

    string FormatStringKey(string keyWithSpaces)
    {
        // Removes every run of whitespace, so "Back To Menu" becomes "BackToMenu".
        return Regex.Replace(keyWithSpaces, @"\s+", string.Empty);
    }

	void UpdateBestTime()
	{
		LevelInfo level = LevelManager.Instance.CurrentLevel;
		float elapsed = LevelTimer.Instance.Elapsed;
		// Records the run if the level was never completed, has no stored time (0), or the run is
		// faster. For example, a best of 30 and an elapsed time of 25 records 25.
		if (!level.Completed || level.BestTime == 0 || level.BestTime > elapsed)
		{
			level.Completed = true;
			level.BestTime = elapsed;
			bool changedAward = GrantAward(level, elapsed);
			if (changedAward)
			{
				// A changed medal starts at 20 times its size and shrinks back over 0.5 seconds.
				awardSprite.transform.localScale = awardSpriteScale * 20;
				TweenScale.Begin(awardSprite.gameObject, .5f, awardSpriteScale);
			}

			// Saves only when something was recorded.
			PlayerPrefs.Save();
		}
		currentTimeLabel.text = string.Format(currentTimeLabelFormat, elapsed);
        Debug.Log(string.Format(currentTimeLabelFormat, elapsed));
		// Shows the stored best time, which can come from an earlier, faster run than the current
		// one.
		captionLabel.text = thisLanguageManager.GetTextValue("Localization.BestTime").ToString() + string.Format(bestTimeLabelFormat, level.BestTime);
		SetAwardSprite(awardSprite, level.Award);
	}

	static bool GrantAward(LevelInfo level, float time)
	{
		LevelInfo.AwardType awarded = LevelInfo.AwardType.None;
		// Limits are checked from gold down, so the first one that the time meets wins. With
		// limits of 20/30/40, a time of 25 gets silver, and 41 gets no medal.
		if (time <= level.timeLimitGold)
		{
			if(SFXManager.Instance != null)
			{
				SFXManager.Instance.PlayOneTime("GoldMedal");
			}
			awarded = LevelInfo.AwardType.Gold;
		}
		else if (time <= level.timeLimitSilver)
		{
			if(SFXManager.Instance != null)
			{
				SFXManager.Instance.PlayOneTime("SilverMedal");
			}
			awarded = LevelInfo.AwardType.Silver;
		}
		else if (time <= level.timeLimitBronze)
		{
			if(SFXManager.Instance != null)
			{
				SFXManager.Instance.PlayOneTime("BronsMedal");
			}
			awarded = LevelInfo.AwardType.Bronze;
		}

		// The result reports whether the medal differs from the one stored before; the new medal
		// is stored either way.
		bool changed = awarded != level.Award;
		level.Award = awarded;
		return changed;
	}

	static void SetAwardSprite(UISprite sprite, LevelInfo.AwardType award)
	{
		switch (award)
		{
			case LevelInfo.AwardType.Gold:
				sprite.enabled = true;
				sprite.spriteName = goldAwardSprite;
				break;
			case LevelInfo.AwardType.Silver:
				sprite.enabled = true;
				sprite.spriteName = silverAwardSprite;
				break;
			case LevelInfo.AwardType.Bronze:
				sprite.enabled = true;
				sprite.spriteName = bronzeAwardSprite;
				break;
			// Any other award, including None, hides the medal sprite.
			default:
                Debug.Log("TEST");
				sprite.enabled = false;
				break;
		}
	}

	public void Disable()
	{
		if (backgroundCamera != null)
		{
			backgroundCamera.enabled = true;
		}
		NGUITools.SetActive(gameObject, false);
	}

	Key GetCorrectKey(string text)
	{
		// Matches the whitespace-stripped text exactly, case included, against the names of the
		// Key enum and returns Key.none when none match.
		text = FormatStringKey(text);
		var keys = System.Enum.GetNames(typeof(Key));
		foreach (var keyName in keys)
		{
			if (text == keyName)
			{
				return (Key)System.Enum.Parse(typeof(Key), text);
			}
		}
		return Key.none;
	}

	void Select(int index)
	{
		rotating = true;
		// The rotate sound plays only when the selection actually moves.
		if (Selection == index)
			rotating = false;

		if(SFXManager.Instance != null && rotating)
		{
			SFXManager.Instance.PlayOneTime("Rotate");
		}

		// The old item's background is reset before Selection changes, because afterwards
		// Selection no longer points at it.
		itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = itemBackgroundSprite;
		Selection = index;
		itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = itemBackgroundActiveSprite;
		// The main button's text goes from the label name to a Key, then through KeyParser, then
		// to the localized text.
		mainButton.GetComponentInChildren<UILabel>().text = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(GetCorrectKey(labels[itemButtons[Selection]])));
	}

	void OnItemClick(GameObject obj)
	{
		int index = itemButtons.IndexOf(obj);
		// Clicking an unselected item only selects it; clicking the selected one runs its action.
		if (index != Selection)
		{
			Select(index);
		}
		else
		{
			OnMainButtonClick(gameObject);
		}
	}

	void OnMainButtonClick(GameObject obj)
	{
		handlers[itemButtons[Selection]](obj);
	}

	public void Forward()
	{
		// Wraps past the end: with 3 items, 2 becomes 0.
		Select((Selection + 1) % itemButtons.Count);
	}

	public void Reverse()
	{
		// Wraps from the first item to the last.
		if (Selection > 0)
			Select(Selection - 1);
		else
			Select(itemButtons.Count - 1);
	}

	void OnResume(GameObject obj)
	{
		Disable();
		inGameButtons.Enable();
		inGameButtons.UnPauzeGame();
	}
	void OnResumeRestart(GameObject obj)
	{
        Debug.Log("OnResumeRestart called");	
		// Disable turns the background camera on, and the next lines turn it off again unless the
		// splash screen is enabled.
		Disable();
		if (!splashMenu.splashEnabled)
		{
			backgroundCamera.enabled = false;
		}
	}
	void OnNextLevel(GameObject obj)
	{
		backgroundCamera.enabled = true;
		if(SFXManager.Instance != null)
		{
			SFXManager.Instance.PlayOneTime("Confirm");
		}
		// Returns to the level list when LoadNextLevel returns false.
		if (LevelManager.Instance.LoadNextLevel())
		{
			OnResumeAlt(null);
		}
		else
		{
			OnLevels(null);
		}
	}
	void OnResumeAlt(GameObject obj)
	{
		Disable();
		if (!splashMenu.splashEnabled)
		{
			backgroundCamera.enabled = false;
		}
	}
	void OnRestart(GameObject obj)
	{
		if(SFXManager.Instance != null)
		{
			SFXManager.Instance.PlayOneTime("Pause");
		}
		// Reloads the current level, then hides the menu and unpauses through OnResume.
		LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentLevel);
		OnResume(obj);
	}
	void OnLevels(GameObject obj)
	{
		if(SFXManager.Instance != null)
		{
			SFXManager.Instance.PlayOneTime("Cancel");
		}
		Disable();
		inGameButtons.Disable();
		LevelInfo level = LevelManager.Instance.CurrentLevel;
		
        // Opens level select on the current level's collection, positioned at that level.
        levelSelectMenu.Enable(level.levelCollection, level.levelCollection.IndexOf(level));
	}

	void OnSwipeLeft()
	{
		Forward();
	}

	void OnSwipeRight()
	{
		Reverse();
	}

	void OnRight()
	{
		Forward();
	}

	void OnLeft()
	{
		Reverse();
	}

	void OnConfirm()
	{
        Debug.Log("OnConfirm called");
		if(SFXManager.Instance != null)
		{
			SFXManager.Instance.PlayOneTime("Confirm");
		}
		OnMainButtonClick(gameObject);
	}

	void OnCancel()
	{
		if(SFXManager.Instance != null)
		{
			SFXManager.Instance.PlayOneTime("Cancel");
		}
		OnLevels(gameObject);
	}

    void Start()
    {
        // The button is also set up on first start, before Enable has been called.
        InitScoreground();
    }

    void InitScoreground()
    {
		// Treats multi-touch support as a touch device, in addition to any touch seen this frame.
		if(Input.multiTouchEnabled)
		{
			isTouchDevice = Input.multiTouchEnabled;
		}

        if(Input.touchCount > 0)
        {
            isTouchDevice = true;
        }

		thisLanguageManager = LanguageManager.Instance;
		ContentPack content = LevelManager.Instance.mainContent;

        UIEventListener.Get(scoregroundButton).onClick = OnButtonClick;

        if(!isTouchDevice)
        {
            scoregroundButton.SetActive(false);
            NGUITools.SetActive(scoregroundButton, false);
            ResetScoregroundButton();
        }
        else
        {
            scoregroundButton.SetActive(true);
            NGUITools.SetActive(scoregroundButton, true);
            ResetScoregroundButton();
        }

        // This check runs last and sets the active state again, so the button ends up shown only
        // for the level named "Obstacle Course". Each branch also resets the button's scale and
        // position.
        if(LevelManager.Instance.CurrentLevel.name.Equals("Obstacle Course"))
		{
			scoregroundButton.SetActive(true);
			NGUITools.SetActive(scoregroundButton, true);
			ResetScoregroundButton();
		}
		else
		{
			scoregroundButton.SetActive(false);
			NGUITools.SetActive(scoregroundButton, false);
			ResetScoregroundButton();
		}
    }

    void ResetScoregroundButton()
    {
       // Restores scale 1 and a fixed local position.
       scoregroundButton.transform.localScale = Vector3.one;
       scoregroundButton.transform.localPosition = new Vector3(210.3f, -168.8f, 0.0f);
    }

    void OnButtonClick(GameObject g)
    {
        Debug.Log("Scoreground");
        float time = LevelTimer.Instance.Elapsed;
        bool submitted = ScoregroundPlugin.SubmitScore(time);

        // The fade starts only when the plugin reports that the submission succeeded.
        if (submitted)
        {
            fade = true;
            Debug.Log("Submitted time to scoreground: " + time);
        }
    }

	// Callbac from ButtonManager. Called when the start button is pressed on the end screen
	void OnStart()
	{
		OnLevels(gameObject);
	}

	void Play()
	{
		MusicManager manager = MusicManager.Instance;
		// Plays the track only when both a music manager and a track exist.
		if (manager != null && preferredMusicTrack!=null)
		{
			manager.Play(preferredMusicTrack);
		}
	}

}
