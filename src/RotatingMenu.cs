using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the wheel menus: item buttons sit evenly on a ring (outerWheel) and the ring turns so
/// that the selected item is at the top. Subclasses may hide Awake and Start with their own, so
/// nothing here depends on those having run.
/// </summary>
public class RotatingMenu : MonoBehaviour {
	// Inactive template with children "Background" (UISprite), "Image" (UISprite) and a UILabel.
	public GameObject itemTemplate;
	public GameObject mainButton;
	// The ring; item buttons are its children, so turning it turns them.
	public Transform outerWheel;
	public float itemRadius = 200f;
	// Degrees per second.
	public float rotationSpeed = 540f;

	protected List<GameObject> itemButtons = new List<GameObject>();

	private int selection;
	private float angle;

	public int Selection {
		get { return selection; }
		set { selection = value; }
	}

	protected virtual void Awake () {
	}

	protected virtual void Start () {
	}

	/// <summary>
	/// Turns the wheel towards the selected item in unscaled time, so it also turns while the game
	/// is paused.
	/// </summary>
	protected virtual void Update () {
		if (itemButtons.Count == 0) {
			return;
		}

		float target = SelectionAngle(selection);
		angle = Mathf.MoveTowards(angle, angle + Mathf.DeltaAngle(angle, target), rotationSpeed * Time.unscaledDeltaTime);
		outerWheel.localRotation = Quaternion.Euler(0f, 0f, angle);
	}

	/// <summary>
	/// A menu shown again stands at its selection instead of finishing a turn begun before it
	/// was hidden.
	/// </summary>
	protected virtual void OnEnable () {
		if (itemButtons.Count > 0) {
			RotateTowardsInstantly(selection);
		}
	}

	protected virtual void OnDisable () {
	}

	protected GameObject AddItemButton (string text, string backgroundSprite, UIEventListener.VoidDelegate onClick, string iconSprite) {
		GameObject item = (GameObject)GameObject.Instantiate(itemTemplate);
		item.name = itemTemplate.name + " " + itemButtons.Count;
		item.transform.parent = outerWheel;
		item.transform.localScale = itemTemplate.transform.localScale;
		NGUITools.SetActive(item, true);

		item.transform.Find("Background").GetComponentInChildren<UISprite>().spriteName = backgroundSprite;

		UISprite icon = item.transform.Find("Image").GetComponentInChildren<UISprite>();
		if (iconSprite != null) {
			icon.spriteName = iconSprite;
			icon.enabled = true;
		} else {
			icon.enabled = false;
		}

		item.GetComponentInChildren<UILabel>().text = text;

		UIEventListener.Get(item).onClick += onClick;

		itemButtons.Add(item);
		LayoutItemButtons();

		return item;
	}

	protected void ClearItemButtons () {
		for (int i = 0; i < itemButtons.Count; i++) {
			Destroy(itemButtons[i]);
		}
		itemButtons.Clear();
	}

	protected void RotateTowardsInstantly (int index) {
		angle = SelectionAngle(index);
		outerWheel.localRotation = Quaternion.Euler(0f, 0f, angle);
	}

	/// <summary>
	/// Item i stands i steps clockwise from the top, turned so that it is upright once the wheel
	/// has brought it to the top. The step changes with the item count, so the wheel is set
	/// straight at the selection again.
	/// </summary>
	void LayoutItemButtons () {
		for (int i = 0; i < itemButtons.Count; i++) {
			float itemAngle = SelectionAngle(i);
			float radians = itemAngle * Mathf.Deg2Rad;
			Transform t = itemButtons[i].transform;
			t.localPosition = new Vector3(Mathf.Sin(radians) * itemRadius, Mathf.Cos(radians) * itemRadius, 0f);
			t.localRotation = Quaternion.Euler(0f, 0f, -itemAngle);
		}
		RotateTowardsInstantly(selection);
	}

	// The wheel's angle (counter-clockwise) that puts item index at the top.
	float SelectionAngle (int index) {
		return index * 360f / itemButtons.Count;
	}
}
