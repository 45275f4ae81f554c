using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the player afresh on the game scene that start/ builds, with no saved
/// prefs, an unsupported system language, the Android platform and fresh plug-in stand-ins.</summary>
public abstract class SceneTest
{
	protected Host host;
	protected readonly List<string> output = new List<string>();

	protected SceneTest(int scene = 2, RuntimePlatform platform = RuntimePlatform.Android)
	{
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", null);
		Application.platform = platform;
		GoogleIAB.ResetForTest();
		PlayGamesPlatform.Instance.ResetForTest();
		host = Host.Start(scene);
		output.AddRange(host.Report());
	}

	/// <summary>Starts the player afresh, as a new run of the program, at scene index.</summary>
	protected void Restart(int scene, RuntimePlatform platform = RuntimePlatform.Android)
	{
		Application.platform = platform;
		host = Host.Start(scene);
		output.Clear();
		output.AddRange(host.Report());
	}

	/// <summary>Runs typed commands as the start program does; returns what they printed.</summary>
	protected List<string> Do(params string[] commands)
	{
		var lines = commands.SelectMany(c => host.Command(c)).ToList();
		output.AddRange(lines);
		return lines;
	}

	protected static string Text(string name, int n = 1) { return Host.Find(name, n).GetComponent<UILabel>().text; }
	protected static T Get<T>(string name, int n = 1) where T : Component { return Host.Find(name, n).GetComponent<T>(); }
}
