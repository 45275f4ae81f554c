/*
 * Lets the player choose one of the input manager's selectable control schemes from a row of
 * buttons, while a controls level plays behind the menu. Start clones one button per scheme from a
 * template, wires the click callbacks and calls OnEnable. Enabling loads the controls level,
 * unpauses it and turns on the input manager with its help overlay; disabling undoes each of these
 * steps. Clicks, Forward/Reverse and the OnNext/OnPrevious messages all change the choice through
 * the Selection property. Back, Escape and OnCancel unload the level and return to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlsSelectionMenu : MonoBehaviour
{
    public Camera backgroundCamera;
    public MainMenu mainMenu;
    public GameObject backButton;
    /// <summary>
    /// Template button that SpawnItemButtons clones once per control scheme and then destroys.
    /// </summary>
    public GameObject itemButton;
    public string normalItemSprite = "optional_graphic";
    public string activeItemSprite = "active_graphic";
    /// <summary>
    /// Horizontal spacing, in local units, between neighbouring cloned buttons.
    /// </summary>
    public float itemButtonOffset = 300;

    private List<GameObject> itemButtons;
    /// <summary>
    /// Backing field for Selection. It holds the index of the focused button, which is also the
    /// control scheme index.
    /// </summary>
    private int selection;

    private void Start()
    {
        SpawnItemButtons();
        UIEventListener.Get(backButton.gameObject).onClick = OnBack;
        for (int i = 0; i < itemButtons.Count; i++)
        {
            UIEventListener.Get(itemButtons[i].gameObject).onClick = OnItemButton;
            FocusButton(iO.InputManager.Instance.PreferredControlScheme);
        }
        OnEnable();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack(gameObject);
        }
    }

    public void OnEnable()
    {
        LevelManager manager = LevelManager.Instance;
        manager.LoadControlsLevel();
        manager.IsLevelPauzed = false;
        iO.InputManager.Instance.ShowHelpOverlay = true;
        iO.InputManager.Instance.gameObject.SetActive(true);
        backgroundCamera.enabled = false;
    }

    public void OnDisable()
    {
        iO.InputManager.Instance.gameObject.SetActive(false);
        iO.InputManager.Instance.ShowHelpOverlay = false;
        LevelManager.Instance.UnloadLevel();
        backgroundCamera.enabled = true;
    }

    void SpawnItemButtons()
    {
        // There is one button per selectable scheme, so button i stands for scheme i.
        int amount = iO.InputManager.Instance.selectableControlSchemes.Length;
        itemButtons = new List<GameObject>(amount);
        for (int i = 0; i < amount; i++)
        {
            var button = Instantiate(itemButton);
            // Copying the parent, position and scale puts each clone where the template sat; the x
            // offset below then moves it into the row.
            button.transform.parent = itemButton.transform.parent;
            button.transform.localPosition = itemButton.transform.localPosition;
            button.transform.localScale = itemButton.transform.localScale;
            Vector3 position = button.transform.localPosition;
            // Centres the row on the template's x. With 3 schemes and an offset of 300 the
            // offsets from it are -300, 0 and 300.
            position.x += i * itemButtonOffset - (amount - 1) * itemButtonOffset * .5f;
            button.transform.localPosition = position;
            itemButtons.Insert(i, button);
        }
        Destroy(itemButton.gameObject);
        // Writes the backing field directly, so the stored preference is only read here and is not
        // written back to the input manager.
        selection = iO.InputManager.Instance.PreferredControlScheme;
        FocusButton(iO.InputManager.Instance.PreferredControlScheme);
		NGUITools.SetActive(itemButton.gameObject, false);
    }

    public void OnBack(GameObject sender)
    {
		if(SFXManager.Instance != null)
		{
			SFXManager.Instance.PlayOneTime("Cancel");
		}
		
        // Deactivating this object below also triggers OnDisable, which turns off the input
        // manager and its help overlay and re-enables the background camera.
        LevelManager.Instance.UnloadLevel();
        NGUITools.SetActive(mainMenu.gameObject, true);
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Every change of choice goes through this setter, which keeps the field, the input manager's
    /// preferred scheme and the button focus in step.
    /// </summary>
    int Selection
    {
        get { return selection; }
        set
        {
            selection = value;
            iO.InputManager.Instance.PreferredControlScheme = value;
            FocusButton(value);
        }
    }

    public void OnItemButton(GameObject sender)
    {
        // The clicked clone's position in itemButtons is its scheme index.
        Selection = itemButtons.IndexOf(sender);
    }

    /// <summary>
    /// index must lie within itemButtons. Every button is first reset to scale 1 with the normal
    /// sprite; the chosen one is then tweened to twice its size over 0.2 seconds and given the
    /// active sprite.
    /// </summary>
    void FocusButton(int index)
    {
        for (int i = 0; i < itemButtons.Count; i++)
        {
            TweenScale.Begin(itemButtons[i], .2f, Vector3.one);
            itemButtons[i].GetComponentInChildren<UISprite>().spriteName = normalItemSprite;
        }
        TweenScale.Begin(itemButtons[index], .2f, Vector3.one * 2);
        itemButtons[index].GetComponentInChildren<UISprite>().spriteName = activeItemSprite;
    }

    public void Forward()
    {
        // Wraps past the end: with 3 schemes, 2 becomes 0.
        Selection = (Selection + 1) % itemButtons.Count;
    }

    public void Reverse()
    {
        // Wraps the other way: from 0 it jumps to the last scheme.
        if (Selection > 0)
            Selection = Selection - 1;
        else
            Selection = itemButtons.Count - 1;
    }

    void OnNext() { Forward(); }
    void OnPrevious() { Reverse(); }
    void OnCancel() { OnBack(gameObject); }
}
