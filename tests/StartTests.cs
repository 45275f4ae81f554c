/*
 * Checks the game scene's first state: the title prompt, the title music, which content packs
 * start locked for the profile, and that no error was logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void TheGameSceneStartsOnTheTitleWithThePacksOfTheProfileUnlocked()
	{
		Assert.Contains("UI Root/Title Menu/Press To Start: Press any key", output);
		Assert.Contains("played music SM_Title_theme", output);
		LevelManager levels = LevelManager.Instance;
		Assert.Equal(new[] { false, false, true, false }, levels.content.Select(p => p.IsLocked));
		Assert.DoesNotContain(output, l => l.StartsWith("log: error") || l.StartsWith("log: exception"));
	}
}
