using UnityEngine;

namespace Instance {
	public enum ControllerType {
		NoTouch,
		Touch
	}
}

/// <summary>
/// Scene singleton telling the menus whether the device has a touch screen.
/// </summary>
public class ControllerType : MonoBehaviour {
	private static ControllerType instance;

	public static ControllerType Instance {
		get { return instance; }
	}

	public global::Instance.ControllerType controllerType;

	void Awake () {
		instance = this;

		if (Input.touchSupported) {
			controllerType = global::Instance.ControllerType.Touch;
		} else {
			controllerType = global::Instance.ControllerType.NoTouch;
		}
	}
}
