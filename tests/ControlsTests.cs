/*
 * Drives the game's scenes through SceneTest's scripted commands and checks the controls menu, the
 * gamepad event component, the expansion-file and loading scenes, and the frame-rate and gamepad
 * readout, judged by logged output, GUI lines and scene objects. Tests that need saved prefs or an
 * expansion folder point GAME_PREFS_DIR or GAME_OBB_DIR at this instance's temporary folder before
 * calling Restart. Dispose clears those settings and GAME_JOYSTICKS and deletes the folder, so the
 * next test starts without them. Recorder is attached beside the code under test and keeps, in
 * arrival order, the OnLeft, OnNext and other handler names that are invoked on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Controls menu, gamepad input, the expansion-file and loading screens, debug overlays.</summary>
public class ControlsTests : SceneTest, IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own folder; it exists only
	/// once a test creates it.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "controls-tests-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// Its handlers are private and unused in this file, so they are reached only by name from the
	/// game code under test.
	/// </summary>
	class Recorder : MonoBehaviour
	{
		public readonly List<string> got = new List<string>();
		void OnLeft() { got.Add("Left"); }
		void OnRight() { got.Add("Right"); }
		void OnUp() { got.Add("Up"); }
		void OnDown() { got.Add("Down"); }
		void OnNext() { got.Add("Next"); }
		void OnPrevious() { got.Add("Previous"); }
		void OnConfirm() { got.Add("Confirm"); }
		void OnCancel() { got.Add("Cancel"); }
		/// <summary>
		/// Clears after joining, so each assertion sees only the events since the previous Take;
		/// with none it returns an empty string.
		/// </summary>
		public string Take() { string s = string.Join(" ", got); got.Clear(); return s; }
	}

	public void Dispose()
	{
		// Setting a variable to null removes it from the process environment.
		foreach (string v in new[] { "GAME_PREFS_DIR", "GAME_OBB_DIR", "GAME_JOYSTICKS" }) Environment.SetEnvironmentVariable(v, null);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// The main menu's Controls item, then its splash.
	void OpenControls() { Do("click Main Item 6 1", "wait 0.5", "click Main Button", "wait 0.5", "key Return", "wait 0.5"); }

	/// <summary>
	/// Active clones in scene order; Active gives the index of the one whose child sprite is
	/// active_graphic, or -1 when none is.
	/// </summary>
	static GameObject[] Schemes() { return Engine.SceneObjects.Where(g => g.name == "Scheme(Clone)" && g.activeInHierarchy).ToArray(); }
	static int Active() { return Array.FindIndex(Schemes(), g => g.GetComponentInChildren<UISprite>().spriteName == "active_graphic"); }

	[Fact]
	public void ControlsMenuPicksTheSchemeThePracticeLevelPlaysWithAndGoesBack()
	{
		Do("key Return", "wait 1");
		OpenControls();
		Assert.Equal(new[] { -300f, 0, 300 }, Schemes().Select(g => g.transform.localPosition.x));
		// The selected scheme is drawn at scale 2, so the 2 moves from the first to the second
		// entry once RightArrow selects index 1.
		Assert.Equal(new[] { 2f, 1, 1 }, Schemes().Select(g => g.transform.localScale.x));
		Assert.Contains("gui 1: Arrows: roll LeftArrow/RightArrow, grow UpArrow, shrink DownArrow, brake Space", output);
		Assert.Contains("gui 1: WASD: roll A/D, grow W, shrink S, brake LeftShift", Do("key RightArrow", "wait 0.5"));
		Assert.Equal(1, Active());
		Assert.Equal(new[] { 1f, 2, 1 }, Schemes().Select(g => g.transform.localScale.x));
		float x = Host.Find("Player").transform.position.x;
		// Holding D for a second moves the ball more than one unit, showing the practice level
		// plays with the WASD scheme just selected.
		Do("hold D 1");
		Assert.True(Host.Find("Player").transform.position.x > x + 1);
		// Clicks the third clone; the saved preference is zero-based, so it reads 2.
		Do("click Scheme(Clone) 3", "wait 0.3");
		Assert.Equal(2, iO.InputManager.Instance.PreferredControlScheme);
		Do("key LeftArrow", "wait 0.3");
		Assert.Equal(1, Active());
		Do("key Backspace");
		Assert.NotNull(Host.Find("Main Menu"));
		Assert.Null(Host.Find("Player"));
		Assert.Null(Host.Find("Controls Menu"));
		Assert.DoesNotContain(Engine.GuiLines, l => l.StartsWith("WASD"));
		// With the instruction text hidden, reopening the controls must still start the player
		// without logging an exception.
		LevelManager.Instance.testControlsLevel.transform.Find("ControlsInstructionText").gameObject.SetActive(false);
		OpenControls();
		Assert.NotNull(Host.Find("Player"));
		Assert.DoesNotContain(output, l => l.StartsWith("log: exception"));
		Do("key Escape");
		Assert.NotNull(Host.Find("Main Menu"));
		Assert.Null(Host.Find("Player"));
	}

	[Fact]
	public void PreferredSchemeIsKeptAcrossARestartAndTheRowCentresOnTheTemplate()
	{
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", dir);
		// Scene 2 is the one holding the title menu, so each restart lands there and reads the
		// prefs file back.
		Restart(2);
		Do("key Return", "wait 1");
		OpenControls();
		Do("click Scheme(Clone) 3");
		Restart(2);
		Do("key Return", "wait 1");
		Get<MainMenu>("Main Menu").controlsMenu.itemButton.transform.localPosition = new Vector3(100, 20, 0);
		OpenControls();
		// Moving the template to x 100 shifts the row by the same amount: 100 - 300, 100 and 100 +
		// 300.
		Assert.Equal(new[] { -200f, 100, 400 }, Schemes().Select(g => g.transform.localPosition.x));
		Assert.Equal(2, Active());
		// From the last scheme, RightArrow wraps to the first and stores 0 as the preference.
		Do("key RightArrow");
		Assert.Equal(0, Active());
		Assert.Equal(0, iO.InputManager.Instance.PreferredControlScheme);
	}

	[Fact]
	public void ArrowsDpadAndConfirmReachTheActiveMenu()
	{
		Do("key Return", "wait 0.5");
		Recorder menu = Host.Find("Main Menu").AddComponent<Recorder>();
		Do("key RightArrow", "wait 0.3", "key LeftArrow", "wait 0.3", "key UpArrow", "wait 0.3", "key DownArrow", "wait 0.3",
			"axis DPad_XAxis -1", "axis DPad_XAxis 0", "wait 0.3", "key Return");
		// Right and Up each send Next after the direction, Left and Down send Previous, and a
		// D-pad X of -1 counts as Left.
		Assert.Equal("Right Next Left Previous Up Next Down Previous Left Previous Confirm", menu.Take());
	}

	[Fact]
	public void GamepadInputFiresSticksOnlyMovingOutwardRepeatsTheDpadAndConfirmsAtOnce()
	{
		var pad = new GameObject("Pad");
		pad.AddComponent<GamepadInput>();
		Recorder r = pad.AddComponent<Recorder>();
		Do("key RightArrow");
		// Right after the component is added the arrow key yields nothing; after the 0.3 s wait
		// below, keys come through.
		Assert.Equal("", r.Take());
		Do("wait 0.3", "axis L_XAxis 0.4", "axis L_XAxis 0.8", "wait 0.5", "axis L_XAxis 0.9", "axis L_XAxis 0");
		// Raising the stick through 0.4, 0.8 and 0.9 gives two events, and neither the 0.5 s hold
		// nor the return to 0 adds any.
		Assert.Equal("Right Next Right Next", r.Take());
		Do("wait 0.3", "axis L_YAxis -0.8", "wait 0.5", "axis L_YAxis 0", "axis R_YAxis 0.8", "wait 0.5", "axis R_YAxis 0");
		// The right stick counts too, and a positive Y axis means Up.
		Assert.Equal("Down Previous Up Next", r.Take());
		Do("wait 0.3", "axis DPad_YAxis 1", "wait 0.48", "axis DPad_YAxis 0");
		// Unlike the sticks, a D-pad held for 0.48 s repeats, here three times.
		Assert.Equal("Up Next Up Next Up Next", r.Take());
		Do("wait 0.3", "key LeftArrow", "key Return", "key Backspace");
		Assert.Equal("Left Previous Confirm Cancel", r.Take());
	}

	[Fact]
	public void ExpansionScreenFetchesAMissingObbAndLoadsTheNextSceneOnce()
	{
		Restart(0, RuntimePlatform.LinuxPlayer);
		Assert.Contains("gui 1: Use GooglePlayDownloader only on Android device!", output);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_OBB_DIR", dir);
		Restart(0);
		Assert.Contains("gui 1: [button download_button]", output);
		var built = new List<int>();
		Action<int> build = Engine.BuildScene;
		// Wraps the scene builder so the indices built are recorded while each scene is still
		// built.
		Engine.BuildScene = i => { built.Add(i); build(i); };
		Do("key Space", "wait 0.4");
		Assert.Single(Directory.GetFiles(dir, "main.*.obb"));
		// Space writes one expansion file but builds no scene.
		Assert.Empty(built);
		Do("tap 5 5", "wait 2");
		// The tap then builds scenes 1 and 2, each only once.
		Assert.Equal(new[] { 1, 2 }, built);
		Restart(0);
		// With the file now present, a restart of scene 0 goes straight on to the loading scene.
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(Host.Find("Loading"));
	}

	[Fact]
	public void WithNoExpansionFolderTheScreenOnlySaysStorageIsNotAvailable()
	{
		Restart(0);
		Assert.Contains("gui 1: Storage is not available!", output);
		Assert.Empty(Do("key Space", "tap 5 5", "wait 1"));
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void LoadingScreenSpinsTheIconThenActivatesTheGameAndGoes()
	{
		Restart(1);
		Do("wait 0.5");
		// Expects about -60 × 0.52 = -31.2 degrees, within one degree; DeltaAngle turns a stored
		// 328.8 into -31.2.
		Assert.Equal(-60 * 0.52f, Mathf.DeltaAngle(0, Host.Find("Icon").transform.eulerAngles.z), 1);
		Assert.Null(Host.Find("Title Menu"));
		Do("wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(Host.Find("Title Menu"));
		Assert.NotNull(Host.Find("Loading Camera"));
		Assert.Null(Host.Find("Loading"));
		Restart(1);
		// In the loading scene, Escape quits the application.
		Assert.Contains("application quit", Do("key Escape"));
	}

	[Fact]
	public void FrameRateIsCappedWithItsReadoutAndTheGamepadsKnownAtStartAreListed()
	{
		Environment.SetEnvironmentVariable("GAME_JOYSTICKS", "Pad A,Pad B");
		Application.targetFrameRate = -1;
		Restart(2);
		Input.joystickNames = new[] { "Pad C" };
		Do("wait 2");
		Assert.Equal(60, Application.targetFrameRate);
		// 1000 / 20.0 ms gives the 50 fps shown; Pad C, set only after the restart, is absent, so
		// the names come from GAME_JOYSTICKS at start.
		Assert.Equal(new[] { "20.0 ms (50 fps)", "Pad A", "Pad B" }, Engine.GuiLines);
	}
}
