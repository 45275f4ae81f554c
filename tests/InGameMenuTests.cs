/*
 * Plays Classic 1 levels and the Obstacle Course through SceneTest's scripted commands and checks
 * the pause wheel, the three restart paths, Next and Levels, completion times and medals, best
 * times and the leaderboard and Scoreground submissions. RestartProgram points GAME_PREFS_DIR at
 * this instance's temporary folder and restarts at scene 2, so a best time saved in one run is
 * read back by the next run in the same test. Finish and SlowFinish are fixed runs whose times the
 * assertions expect, 1.60 s and 1.72 s; Dispose unsets the variable and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>In-game menus: pause, restart, next level, the completed wheel, medals, best times,
/// leaderboards and the Scoreground button.</summary>
public class InGameMenuTests : SceneTest, IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "ingame-tests-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", null);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static LevelManager Levels { get { return LevelManager.Instance; } }
	/// <summary>
	/// Looked up on each use, since a restart replaces the scene's objects.
	/// </summary>
	static Transform Ball { get { return Host.Find("Player").transform; } }
	static string MainLabel { get { return Host.Find("Main Button").GetComponentInChildren<UILabel>().text; } }

	// Title, Play, group 1, Classic 1, its start splash, play level 1.
	void Classic1() { Do("key Return", "click Main Button", "click Levels", "click Main Button", "key Return", "key Return"); }
	void Finish() { Do("hold RightArrow 3", "wait 4"); }
	void SlowFinish() { Do("hold RightArrow 0.5", "wait 8"); }
	void RestartProgram()
	{
		// The folder and variable are set before Restart so the restarted program reads and writes
		// prefs there.
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", dir);
		Restart(2);
	}

	[Fact]
	public void PauseButtonCancelAndSuspendFreezeTheLevelAndShowThePauseWheel()
	{
		Classic1();
		Do("hold RightArrow 1");
		// Speed and position are taken before pausing, to check that pausing freezes them and
		// unpausing gives the speed back.
		float speed = Get<Rigidbody>("Player").velocity.x, x = Ball.position.x;
		Do("click Pause", "wait 1");
		Assert.True(Levels.IsLevelPauzed);
		Assert.Equal(x, Ball.position.x);
		// The timer stays at the 1.00 s played before the pause, despite the one-second wait while
		// paused.
		Assert.Equal(1f, LevelTimer.Instance.Elapsed, 2);
		Assert.Equal(new[] { "1", "Classic 1 1", "Best Time: 0.00", "1.00", "3.00", "6.00", "9.00" },
			new[] { "Number", "Title", "Caption", "Current Time", "Gold Time", "Silver Time", "Bronze Time" }.Select(n => Text(n)));
		Assert.Equal("Restart", MainLabel);
		Do("click Pause");
		Assert.False(Levels.IsLevelPauzed);
		Assert.Equal(speed, Get<Rigidbody>("Player").velocity.x);
		Assert.Null(Host.Find("Pause Menu"));

		Do("key Backspace");
		Assert.True(Levels.IsLevelPauzed);
		Do("key Backspace");
		Assert.False(Levels.IsLevelPauzed);
		// A suspend and resume leaves the level paused with the menu open.
		Do("suspend", "resume");
		Assert.True(Levels.IsLevelPauzed);
		Assert.NotNull(Host.Find("Pause Menu"));
	}

	[Fact]
	public void RestartButtonRKeyAndWheelReloadTheLevelUnpaused()
	{
		Classic1();
		// Each entry is one way to restart; the wheel entry is split at the bar into two commands,
		// since the wheel opens with Restart as its main item.
		foreach (string restart in new[] { "click Restart", "key R", "click Pause|key Return" })
		{
			Do("hold RightArrow 1");
			Assert.True(Ball.position.x > 5);
			Do(restart.Split('|'));
			// A restart puts the ball back at x 0 and resets the timer.
			Assert.Equal(0, Ball.position.x);
			Assert.Equal(0, LevelTimer.Instance.Elapsed);
			Assert.False(Levels.IsLevelPauzed);
			Assert.Null(Host.Find("Pause Menu"));
		}
	}

	[Fact]
	public void NextGoesThroughTheCollectionAndItsSplashesAndLevelsOpensLevelSelectThere()
	{
		Classic1();
		// LeftArrow turns the wheel's main item from Restart to Next.
		Do("click Pause", "wait 0.3", "key LeftArrow");
		Assert.Equal("Next", MainLabel);
		Do("key Return");
		Assert.Equal("Classic 1 2", Levels.CurrentLevel.name);
		Assert.False(Levels.IsLevelPauzed);
		Do("click Pause", "wait 0.3", "key RightArrow", "key Return");
		LevelSelectMenu select = Get<LevelSelectMenu>("Level Select Menu");
		// The selection is zero-based, so 1 marks the second level.
		Assert.Equal(1, select.Selection);
		Assert.Equal("Classic 1 2", Levels.CurrentLevel.name);

		Do("key Return");
		Finish();
		Do("key Return");
		// Next from the completed menu shows the third level's splash with the level paused until
		// Return.
		Assert.Equal("splash_classic_3", Get<UITexture>("Splash Image").mainTexture.name);
		Assert.True(Levels.IsLevelPauzed);
		Do("wait 0.3", "key Return");
		Assert.Equal("Classic 1 3", Levels.CurrentLevel.name);
		Assert.False(Levels.IsLevelPauzed);
		Do("click Pause", "wait 0.3", "key LeftArrow", "key Return");
		Assert.NotNull(Host.Find("Level Select Menu"));
		Assert.Equal(2, select.Selection);
	}

	[Fact]
	public void CompletingShowsTimesAndMedalMarksTheLevelAndKeepsTheBestTimeAcrossARestart()
	{
		RestartProgram();
		Classic1();
		Finish();
		// 1.60 s is under the 3.00 gold limit shown earlier, so gold is awarded with its sound,
		// and Classic 1 sends no scores.
		Assert.Equal(new[] { "1.60", "Best Time: 1.60" }, new[] { Text("Current Time"), Text("Caption") });
		Assert.Equal("medal_gold", Get<UISprite>("Medal").spriteName);
		Assert.Contains("played sound GoldMedal volume 1.00", output);
		Assert.Null(Host.Find("Scoreground"));
		Assert.Empty(PlayGamesPlatform.Instance.Scores);
		Do("wait 0.3", "key LeftArrow", "key Return");
		Assert.Equal("Best Time: 1.60", Text("Caption"));
		Assert.Equal("medal_gold", Get<UISprite>("Medal").spriteName);
		Do("click Back");
		// One of the three levels in the collection now counts as completed.
		Assert.Equal("Completed 1/3", Text("Caption"));
		Assert.True(Levels.CurrentLevel.Played);

		RestartProgram();
		Classic1();
		SlowFinish();
		// After the restart the slower 1.72 s run is shown, but the saved 1.60 remains the best
		// time.
		Assert.Equal(new[] { "1.72", "Best Time: 1.60" }, new[] { Text("Current Time"), Text("Caption") });
		Assert.Equal("medal_gold", Get<UISprite>("Medal").spriteName);
	}

	[Fact]
	public void OnlyAFasterRunReplacesTheBestTime()
	{
		Classic1();
		SlowFinish();
		Assert.Equal("Best Time: 1.72", Text("Caption"));
		Do("wait 0.3", "key RightArrow", "key Return");
		Finish();
		Assert.Equal("Best Time: 1.60", Text("Caption"));
		Assert.Equal(1.6f, Levels.CurrentLevel.BestTime, 2);
	}

	[Fact]
	public void AwardsTakeTheTightestLimitReportAChangeAndStopAtBronze()
	{
		// GrantAward is private and static, so it is reached by reflection and called with no
		// instance.
		MethodInfo grant = typeof(InGameCompletedMenu).GetMethod("GrantAward", BindingFlags.NonPublic | BindingFlags.Static);
		var level = new LevelInfo { name = "award rules", timeLimitGold = 1, timeLimitSilver = 2, timeLimitBronze = 3 };
		Func<float, string> award = t => (bool)grant.Invoke(null, new object[] { level, t }) + " " + level.Award;
		// Limits are inclusive and the award follows each time alone: 1 gives Gold as a change,
		// 0.5 Gold again with no change, 1.5 Silver, 3 Bronze, 3.5 None, and 9 None unchanged.
		Assert.Equal(new[] { "True Gold", "False Gold", "True Silver", "True Bronze", "True None", "False None" },
			new[] { 1f, 0.5f, 1.5f, 3f, 3.5f, 9f }.Select(award));
		// A medal sound plays for every medal grant, even the unchanged Gold, and none plays for
		// None.
		Assert.Equal(new[] { "GoldMedal", "GoldMedal", "SilverMedal", "BronsMedal" },
			host.Report().Where(l => l.StartsWith("played sound")).Select(l => l.Split(' ')[2]));
	}

	[Fact]
	public void ObstacleCourseSendsItsBestTimeToBothLeaderboardsAndScoregroundOnce()
	{
		// The submission list is static, so it is cleared before this test counts entries.
		com.gamious.scoregroundplugin.ScoregroundPlugin.Submitted.Clear();
		Do("key Return", "click Main Button", "click Impeccaball Packs", "wait 0.3", "key RightArrow", "wait 0.3", "key RightArrow",
			"wait 0.3", "key RightArrow", "click Main Button", "wait 0.3", "key DownArrow", "key Return");
		Assert.Equal("Obstacle Course", Levels.CurrentLevel.name);
		Finish();
		// The 1.9 s run goes to both boards, once each: about 1.9 × 100 on one, allowing for
		// rounding, and exactly 1.9 × 1000 on the other.
		Assert.InRange(Assert.Single(PlayGamesPlatform.Instance.Scores["iO.level2"]), 189, 190);
		Assert.Equal(1900, Assert.Single(PlayGamesPlatform.Instance.Scores["leaderboard_level_2"]));
		Do("click Scoreground");
		var sent = Assert.Single(com.gamious.scoregroundplugin.ScoregroundPlugin.Submitted);
		Assert.Equal(("scoreground-stand-in-key", true), (sent.key, sent.isTime));
		Assert.Equal(1.9f, sent.score, 2);
		Assert.NotNull(Host.Find("Scoreground"));
		Do("wait 1.1");
		// The Scoreground object removes itself within 1.1 s.
		Assert.Null(Host.Find("Scoreground"));
	}
}
