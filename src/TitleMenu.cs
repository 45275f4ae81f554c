using UnityEngine;

/// <summary>
/// Title screen: a tap on it, or confirm from the GamepadInput beside it, opens the main menu.
/// </summary>
public class TitleMenu : MonoBehaviour {
	public MainMenu mainMenu;

	public void Enable () {
		NGUITools.SetActive(gameObject, true);
	}

	void Confirm () {
		if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Confirm");

		NGUITools.SetActive(gameObject, false);
		mainMenu.Enable();
	}

	void OnClick () {
		Confirm();
	}

	void OnConfirm () {
		Confirm();
	}
}
