using UnityEngine;

/// <summary>
/// Shows a full-screen picture until it is tapped or confirmed, then runs the caller's action.
/// </summary>
public class SplashMenu : MonoBehaviour {
	public bool splashEnabled;
	public UITexture image;

	private System.Action callback;

	public void Enable (Texture texture, System.Action callback) {
		this.callback = callback;
		image.mainTexture = texture;
		splashEnabled = true;
		NGUITools.SetActive(gameObject, true);
	}

	void Close () {
		if (!splashEnabled) {
			return;
		}

		splashEnabled = false;
		NGUITools.SetActive(gameObject, false);

		// Cleared before it runs, so the action runs once even if it opens the splash again.
		System.Action action = callback;
		callback = null;
		action();
	}

	void OnClick () {
		Close();
	}

	void OnConfirm () {
		Close();
	}
}
