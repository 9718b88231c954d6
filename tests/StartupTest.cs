/*
 * Loads a registered scene that creates a Bootstrap and steps three frames. A first start must
 * write default preferences (level 7, music on) and move on to level 1. When defaults already
 * exist, settings the player changed must be kept.
 */
using UnityEngine;
using Xunit;

public class StartupTest : EngineTest {
	static void start() {
		Engine.registerScene("bootstrap", () => new GameObject("Bootstrap").AddComponent<Bootstrap>());
		Engine.registerScene("mainmenu", () => { });
		Application.LoadLevel("bootstrap");
		Engine.step(3);
	}

	[Fact]
	public void firstStartWritesDefaultsAndLoadsMainMenu() {
		start();
		Assert.Contains("Game started first time", Debug.logged);
		Assert.Equal(7, UserPrefs.getInt(UserPrefs.Field.LEVEL));
		Assert.True(UserPrefs.getBool(UserPrefs.Field.MUSIC));
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(Object.FindObjectOfType(typeof(Bootstrap)));
	}

	[Fact]
	public void laterStartKeepsWhatThePlayerSet() {
		// Defaults written beforehand make this a later start, so no first-start line is logged
		// and music stays off.
		UserPrefs.setupDefault();
		UserPrefs.setValue(UserPrefs.Field.MUSIC, false);
		start();
		Assert.DoesNotContain("Game started first time", Debug.logged);
		Assert.False(UserPrefs.getBool(UserPrefs.Field.MUSIC));
	}
}
