/*
 * Walks the menus with typed key, click and gamepad-axis commands. It checks the main wheel, the
 * pack and level wheels, music and language options, credits, controls, store items and label
 * localization. The constructor leaves the title with Return and waits one second, so every test
 * starts on the main wheel with Play selected. After each wheel turn the 0.3 s Pause wait lets the
 * wheel settle before any label is read. NoErrors fails if any printed line starts with an
 * exception or error log.
 */
using System;
using System.IO;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	/// <summary>
	/// Pause is only a settling wait between commands, not the game's pause button.
	/// </summary>
	const string Right = "key RightArrow", Left = "key LeftArrow", Pause = "wait 0.3";

	public MenuTests() { Do("key Return", "wait 1"); }

	static LevelCollection Pack(int i) { return LevelManager.Instance.GetLevelCollection(i); }
	static string Sprite(string item, string child) { return Host.Find(item).transform.Find(child).GetComponent<UISprite>().spriteName; }
	void NoErrors() { Assert.DoesNotContain(output, l => l.StartsWith("log: exception") || l.StartsWith("log: error")); }

	[Fact]
	public void MainWheelTurnsByArrowsGamepadAndClicksAndReselectingRunsTheItem()
	{
		Assert.Equal("Play", Text("Label", 1));
		Do(Left, Pause);
		Assert.Equal("Controls", Text("Label", 1));
		Do(Right, Pause);
		Assert.Equal("Play", Text("Label", 1));
		// Pushing the gamepad axis to 1 and back to 0 turns the wheel one step right, from Play to
		// Music, as the Right key would.
		Do("axis L_XAxis 1", "axis L_XAxis 0", Pause);
		Assert.Equal("Music", Text("Label", 1));
		Assert.Equal("active_graphic", Sprite("Main Item 1", "Background"));
		// Clicking an item that is not selected only turns the wheel to it; clicking the selected
		// item runs it and opens the info menu.
		Do("click Main Item 3 1");
		Assert.Equal("Credits", Text("Label", 1));
		Assert.Null(Host.Find("Info Menu"));
		Do("click Main Item 3 1");
		Assert.NotNull(Host.Find("Info Menu"));
		NoErrors();
	}

	[Fact]
	public void GroupWheelsShowLockedCompletedAndProgressOfEachPack()
	{
		// Marking levels completed before the menu opens feeds the Completed x/y captions and the
		// completed background.
		foreach (LevelInfo level in Pack(2).levels.Concat(Pack(9).levels)) level.Completed = true;
		Pack(10)[0].Completed = true;
		Do("click Main Button", "click Levels");
		// Of the indices 0 to 6, exactly six pack items exist in the first group.
		Assert.Equal(6, Enumerable.Range(0, 7).Count(i => Host.Find("Pack Item " + i) != null));
		Assert.Equal("Classic 1", Text("Title"));
		Assert.Equal("Completed 0/3", Text("Caption"));
		Assert.Equal("completed_graphic", Sprite("Pack Item 1", "Background"));
		Do("key Backspace", "click Impeccaball Packs", Pause, Left, Pause);
		Assert.Equal("Demo\nLevels", Text("Title"));
		Assert.Equal("Completed 1/2", Text("Caption"));
		Assert.Equal("locked_graphic", Sprite("Pack Item 2", "Background"));
		Assert.Equal("lock_icon", Sprite("Pack Item 2", "Image"));
		// A locked pack shows the locked background and the lock icon, and its label is disabled.
		Assert.False(Host.Find("Pack Item 2").transform.Find("Label").GetComponent<UILabel>().enabled);
		Assert.Equal("[ffffff]Impossiball", Host.Find("Pack Item 1").transform.Find("Label").GetComponent<UILabel>().text);
		Do(Left, Pause);
		Assert.Equal("Completed 2/2", Text("Caption"));
		// After these two packs are hidden and the group is reopened, they are gone from the wheel
		// and the title moves to Impossiball.
		foreach (string name in new[] { "incrediball", "demo" }) LevelManager.Instance.content.First(p => p.name == name).Hide();
		Do("key Backspace", "click Impeccaball Packs");
		Assert.Equal("Impossiball\nLevels", Text("Title"));
		NoErrors();
	}

	[Fact]
	public void LevelSelectShowsLevelsPreviewsThemAndPlaysThroughTheStartSplash()
	{
		// Dutch is loaded before the level menu opens; best time 2.25 prints as "Beste tijd:
		// 2.25", the gold award shows the gold medal, and the second level shows no medal.
		LanguageManager.Instance.ChangeLanguage("nl");
		LevelInfo first = Pack(10)[0];
		first.Completed = true; first.BestTime = 2.25f; first.Award = LevelInfo.AwardType.Gold;
		Do("click Main Button", "click Impeccaball Packs", Pause, Left, Pause, "key Return");
		Assert.Equal(new[] { "1", "2" }, new[] { Text("Number"), Text("Number", 2) });
		Assert.Equal(new[] { "Eerste rol", "Hindernisbaan" }, new[] { Text("Title"), Text("Title", 2) });
		Assert.Equal("Beste tijd: 2.25", Text("Caption"));
		Assert.True(Get<UISprite>("Medal").enabled);
		Assert.Equal("medal_gold", Get<UISprite>("Medal").spriteName);
		Assert.False(Get<UISprite>("Medal", 2).enabled);
		// The selected level is loaded behind the menu as a preview; one right turn swaps it, and
		// a second turn wraps back to the first of the two levels.
		Assert.Equal("First Roll(Clone)", LevelManager.Instance.currentLevelRoot.name);
		Do(Pause, Right, Pause);
		Assert.Equal("Obstacle Course(Clone)", LevelManager.Instance.currentLevelRoot.name);
		Do(Right, Pause);
		Assert.Equal("First Roll(Clone)", LevelManager.Instance.currentLevelRoot.name);
		Do("key Backspace");
		Assert.NotNull(Host.Find("Level Group Menu"));
		Assert.DoesNotContain("log: Group isnt 1 or 2", output);
		// This path opens the first classic pack's start splash, and one more Return plays the
		// level with its in-game buttons.
		Do("key Backspace", "click Levels", Pause, "key Return", Pause, "key Return");
		Assert.Equal("splash_classic_1", Get<UITexture>("Splash Image").mainTexture.name);
		Do("key Return");
		Assert.Equal("Classic 1 1(Clone)", LevelManager.Instance.currentLevelRoot.name);
		Assert.NotNull(Host.Find("In Game Buttons"));
		NoErrors();
	}

	[Fact]
	public void BackFromTheTutorialReturnsToThePackMenu()
	{
		// Backing out of the tutorial unloads its level and returns to the pack menu.
		Do("click Main Button", "click Tutorial", "key Backspace");
		Assert.NotNull(Host.Find("Level Pack Menu"));
		Assert.True(LevelManager.Instance.currentLevelRoot == null);
		NoErrors();
	}

	[Fact]
	public void MusicMutesAndLanguageCyclesEveryText()
	{
		// One step right selects Music, and Return mutes it and switches to the mute icon.
		Do(Right, Pause, "key Return", Pause);
		Assert.True(MusicManager.Instance.Mute);
		Assert.Equal("sound_icon_mute", Sprite("Main Item 1", "Image"));
		// The localizer is made while English is loaded, yet after the switch to Dutch it must
		// translate into Dutch.
		var strings = new GameObject("Strings").AddComponent<StringLocalizer>();
		Do(Right, Pause, "key Return", Pause);
		Assert.Equal("Taal", Text("Label", 1));
		Assert.Equal("Beste tijd", strings.TranslateString("Best Time"));
		// Backspace returns to the title, whose prompt is now in Dutch.
		Do("key Backspace");
		Assert.Equal("Druk op een toets", Text("Press To Start"));
		Do("key Return", "wait 1");
		Do(Left, Pause);
		Assert.Equal("Muziek", Text("Label", 1));
		Do(Left, Pause, "key Return");
		// The pack menu buttons and the tutorial text are translated as well.
		Assert.Equal(new[] { "Uitleg", "Niveaus", "Terug" }, new[] { "Tutorial", "Levels", "Back" }.Select(n => Host.Find(n).GetComponentInChildren<UILabel>().text));
		Do("click Tutorial");
		Assert.Equal("Uitleg", Get<TextMesh>("Tutorial Text").text);
		NoErrors();
	}

	[Fact]
	public void KeyParserKeepsTheLanguageAcrossARestart()
	{
		// A fresh temporary prefs folder keeps the saved language apart from other runs, and the
		// finally block deletes it.
		string dir = Path.Combine(Path.GetTempPath(), "menu-prefs-" + Guid.NewGuid());
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", dir);
		try
		{
			host = Host.Start(2);
			Do("key Return", "wait 1", Right, Pause, Right, Pause, "key Return", "quit");
			Host.Quit();
			// The second start must load Dutch from the prefs that the first run saved before
			// quitting.
			host = Host.Start(2);
			Assert.Equal("nl", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
			Assert.Equal("Druk op een toets", Text("Press To Start"));
			// A KeyParser added after the restart must run without exceptions.
			new GameObject("KeyParser").AddComponent<KeyParser>();
			Assert.DoesNotContain(Do("wait 0.1"), l => l.StartsWith("log: exception"));
		}
		finally { Directory.Delete(dir, true); }
	}

	[Fact]
	public void CreditsScrollControlsPlayGamesListsAndEscapeQuits()
	{
		Do("click Main Item 3 1", "click Main Item 3 1");
		Assert.StartsWith("Credits\n", Text("Credits"));
		Transform panel = Host.Find("Panel").transform;
		// Down scrolls the credits panel to y = 50, and Up brings it back to 0.
		Do(Pause, "key DownArrow", Pause);
		Assert.Equal(50, panel.localPosition.y, 3);
		Do("key UpArrow", Pause);
		Assert.Equal(0, panel.localPosition.y, 3);
		Do("click Back", "click Main Item 6 1");
		// Item 6 opens a splash with the English touch-controls image; Return moves on to the
		// controls menu and Escape returns to the main menu.
		Assert.Contains("UI Root/Splash Menu/Splash Image texture: controls_touch_en", Do("click Main Item 6 1"));
		Do("key Return");
		Assert.NotNull(Host.Find("Controls Menu"));
		Do("key Escape");
		Assert.NotNull(Host.Find("Main Menu"));
		// With nothing reported, items 4 and 5 log "none" for achievements and leaderboards, and
		// Escape on the main wheel quits.
		Assert.Contains("log: Achievements: none", Do("click Main Item 4 1", "click Main Item 4 1"));
		Assert.Contains("log: Leaderboards: none", Do("click Main Item 5 1", "click Main Item 5 1"));
		Assert.Contains("application quit", Do("key Escape"));
	}

	[Fact]
	public void ALabelWhoseTextMatchesNoKeyKeepsItsText()
	{
		// A label whose text matches no translation keeps that text even with a key set; enabling
		// it again after the switch to Dutch must log no error and keep Dutch loaded.
		var label = new GameObject("Odd").AddComponent<UILabel>();
		label.text = "Impeccaball";
		label.gameObject.AddComponent<LocalizeWidget>().stringKey = Key.PressToStart;
		Do("wait 0.1");
		Assert.Equal("Impeccaball", label.text);
		Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		LanguageManager.Instance.ChangeLanguage("nl");
		label.gameObject.SetActive(false);
		label.gameObject.SetActive(true);
		Assert.Equal("nl", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		NoErrors();
	}
}
