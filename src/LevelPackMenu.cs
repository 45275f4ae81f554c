/*
 * Three choices are shown as buttons and wired to clicks in Awake. Highlight keeps the gamepad
 * index and swaps the sprites, and OnNext, OnPrevious, OnConfirm and OnCancel move or act on that
 * index. Choose hides this menu and opens either LevelSelectMenu with collection 0 or
 * LevelGroupMenu with the group number. Back, Escape and OnCancel return to the main menu.
 */
using UnityEngine;

/// <summary>
/// Chooses between the tutorial and the two groups of level packs. menuSelection tells
/// LevelGroupMenu which group to show.
/// </summary>
public class LevelPackMenu : MonoBehaviour {
	public string normalItemSprite = "optional_graphic";
	public string activeItemSprite = "active_graphic";

	// 1 or 2: the group LevelGroupMenu shows.
	public int menuSelection = 1;

	public MainMenu mainMenu;
	public LevelGroupMenu levelGroupMenu;
	public LevelSelectMenu levelSelectMenu;
	public GameObject tutorialButton;
	public GameObject group1Button;
	public GameObject group2Button;
	public GameObject backButton;

	// Index into choices (tutorial, group 1, group 2) of the choice highlighted for the gamepad.
	private int highlighted;
	private GameObject[] choices;

	void Awake () {
		// The order fixes the indices Choose acts on: 0 tutorial, 1 group 1, 2 group 2.
		choices = new GameObject[] { tutorialButton, group1Button, group2Button };

		UIEventListener.Get(tutorialButton).onClick = OnChoiceClick;
		UIEventListener.Get(group1Button).onClick = OnChoiceClick;
		UIEventListener.Get(group2Button).onClick = OnChoiceClick;
		// The back button is not among the choices, so it can't be highlighted, only clicked.
		UIEventListener.Get(backButton).onClick = OnBack;
	}

	void Update () {
		// Escape is the Android back key, handled here instead of through ControllerInputMapper.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBack(gameObject);
		}
	}

	public void Enable () {
		NGUITools.SetActive(gameObject, true);
		// Redraws the choice highlighted when the menu was last left, so that choice stays
		// selected.
		Highlight(highlighted);
	}

	void Highlight (int index) {
		highlighted = index;
		for (int i = 0; i < choices.Length; i++) {
			choices[i].GetComponentInChildren<UISprite>().spriteName = (i == highlighted) ? activeItemSprite : normalItemSprite;
		}
	}

	void OnChoiceClick (GameObject obj) {
		// The clicked button's position in choices becomes the index, so a click also moves the
		// highlight.
		Choose(System.Array.IndexOf(choices, obj));
	}

	void Choose (int index) {
		if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Confirm");

		Highlight(index);
		NGUITools.SetActive(gameObject, false);

		if (index == 0) {
			levelSelectMenu.Enable(LevelManager.Instance.GetLevelCollection(0), 0);
		} else {
			// For a group choice the index is the group number itself, 1 or 2.
			menuSelection = index;
			levelGroupMenu.Enable(index);
		}
	}

	void OnBack (GameObject obj) {
		if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Cancel");

		NGUITools.SetActive(gameObject, false);
		mainMenu.Enable();
	}

	void OnNext () {
		if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Rotate");
		Highlight((highlighted + 1) % choices.Length);
	}

	void OnPrevious () {
		if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Rotate");
		// Adding Length keeps the operand positive, since C# % keeps the sign: from 0 with three
		// choices, (0+3-1)%3 = 2 wraps to group 2.
		Highlight((highlighted + choices.Length - 1) % choices.Length);
	}

	void OnConfirm () {
		Choose(highlighted);
	}

	void OnCancel () {
		OnBack(gameObject);
	}
}
