/*
 * One entry of the level wheel: it shows a level's labels and award, spins its inner wheel while
 * unfocused, and forwards clicks to the LevelSelectMenu given in Init. The background button asks
 * the menu to select this item; the main button plays when the item is focused and selects it
 * otherwise. Focus and UnFocus swap the main-button sprite and tween the scale between normalSize
 * and focusedSize.
 */
using UnityEngine;

public class LevelSelectMenuItem : MonoBehaviour {
	public UIButton mainButton;
	public UIButton backGroundButton;
	public UILabel titleLabel;
	public UILabel numberLabel;
	public UILabel captionLabel;
	public UISprite awardSprite;
	
	public string focusedMainButtonSprite = "playbutton_action_graphic";
	public string unfocusedMainButtonSprite = "playbutton_active_graphic";
	
	public Transform outerWheel;
	public Transform innerWheel;
	public float innerWheelRotationSpeed = 10;
	
	public bool dlc = false;

	private LevelSelectMenu parent;
	
	private bool focused;
	
	private float lastRealTime;
	
	private float tweenDuration = 0.5f;
	
	public Vector3 normalSize = new Vector3(1f, 1f, 1f);
	public Vector3 focusedSize = new Vector3(1.1f, 1.1f, 1.1f);
	
	private void Update () {
		// lastRealTime is set in Init, so the first frame gives no large jump.
		float deltaTime = Time.realtimeSinceStartup - lastRealTime;
		if (!focused) innerWheel.Rotate(0, 0, innerWheelRotationSpeed * deltaTime, Space.Self);
		
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	public void Init (LevelSelectMenu parent) {
	  
		this.parent = parent;
		lastRealTime = Time.realtimeSinceStartup;
		
		// The menu sets dlc before calling Init, so both states use the DLC sprite.
		if(dlc) {
			focusedMainButtonSprite = "halfcircle_dlc";
			unfocusedMainButtonSprite = "halfcircle_dlc";
		}
		
		UIEventListener.Get(backGroundButton.gameObject).onClick = OnFocus;
		UIEventListener.Get(mainButton.gameObject).onClick = OnPlay;
		
		UnFocus();
	}

	public void Focus () {
		NGUITools.SetActive(gameObject, true);
		focused = true;
		// While the item is focused, background clicks no longer reselect it.
		backGroundButton.isEnabled = false;
		mainButton.GetComponentInChildren<UISprite>().spriteName = focusedMainButtonSprite;
		TweenScale.Begin(gameObject, tweenDuration, focusedSize);
	}
		
	public void UnFocus () {
		focused = false;
		backGroundButton.isEnabled = true;
		UISprite mainButtonSprite = mainButton.GetComponentInChildren<UISprite>();
		if (mainButtonSprite != null) {
			mainButtonSprite.spriteName = unfocusedMainButtonSprite;
		}
		TweenScale.Begin(gameObject, tweenDuration, normalSize);
	}
	
	void OnFocus (GameObject obj) {
		parent.OnItemClick(this);
	}
	
	
	public void OnPlay (GameObject obj) {
		
		if (focused) {
			parent.OnPlay();
		} else {
			OnFocus(obj);
		}
		
	}
}
