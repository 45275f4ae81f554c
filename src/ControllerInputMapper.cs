using UnityEngine;

/// <summary>
/// Keyboard and gamepad controls behind the menus. Escape is the Android back key, which the menus
/// handle themselves, so it is not a cancel button here.
/// </summary>
public static class ControllerInputMapper {

	private const float dpadThreshold = 0.5f;

	public static float GetLHorizontal() {
		return Input.GetAxisRaw("L_XAxis");
	}

	public static float GetLVertical() {
		return Input.GetAxisRaw("L_YAxis");
	}

	public static float GetRVertical() {
		return Input.GetAxisRaw("R_YAxis");
	}

	public static bool GetRight() {
		return Input.GetKey(KeyCode.RightArrow) || Input.GetAxisRaw("DPad_XAxis") > dpadThreshold;
	}

	public static bool GetLeft() {
		return Input.GetKey(KeyCode.LeftArrow) || Input.GetAxisRaw("DPad_XAxis") < -dpadThreshold;
	}

	public static bool GetUp() {
		return Input.GetKey(KeyCode.UpArrow) || Input.GetAxisRaw("DPad_YAxis") > dpadThreshold;
	}

	public static bool GetDown() {
		return Input.GetKey(KeyCode.DownArrow) || Input.GetAxisRaw("DPad_YAxis") < -dpadThreshold;
	}

	public static bool GetConfirmButtonDown() {
		return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0);
	}

	public static bool GetCancelButtonDown() {
		return Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.JoystickButton1);
	}

	public static bool GetCancelButton() {
		return Input.GetKey(KeyCode.Backspace) || Input.GetKey(KeyCode.JoystickButton1);
	}
}
