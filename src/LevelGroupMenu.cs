/*
 * Rotating menu that lists the level collections of one pack chosen in LevelPackMenu.
 * levelPackMenu.menuSelection picks the range of LevelManager collection indices: pack 1 uses 1 to
 * 6 and pack 2 starts at 7. Button i therefore stands for collection i+1 or i+7, and Enable,
 * Select and OnMainButtonClick all apply the same offset. Enable(group) picks a sprite set,
 * rebuilds the buttons and clamps Selection; Select restyles the buttons and fills the title and
 * progress caption. Confirming opens LevelSelectMenu, while back or Escape returns to
 * LevelPackMenu.
 */
using System;
using UnityEngine;
using SmartLocalization;
using System.Text.RegularExpressions;
using System.Linq;

public class LevelGroupMenu : RotatingMenu
{

    public MainMenu mainMenu;
    public LevelSelectMenu levelSelectMenu;
    public LevelPackMenu levelPackMenu;
    public GameObject backButton;
    public UILabel titleLabel;
    public UILabel captionLabel;
    public string selectedItemSprite;
    public string outerringSprite;
    public string halfcircleSprite;
    public const string completedItemSprite = "completed_graphic";
    public const string uncompletedItemSprite = "uncomplete_graphic";
    public const string lockedItemSprite = "locked_graphic";
    public const string lockedIconSprite = "lock_icon";
    public const string selectedTextColor = "ffffff";
    public const string completedTextColor = "ffffff";
    public const string uncompletedTextColor = "ffffff";
    public const string lockedTextColor = "06262e";
    public const string titleFormat = "{0}";
    public const string captionFormat = " {0}/{1}";
    private bool mayPlaySound;
    private SmartLocalization.LanguageManager thisLanguageManager;
    private int packnumber;
    /// <summary>
    /// False only for the NoTouch controller type; Enable then hides the on-screen back button.
    /// </summary>
    bool touch;

    protected override void Start()
    {
        base.Start();
        GooglePlayMaster.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

        // Listeners are added with += so any handlers already on these buttons stay attached.
        UIEventListener.Get(mainButton.gameObject).onClick += OnMainButtonClick;
        UIEventListener.Get(backButton.gameObject).onClick += OnBack;

        OnEnable();
    }

    protected override void Update()
    {
        base.Update();

        // Escape on any frame acts like the back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack(gameObject);
        }
    }

    /// <summary>
    /// Trims any trailing run of the digits 1 to 6, then removes all whitespace: "Alpha 3" becomes
    /// "Alpha", and "Pack 12" loses both digits to become "Pack".
    /// </summary>
    private string FormatLevelString(string str) //Used to remove numbers from the string with level names
    {
        char[] chars = new char[] { '1', '2', '3', '4', '5', '6' };
        str = str.TrimEnd(chars);
        return Regex.Replace(str, @"\s+", "");
    }

    void Awake()
    {
        if (ControllerType.Instance.controllerType == Instance.ControllerType.NoTouch)
        {
            touch = false;
        }
        else
        {
            touch = true;
        }
    }

    public void Enable(int group)
    {
        // Group 1 uses the default sprites and group 2 the _dlc set; any other value keeps the
        // sprite names from the previous call and skips setting them.
        if (group == 1)
        {
            selectedItemSprite = "active_graphic";
            outerringSprite = "outerring";
            halfcircleSprite = "halfcircle";
        }

        if (group == 2)
        {
            selectedItemSprite = "hoverbutton_dlc";
            outerringSprite = "outerring_dlc";
            halfcircleSprite = "halfcircle_dlc";
        }

        if (group == 1 || group == 2)
        {
            // Relies on children named "wheel outer" and "Main Button/Button" under this object.
            transform.Find("wheel outer").GetComponent<UISprite>().spriteName = outerringSprite;
            transform.Find("Main Button").transform.Find("Button").GetComponent<UISprite>().spriteName = halfcircleSprite;
        }
        else
        {
            print("Group isnt 1 or 2");
        }




        NGUITools.SetActive(gameObject, true);
        // Cleared so that the Select call at the end of Enable is silent; Select sets it back to
        // true for later moves.
        mayPlaySound = false;
        OnEnable();
        ClearItemButtons();

        LevelManager manager = LevelManager.Instance;

        // Wraps a Selection left over from the other pack into this pack's button count, for
        // example 7 becomes 1 for pack 1.
        if (levelPackMenu.menuSelection == 1)
        {
            Selection = Selection % 6;
        }
        else if (levelPackMenu.menuSelection == 2)
        {
            Selection = Selection % 3;
        }

        // The first collection index for this menu, matching the offsets used in Select and
        // OnMainButtonClick.
        var firstCollectionIndex = 0;

        if (levelPackMenu.menuSelection == 1)
        {
            firstCollectionIndex = 1;
        }
        else if (levelPackMenu.menuSelection == 2)
        {
            firstCollectionIndex = 7;
        }

        // Keeps Selection on this menu's buttons when fewer collections are loaded.
        if (Selection >= manager.GetLevelCollectionCount() - firstCollectionIndex)
        {
            Selection = manager.GetLevelCollectionCount() - firstCollectionIndex - 1;
        }

        // Pack 1 stops before index 7, giving collections 1 to 6; pack 2 runs from 7 to the last
        // collection. For any other menuSelection the loop starts at collection 0.
        for (int i = firstCollectionIndex; i < manager.GetLevelCollectionCount(); i++)
        {
            if (levelPackMenu.menuSelection == 1 && (i == 7)) { break; } //prevents loading the second pack in the first pack menu
            LevelCollection levels = manager.GetLevelCollection(i);
            // Locked collections get no text, the lock icon and a disabled label.
            string text = levels.IsLocked ? string.Empty : GetText(levels, false);
            string sprite = GetSprite(levels);
            string iconSprite = levels.IsLocked ? lockedIconSprite : null;
            GameObject button = AddItemButton(text, sprite, OnItemClick, iconSprite);
            if (levels.IsLocked)
            {
                button.GetComponentInChildren<UILabel>().enabled = false;
            }
        }

        Select(Selection);

        if (!touch)
        {
            NGUITools.SetActive(backButton, false);
        }
    }

    public void Disable()
    {
        NGUITools.SetActive(gameObject, false);
    }

    void Select(int index)
    {
        if (SFXManager.Instance != null && mayPlaySound)
            SFXManager.Instance.PlayOneTime("Rotate");
        mayPlaySound = true;
        // De-select old
        LevelCollection oldPack = LevelManager.Instance.GetLevelCollection(Selection);
        if (levelPackMenu.menuSelection == 1)
        {
            oldPack = LevelManager.Instance.GetLevelCollection(Selection + 1);
        }
        else if (levelPackMenu.menuSelection == 2)
        {
            oldPack = LevelManager.Instance.GetLevelCollection(Selection + 7);
        }



        itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = GetSprite(oldPack);
        itemButtons[Selection].GetComponentInChildren<UILabel>().text = GetText(oldPack, false);

        // Select new

        Selection = index;
        // Stays equal to oldPack when menuSelection is neither 1 nor 2.
        LevelCollection newPack = oldPack;

        if (levelPackMenu.menuSelection == 1)
        {
            newPack = LevelManager.Instance.GetLevelCollection(index + 1);
        }
        else if (levelPackMenu.menuSelection == 2)
        {
            newPack = LevelManager.Instance.GetLevelCollection(index + 7);
        }



        itemButtons[Selection].transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = selectedItemSprite;
        itemButtons[Selection].GetComponentInChildren<UILabel>().text = GetText(newPack, true);

        //title = packname(number)
        thisLanguageManager = SmartLocalization.LanguageManager.Instance;
        string title = newPack.title;
        // Takes the title's last character as the pack number: "Alpha 3" gives "3" and the title
        // "Alpha". If that character is not 1 to 6, packNumber stays 0 and no number is shown.
        string packNumberText = title.Substring(title.Length - 1);
        title = FormatLevelString(newPack.title);

        packNumberText = packNumberText.Replace(" ", string.Empty);
        int packNumber = 0;

        if (packNumberText.Contains("1") || packNumberText.Contains("2") || packNumberText.Contains("3") ||
            packNumberText.Contains("4") || packNumberText.Contains("5") || packNumberText.Contains("6"))
        {
            packNumber = Convert.ToInt32(packNumberText); //= Nummers in naam (cijfer)
        }

        if (packNumber >= 1 && packNumber <= 6)
        {
            packNumberText = packNumber.ToString();
        }
        else
        {
            packNumberText = string.Empty;
        }
        // Pack 2 shows the stripped title with a fixed "Levels" line; pack 1 looks up
        // "Localization." plus the stripped title and appends the number.
        if (levelPackMenu.menuSelection == 2)
        {
            titleLabel.text = title + "\nLevels";
        }
        else
        {
            titleLabel.text = string.Format(titleFormat, thisLanguageManager.GetTextValue("Localization." + title) + " " + packNumberText);
        }

        // Caption is the localized completed word plus, for example, " 4/10" when Progress is 4
        // and Length is 10.
        string progress = String.Format(captionFormat, newPack.Progress, newPack.Length);
        captionLabel.text = thisLanguageManager.GetTextValue("Localization.Completed") + progress;
    }

    private void OnItemClick(GameObject obj)
    {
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

    public void Forward()
    {
        Select((Selection + 1) % itemButtons.Count);
    }

    public void Reverse()
    {
        if (Selection > 0)
        {
            Select(Selection - 1);
        }
        else
        {
            Select(itemButtons.Count - 1);
        }
    }

    private void OnMainButtonClick(GameObject obj)
    {
        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Confirm");


        // Applies the same offset as Select; the chosen collection opens in LevelSelectMenu at
        // level index 0.
        LevelCollection selectedLevels = LevelManager.Instance.GetLevelCollection(Selection);

        if (levelPackMenu.menuSelection == 1)
        {
            selectedLevels = LevelManager.Instance.GetLevelCollection(Selection + 1);
        }
        else if (levelPackMenu.menuSelection == 2)
        {
            selectedLevels = LevelManager.Instance.GetLevelCollection(Selection + 7);
        }
        Disable();
        levelSelectMenu.Enable(selectedLevels, 0);
    }

    private void OnBack(GameObject obj)
    {
        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Cancel");

        // The pack menu is activated and enabled before this menu hides itself.
        NGUITools.SetActive(levelPackMenu.gameObject, true);
        levelPackMenu.Enable();
        Disable();
    }

    private string GetSprite(LevelCollection levels)
    {
        string sprite = uncompletedItemSprite;

        // Locked takes precedence over completed.
        if (levels.IsLocked)
        {
            sprite = lockedItemSprite;
        }
        else if (levels.Completed)
        {
            sprite = completedItemSprite;
        }

        return sprite;
    }

    private string GetText(LevelCollection levels, bool selected)
    {
        // Selected comes first, then locked, then completed; the result is an NGUI colour tag, for
        // example "[06262e]" followed by the title for a locked collection.
        string color = uncompletedTextColor;

        if (selected)
        {
            color = selectedTextColor;
        }
        else if (levels.IsLocked)
        {
            color = lockedTextColor;
        }
        else if (levels.Completed)
        {
            color = completedTextColor;
        }

        return string.Format("[{0}]{1}", color, levels.title);
    }

    private void OnSwipeLeft()
    {
        Forward();
    }

    private void OnSwipeRight()
    {
        Reverse();
    }

    private void OnNext()
    {
        Forward();
    }

    private void OnPrevious()
    {
        Reverse();
    }

    private void OnConfirm()
    {
        OnMainButtonClick(gameObject);
    }

    private void OnCancel()
    {
        OnBack(gameObject);
    }
}
