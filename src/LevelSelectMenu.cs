/*
 * Shows the levels of one collection as a wheel of items, preloads the selected level as a
 * preview, and then either starts that level or returns to the pack or group menu. Enable rebuilds
 * the items through AddLevel, lays them out with RepositionItems and focuses the given index.
 * After that, every change of selection goes through the Selection setter, which wraps the index,
 * plays a navigation sound, preloads the preview and moves focus. Forward and Reverse pair a slide
 * animation with a one-step change. Holding the on-screen up or down button sets a flag that
 * Update turns into repeated steps, paced by coroutines that clear coroutineUpDownStarted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelSelectMenu : MonoBehaviour {
	/// <summary>
	/// Normalized viewport rectangle given to the preview camera in Preview.
	/// </summary>
	public Rect previewArea = new Rect(0.2f, 0.2f, 0.8f, 0.8f);
	
	/// <summary>
	/// Seconds a SlideRoutine runs. It is timed with realtimeSinceStartup, so Time.timeScale does
	/// not affect it.
	/// </summary>
	public float slideDuration = 0.2f;
	
	/// <summary>
	/// Offset between neighbouring slots: an item at slot offset k sits at itemOrigin plus deltaPos
	/// times k.
	/// </summary>
	public Vector3 deltaPos = Vector3.one;
	public float deltaScale = -0.2f;
	
	public const string titleLabelFormat = "{0}";
	/// <summary>
	/// Appended to the localized best-time text, so a BestTime of 12.345 becomes ": 12.35".
	/// </summary>
	public const string captionLabelCompleted = ": {0:0.00}";
	public const string captionLabelUncompleted = "";
	
	private const string goldAwardSprite = "medal_gold";
	private const string silverAwardSprite = "medal_silver";
	private const string bronzeAwardSprite = "medal_bronze";
	
	private const float delay = 0.01f;

	public Camera backgroundCamera;
	public LevelPackMenu levelPackMenu;
	public LevelGroupMenu levelGroupMenu;
	public InGameButtons inGameButtons;
	public SplashMenu splashMenu;
	public UIButton backButton;
	public UIButton levelSelectUpButton;
	public UIButton levelSelectDownButton;
	
	public LevelSelectMenuItem itemPrefab;
	public Transform itemOrigin;

	private List<LevelSelectMenuItem> items = new List<LevelSelectMenuItem>();
	
	private LevelCollection currentLevelCollection;
	private int selection;
	private float currentPosition;
	
	private string packname;
	/// <summary>
	/// Group index read from levelPackMenu in Enable, so OnBack can reopen the same group.
	/// </summary>
	private int packnumber;
	
	/// <summary>
	/// True unless the controller type is NoTouch. When false, Enable hides the on-screen back, up
	/// and down buttons.
	/// </summary>
	bool touch;

	public AudioClip preferredMusicTrack;
	private bool upPressed = false;
	private bool downPressed = false;
	/// <summary>
	/// Set while a hold-step coroutine is pending. It blocks further steps and keeps Slide from
	/// stopping that coroutine.
	/// </summary>
	private bool coroutineUpDownStarted = false;
	SmartLocalization.LanguageManager thisLanguageManager;
	
	private void Awake () {
		if(ControllerType.Instance.controllerType == Instance.ControllerType.NoTouch) {
			touch = false;
		} else {
			touch = true;
		}
	
		UIEventListener.Get(backButton.gameObject).onClick = OnBack;
		// onPress reports true on press and false on release, so upPressed and downPressed track
		// whether each button is held.
		UIEventListener.Get(levelSelectUpButton.gameObject).onPress = OnLevelSelectUpPressed;
		UIEventListener.Get(levelSelectDownButton.gameObject).onPress = OnLevelSelectDownPressed;
	
		thisLanguageManager = SmartLocalization.LanguageManager.Instance;
	}
	
	private void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBack(gameObject);
		}
		// While a button is held, a new step starts only after the previous step's coroutine
		// clears the flag, about every 0.21 seconds. If both buttons are held, up wins because its
		// check sets the flag first.
		if (upPressed && !coroutineUpDownStarted) {
			coroutineUpDownStarted = true;
			StartCoroutine(OnLevelSelectUp());
		}
		if (downPressed && !coroutineUpDownStarted) {
			coroutineUpDownStarted = true;
			StartCoroutine(OnLevelSelectDown());
		}
	}
	
	public void Enable (LevelCollection levels, int index) {
		packname = levels.title;
		packnumber = levelPackMenu.menuSelection;
		NGUITools.SetActive(gameObject, true);
		
		if(!touch) {
			NGUITools.SetActive(backButton.gameObject, false);
			NGUITools.SetActive(levelSelectUpButton.gameObject, false);
			NGUITools.SetActive(levelSelectDownButton.gameObject, false);
		} 
		
		// Destroys the items of any earlier collection before the new ones are added.
		RemoveAll();
		
		currentLevelCollection = levels;
		for (int i = 0; i < levels.Length; i++) {
			AddLevel(levels[i]);
		}
		
		// The old selection may point past the end of a shorter new collection; resetting it to 0
		// keeps the UnFocus call in range.
		if(selection >= items.Count){
			selection = 0;
		}
	
		items[selection].UnFocus();
		
		// Assigned directly, bypassing the setter, so no sound plays and index is not wrapped; it
		// must lie within 0..levels.Length-1.
		selection = index;
		
		RepositionItems(0);
		
		items[index].Focus();
		
		Preview();
		
	}
	
	public void Disable () {
		// Unloads the level that Preview preloaded.
		LevelManager.Instance.UnloadLevel();		
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Removes all whitespace, so "Level One" becomes "LevelOne" for use in a localization key.
	/// </summary>
	string FormatStringKey(string keyWithSpaces) {
		return System.Text.RegularExpressions.Regex.Replace(keyWithSpaces, @"\s+", string.Empty);
	}

	void AddLevel (LevelInfo level) {
		LevelSelectMenuItem item = GameObject.Instantiate(itemPrefab);
		item.transform.parent = transform;
		// Reset after reparenting so each item starts at unit local scale.
		item.transform.localScale = Vector3.one;
		
		item.numberLabel.text = level.number;
		
		// Demo titles are localized through "Localization." plus the name without spaces; other
		// collections show the name as it is.
		if(level.levelCollection.name == "Demo") {
		  item.titleLabel.text = string.Format(LevelSelectMenu.titleLabelFormat, thisLanguageManager.GetTextValue("Localization."+FormatStringKey(level.name))); 
		} else {
		   item.titleLabel.text = string.Format(LevelSelectMenu.titleLabelFormat, level.name); 
		}
		
		item.captionLabel.text = level.Completed ? (thisLanguageManager.GetTextValue("Localization.BestTime") + string.Format(LevelSelectMenu.captionLabelCompleted, level.BestTime)) : captionLabelUncompleted;
		
		SetAwardSprite(item.awardSprite, level.Award);
		// Items in these three packs get the DLC outer ring and the dlc flag. The flag must be set
		// before Init, which reads it to choose the main-button sprites.
		if(packname.Equals("Impeccaball") || packname.Equals("Impossiball") || packname.Equals("Incrediball")) {
			item.gameObject.transform.Find("wheel outer").GetComponent<UISprite>().spriteName = "outerring_dlc";
			item.dlc = true;
		}
		
		items.Add(item);
		item.Init(this);
	}
	
	/// <summary>
	/// Shows the medal sprite for gold, silver or bronze and hides it for any other award value.
	/// </summary>
	static void SetAwardSprite (UISprite sprite, LevelInfo.AwardType award) {
		switch (award) {
		case LevelInfo.AwardType.Gold:
			sprite.enabled = true;
			sprite.spriteName = goldAwardSprite;
			break;
		case LevelInfo.AwardType.Silver:
			sprite.enabled = true;
			sprite.spriteName = silverAwardSprite;
			break;
		case LevelInfo.AwardType.Bronze:
			sprite.enabled = true;
			sprite.spriteName = bronzeAwardSprite;
			break;
		default:
			sprite.enabled = false;
			break;
		}
	}
	
	void RemoveAll () {
		for (int i = 0; i < items.Count; i++) {
			// Destroy takes effect at the end of the frame. Clear empties the list at once, so
			// later indices refer only to new items.
			Destroy(items[i].gameObject);
		}
		
		items.Clear();
	}
	
	void RepositionItems (float t) {
		// Runs Count+2 passes, so some items are placed twice and the later write wins. With 5
		// items and Selection 0, item 1 is first put at offset -4 (i = -2) and then at offset 1 (i
		// = 3). At t = 0 the selected item (i = 2) lands on itemOrigin. At least one item is
		// needed, because the modulo divides by Count.
		for (int i = -2; i < items.Count; i++) {
			// Wraps any offset into 0..Count-1, also for packs shorter than the offset. With
			// Selection 0, i = -2 and 5 items: (0-2-2)%5+5 = 1.
			int itemIndex = ((Selection - 2 + i) % items.Count + items.Count) % items.Count;
			LevelSelectMenuItem item = items[itemIndex];
			
			NGUITools.SetActive(item.gameObject, true);
			item.transform.localPosition = itemOrigin.localPosition + (deltaPos * (i - 2f + t));
		}
	}
	
	public int Selection {
		get {
			return selection;
		}
		set {
			items[selection].UnFocus();
			
			// The sound is chosen from the unwrapped value, so stepping forward from the last item
			// still plays NavigateUp.
			if (selection > value) {
				if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("NavigateDown");
			}
			if (selection < value) {
				if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("NavigateUp");
			}
			
			// Wraps one step past either end: with 5 items, -1 becomes 4 and 5 becomes 0.
			selection = (value + items.Count) % items.Count;
			Preview();
			
			items[selection].Focus();
		}
	}
	
	public void OnItemClick (LevelSelectMenuItem item) {
		Selection = items.IndexOf(item);
	}
	
	public void Preview () {
		// Preloads the selected level; its preview camera, if there is one, is drawn into
		// previewArea.
		LevelManager.Instance.PreLoadLevel(currentLevelCollection[selection]);
		
		PreviewCamera previewCamera = LevelManager.Instance.GetPreviewCamera();
		if (previewCamera != null) {
			previewCamera.camera.rect = previewArea;
			previewCamera.camera.enabled = true;
		}
	}
	
	public void OnPlay () {
		// Clears the hold state so no held step fires after the menu is left.
		coroutineUpDownStarted = false;
		upPressed = false;
		downPressed = false;
		
		// Runs first, unloading the preview before the chosen level loads.
		Disable();
		// Reads Selection when it runs, which may be after a splash screen.
		System.Action startLevel = () => {
			Debug.Log(LevelManager.Instance.currentLevelRoot);
			LevelInfo level = currentLevelCollection[Selection];
			LevelManager.Instance.LoadLevel(level);
			inGameButtons.Enable();
			inGameButtons.UnPauzeGame();
			
			// Music restarts at a new entry point only while the title theme is the current track.
			if (MusicManager.Instance.currentTrack.Equals("SM_Title_theme")) {
				MusicManager.Instance.beginPlayback(MusicManager.Instance.getNewEntryPoint());
			}
		};
		//If startSplash is null
		if (currentLevelCollection.startSplash == null)
		{
			// A collection without splashes starts the level at once.
			startLevel();
			return;
		}
		//If the startSplash array count is less than the current level number

		if (currentLevelCollection.startSplash.Length < System.Convert.ToInt16(currentLevelCollection[Selection].number))
		{
			// Level numbers index startSplash from 1, so with a two-entry array, level "3" has no
			// splash and starts here.
			startLevel();
			return;
		}
		//If the selected startSplash is not null
		
		if (currentLevelCollection.startSplash[System.Convert.ToInt16(currentLevelCollection[Selection].number) - 1] != null)
		{
			// Level "3" uses startSplash[2]. startLevel is handed to the splash menu instead of
			// being run here.
			splashMenu.Enable(currentLevelCollection.startSplash[System.Convert.ToInt16(currentLevelCollection[Selection].number) - 1], startLevel);
		}
		else startLevel();
	}
	
	void OnBack (GameObject obj) {
		coroutineUpDownStarted = false;
		upPressed = false;
		downPressed = false;
		
		if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Cancel");
		
		print("Packname: " + packname);
				
		// Tutorial packs return to the pack menu; all others return to the group they came from,
		// via packnumber.
		if (packname.Contains("Tutorial")){
		 	levelPackMenu.Enable ();
		}else{
			levelGroupMenu.Enable (packnumber);
		}
			
		Disable();
	}
	
	IEnumerator OnLevelSelectUp () {
		Forward();
		// Slightly longer than the default slideDuration, so one step's slide finishes before the
		// next step starts.
		yield return new WaitForSeconds(0.21f);
		coroutineUpDownStarted = false;
	}

	IEnumerator OnLevelSelectDown () {
		Reverse();
		yield return new WaitForSeconds(0.21f);
		coroutineUpDownStarted = false;
	}

	void OnLevelSelectUpPressed (GameObject obj, bool state) {
		upPressed = state;
	}
	
	void OnLevelSelectDownPressed (GameObject obj, bool state) {
		downPressed = state;
	}
	
	public void OnFocus (LevelSelectMenuItem item) {
		Selection = items.IndexOf(item);
	}
	
	public void Forward () {
		Slide(1);
		Selection++;
	}
	
	public void Reverse () {
		Slide(-1);
		Selection--;
	}
	
	void Slide (float direction) {
		// Stops an earlier SlideRoutine so two slides don't move the items at once. It is skipped
		// while a hold step is pending, because stopping that coroutine would leave
		// coroutineUpDownStarted set and block further held steps.
		if (!coroutineUpDownStarted) {
			StopAllCoroutines();
		}
		StartCoroutine(SlideRoutine(direction));
	}
	
	IEnumerator SlideRoutine (float direction) {
		float start = Time.realtimeSinceStartup;
		float end = start + slideDuration;
		
		// t runs from 1 down to 0, so the items ease from one slot away, in the slide direction,
		// back to rest.
		while (Time.realtimeSinceStartup < end) {
			float t = Mathf.InverseLerp(start, end, Time.realtimeSinceStartup);
			t = 1f - t;
			
			RepositionItems(t * direction);
			
			yield return null;
		}
	}
	
	IEnumerator SlideTowardsRoutine (float index) {
		float from = currentPosition;
		float to = index;
		
		float start = Time.realtimeSinceStartup;
		float end = start + slideDuration;
		
		while (Time.realtimeSinceStartup < end) {
			float t = Mathf.InverseLerp(start, end, Time.realtimeSinceStartup);
			currentPosition = Mathf.SmoothStep(from, to, t);
			RepositionItems(-currentPosition);
			yield return null;
		}
		
		currentPosition = to;
		RepositionItems(-currentPosition);
	}
	
	// Input Events
	
	void OnSwipeDown () {
		// Swiping down steps forward and swiping up steps back.
		Forward();
	}
	
	void OnSwipeUp () {
		Reverse();
	}
	
	void OnNext () {
		Forward();
	}
	
	void OnPrevious () {
		Reverse();
	}
	
	void OnConfirm () {
		if (SFXManager.Instance != null) SFXManager.Instance.PlayOneTime("Confirm");
		OnPlay();
	}
	
	void OnCancel () {
		OnBack(gameObject);
	}
	
	// Play

	void Play(){
		
		MusicManager musicManager = MusicManager.Instance;
		if (musicManager != null) {
			if (preferredMusicTrack != null) {
				musicManager.Play(preferredMusicTrack);
			}
		}
	}

}
