/*
 * Runs the pause screen as a rotating wheel of three item buttons: next level, restart and level
 * list. Each button is matched by index to an entry in handlers. Enable marks the level paused,
 * fills the labels from LevelManager's current level and LevelTimer, picks ring sprites by
 * collection name and selects the middle item. Select moves the highlight and relabels the main
 * button with localized text. Clicking the selected item or the main button runs
 * handlers[Selection]. Swipe, arrow, confirm, cancel and start messages feed Forward, Reverse, the
 * handlers or OnResume, and each handler passes control to InGameButtons or LevelSelectMenu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;
using System.Text.RegularExpressions;

public class InGamePauzedMenu : RotatingMenu
{
    public Camera backgroundCamera;
    public SplashMenu splashMenu;
    public InGameButtons inGameButtons;
    public LevelSelectMenu levelSelectMenu;
    public UILabel numberLabel;
    public UILabel titleLabel;
    public UILabel captionLabel;
    public UILabel currentTimeLabel;
    public UILabel goldTimeLabel;
    public UILabel silverTimeLabel;
    public UILabel bronzeTimeLabel;

    public string itemBackgroundSprite = "optional_graphic";
    public string ActiveSprite = "active_graphic";
    public string ActiveSprite_dlc = "hoverbutton_dlc";

    public string halfcircle = "halfcircle";
    public string halfcircle_dlc = "halfcircle_dlc";

    public string outerring = "outerring";
    public string outerring_dlc = "outerring_dlc";
    public const string nextLevelIconSprite = "next_icon";
    public const string restartIconSprite = "retry_icon";
    public const string levelsIconSprite = "exit_icon";
    public const string titleLabelFormat = "{0}";
    private const string currentTimeLabelFormat = "{0:0.00}";
    private const string timeLimitFormat = "{0:0.00}";
    public string captionLabelCompleted = "Completed";
    public string captionLabelUncompleted = "Uncompleted";
    private const string bestTimeLabelFormat = ": {0:0.00}";
    private const float delay = 0.01f;

    private SmartLocalization.LanguageManager thisLanguageManager;

    string[] labels = new string[]
    {
        "Next",
        "Restart",
        "Levels"
    };

    /// <summary>
    /// Parallel to itemButtons: handlers[i] runs when item i is confirmed, so both lists must be
    /// filled in the same order.
    /// </summary>
    List<UIEventListener.VoidDelegate> handlers;
    /// <summary>
    /// True only while a call to Select is changing to a different index; it gates the rotate
    /// sound.
    /// </summary>
    bool rotating;
    Key stringKey;

    new private void Awake()
    {
        thisLanguageManager = SmartLocalization.LanguageManager.Instance;
        // Each AddItemButton is followed by its matching handlers.Add, which keeps button index 0,
        // 1 and 2 aligned with next level, restart and levels.
        handlers = new List<UIEventListener.VoidDelegate>();
        AddItemButton(string.Empty, itemBackgroundSprite, OnItemClick, nextLevelIconSprite);
        handlers.Add(OnNextLevel);
        AddItemButton(string.Empty, itemBackgroundSprite, OnItemClick, restartIconSprite);
        handlers.Add(OnRestart);
        AddItemButton(string.Empty, itemBackgroundSprite, OnItemClick, levelsIconSprite);
        handlers.Add(OnLevels);
        UIEventListener.Get(mainButton.gameObject).onClick = OnMainButtonClick;
    }

    /// <summary>
    /// Left empty and without a base.Update call, so the base class's per-frame work does not run
    /// for this menu.
    /// </summary>
    protected override void Update()
    {

    }

    public AudioClip preferredMusicTrack;

    /// <summary>
    /// Strips every run of whitespace, for example "Next Level" becomes "NextLevel"; the entries in
    /// labels have no spaces and pass through unchanged.
    /// </summary>
    private string FormatStringKey(string keyWithSpaces)
    {
        return Regex.Replace(keyWithSpaces, @"\s+", "");
    }

    public void Enable()
    {
        NGUITools.SetActive(gameObject, true);

        LevelManager levelManager = LevelManager.Instance;
        // Sets the paused flag before any label or selection work, so the level is already paused
        // while the menu shows.
        levelManager.IsLevelPauzed = true;

        numberLabel.text = levelManager.CurrentLevel.number;

        if (thisLanguageManager != null)
        {
            thisLanguageManager = SmartLocalization.LanguageManager.Instance;
        }

        titleLabel.text = string.Format(titleLabelFormat, levelManager.CurrentLevel.name);

        // Caption reads as the localized best-time word followed by the time to two decimals, for
        // example 12.345 shows as ": 12.35" after the word.
        captionLabel.text = thisLanguageManager.GetTextValue("Localization.BestTime").ToString() + string.Format(bestTimeLabelFormat, levelManager.CurrentLevel.BestTime);

        // Snaps the wheel to item 1 (restart) without animation, then highlights it; because the
        // menu reuses Selection, Select(1) plays no rotate sound if 1 was already selected.
        RotateTowardsInstantly(1);
        Select(1);

        LevelInfo level = levelManager.CurrentLevel;

        float elapsedTime = LevelTimer.Instance.Elapsed;


        // Refreshed from localization on every Enable, so a language change shows up the next time
        // the menu opens.
        captionLabelCompleted = thisLanguageManager.GetTextValue("Localization.Completed");
        captionLabelUncompleted = thisLanguageManager.GetTextValue("Localization.Uncompleted");

        goldTimeLabel.text = string.Format(timeLimitFormat, level.timeLimitGold);
        silverTimeLabel.text = string.Format(timeLimitFormat, level.timeLimitSilver);
        bronzeTimeLabel.text = string.Format(timeLimitFormat, level.timeLimitBronze);
        currentTimeLabel.text = string.Format(currentTimeLabelFormat, elapsedTime);
        // These three collection names get the _dlc ring and half-circle sprites; the else branch
        // restores the defaults because the same menu object is reused across collections.
        if (LevelManager.Instance.CurrentLevel.levelCollection.name == "Impeccaball" ||
            LevelManager.Instance.CurrentLevel.levelCollection.name == "Impossiball" ||
            LevelManager.Instance.CurrentLevel.levelCollection.name == "Incrediball")
        {
            outerWheel.GetComponentInChildren<UISprite>().spriteName = outerring_dlc;
            mainButton.GetComponentInChildren<UISprite>().spriteName = halfcircle_dlc;
        }
        else
        {
            outerWheel.GetComponentInChildren<UISprite>().spriteName = outerring;
            mainButton.GetComponentInChildren<UISprite>().spriteName = halfcircle;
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

    //Only for itembuttons
    void Select(int index)
    {


        rotating = true;
        // Reselecting the current index is not a rotation, so no sound plays for it.
        if (Selection == index)
        {
            rotating = false;
        }

        if (SFXManager.Instance != null && rotating)
            SFXManager.Instance.PlayOneTime("Rotate");

        // Update selection button background
        if (LevelManager.Instance.CurrentLevel.levelCollection.name == "Impeccaball" ||
                        LevelManager.Instance.CurrentLevel.levelCollection.name == "Impossiball" ||
                        LevelManager.Instance.CurrentLevel.levelCollection.name == "Incrediball")
        {
            // The old button's background is reset before Selection changes and the new one is
            // highlighted after; swapping the order would leave two buttons highlighted.
            itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = itemBackgroundSprite;

            Selection = index;

            itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = ActiveSprite_dlc;
        }
        else
        {
            itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = itemBackgroundSprite;

            Selection = index;

            itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = ActiveSprite;
        }

        // Update wheel text

        mainButton.GetComponentInChildren<UILabel>().text = thisLanguageManager.GetTextValue(KeyParser.GetInstance().GetKey(GetCorrectKey(labels[Selection])));
    }

    /// <summary>
    /// Compares the whitespace-stripped text with each Key enum name, exactly and case-sensitively,
    /// and parses on the first match; any text with no matching name gives Key.none.
    /// </summary>
    private Key GetCorrectKey(string text)
    {
        text = FormatStringKey(text);
        foreach (string keyName in Enum.GetNames(typeof(Key)))
        {
            if (text == keyName)
            {
                return (Key)Enum.Parse(typeof(Key), text);
            }
        }

        return Key.none;
    }

    private void OnItemClick(GameObject obj)
    {
        // Clicking a different item only rotates to it; clicking the item that is already selected
        // runs its action, like the main button.
        int index = itemButtons.IndexOf(obj);
        if (index != Selection)
        {
            Select(index);
        }
        else
        {
            OnMainButtonClick(gameObject);
        }
    }

    private void OnMainButtonClick(GameObject obj)
    {
        // Dispatches by position, for example Selection 2 runs OnLevels.
        handlers[Selection](obj);
    }

    public void Forward()
    {
        // Wraps forward: with three buttons, Selection 2 goes to 0.
        Select((Selection + 1) % itemButtons.Count);
    }

    public void Reverse()
    {
        // Wraps backward: Selection 0 goes to the last button, index 2 with three buttons.
        if (Selection > 0)
        {
            Select(Selection - 1);
        }
        else
        {
            Select(itemButtons.Count - 1);
        }
    }

    /// <summary>
    /// Hides the menu, brings back the in-game buttons and unpauses; used by restart, cancel and
    /// start.
    /// </summary>
    private void OnResume(GameObject obj)
    {
        Disable();
        inGameButtons.Enable();
        inGameButtons.UnPauzeGame();
    }

    /// <summary>
    /// Used after the next level loads: it hides the menu but neither unpauses nor re-enables the
    /// in-game buttons here. Disable first turns the camera on, and it is turned off again only
    /// when the splash menu is not showing.
    /// </summary>
    private void OnResumeAlt(GameObject obj)
    {
        Disable();
        // Only disable camera if splashmenu is disabled
        if (!splashMenu.splashEnabled)
        {
            backgroundCamera.enabled = false;
        }
    }

    private void OnNextLevel(GameObject obj)
    {
        print("hier gaat iets mis");
        backgroundCamera.enabled = true;

        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Confirm");

        // LoadNextLevel reports whether a next level existed; when it returns false the player is
        // sent to the level list instead.
        if (LevelManager.Instance.LoadNextLevel())
        {
            OnResumeAlt(null);
        }
        else
        {
            // No next level, go back to menu
            OnLevels(null);
        }

    }

    private void OnRestart(GameObject obj)
    {
        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Pause");

        // Reloads the same LevelInfo before resuming, so play continues in a fresh copy of the
        // current level.
        LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentLevel);

        OnResume(null);
    }

    private void OnLevels(GameObject obj)
    {

        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Cancel");


        Disable();
        inGameButtons.Disable();

        LevelInfo info = LevelManager.Instance.CurrentLevel;
        // Opens the level list on the current collection, positioned at the current level's index
        // within it.
        levelSelectMenu.Enable(info.levelCollection, info.levelCollection.IndexOf(info));
    }

    private void OnSwipeLeft()
    {
        Forward();
    }

    private void OnSwipeRight()
    {
        Reverse();
    }

    private void OnRight()
    {
        Forward();
    }

    private void OnLeft()
    {
        Reverse();
    }

    private void OnConfirm()
    {
        OnMainButtonClick(gameObject);
    }

    private void OnCancel()
    {
        OnResume(gameObject);
    }

    private void OnStart()
    {
        OnResume(gameObject);
    }

    private void Play()
    {
        MusicManager manager = MusicManager.Instance;
        if (manager != null && preferredMusicTrack != null)
        {
            manager.Play(preferredMusicTrack);
        }
    }
}
