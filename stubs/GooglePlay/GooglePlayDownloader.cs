// Stand-in for the Google Play OBB downloader plug-in: the expansion-file folder is the one named
// by the environment variable GAME_OBB_DIR, and FetchOBB writes a small main OBB file there
// instead of downloading it from the store.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	const string PackageName = "com.ballgame.android";

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_OBB_DIR");
		return !string.IsNullOrEmpty(dir) && Directory.Exists(dir) ? dir : null;
	}

	public static string GetMainOBBPath(string expPath)
	{
		return FirstFile(expPath, "main.*.obb");
	}

	public static string GetPatchOBBPath(string expPath)
	{
		return FirstFile(expPath, "patch.*.obb");
	}

	static string FirstFile(string folder, string pattern)
	{
		if (folder == null || !Directory.Exists(folder)) return null;
		return Directory.GetFiles(folder, pattern).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
	}

	public static void FetchOBB()
	{
		string dir = GetExpansionFilePath();
		if (dir == null)
		{
			Debug.LogError("GooglePlayDownloader: no expansion-file folder (GAME_OBB_DIR)");
			return;
		}
		File.WriteAllText(Path.Combine(dir, "main.1." + PackageName + ".obb"), "expansion file stand-in\n");
	}
}
