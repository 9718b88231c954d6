/*
 * Writes scores, hit stats and achievements through Data.instance, calls Data.reset to drop that
 * instance, and checks that the fresh instance reads the saved values back and logs leaderboard
 * totals. Stats and achievements are written by their save calls, while the highscore has no save
 * call but still survives the reset.
 */
using UnityEngine;
using Xunit;

public class SavesTest : EngineTest {
	static void noErrors() {
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void savesAreRestoredAfterRestart() {
		var d = Data.instance;
		d.highscore.extendScore(1, 120);
		d.highscore.extendScore(2, 300);
		d.achievements.report(Achievements.Field.HEADSHOT);
		d.stats.addHit(Stats.Field.HEAD);
		d.stats.addHit("lower_leg_R");
		d.stats.save();
		d.achievements.report(Achievements.Field.ALICE, (int)Achievements.Alice.CAT);
		d.achievements.report(Achievements.Field.COMBO, 12);
		d.achievements.save();
		Data.reset();
		d = Data.instance;
		// The main leaderboard gets the sum of the best scores for all levels: 120 + 300 = 420.
		Assert.Contains("SocialWrapper: commitLeaderboard leaderboard_main 420", Debug.logged);
		Assert.Equal(120, d.highscore.getScore(1));
		Assert.Equal(300, d.highscore.getScore(2));
		Assert.Equal(1, d.stats.getHits(Stats.Field.HEAD));
		// The bone name lower_leg_R counts as a LEG_RIGHT hit.
		Assert.Equal(1, d.stats.getHits(Stats.Field.LEG_RIGHT));
		// CAT is the third of the four Alice flags.
		Assert.Equal(new[] { false, false, true, false }, d.achievements.statusListAlice);
		Assert.Equal(12, d.achievements.statusCombo);
		Assert.Equal(1, d.achievements.statusHeadshot);
		noErrors();
	}

	[Fact]
	public void savedValuesOnlyRise() {
		var d = Data.instance;
		d.highscore.extendScore(3, 200);
		// A lower score for the same level is ignored, so level 3 keeps 200 and the main total is
		// 200.
		d.highscore.extendScore(3, 50);
		d.stats.addHit("spine");
		for (int i = 0; i < 4; i++) d.stats.addHit(Stats.Field.HEAD);
		d.stats.save();
		d.achievements.report(Achievements.Field.COMBO, 20);
		// A combo of 6 after 20 keeps the best value of 20, which completes COMBO_10 and COMBO_20
		// but not COMBO_35.
		d.achievements.report(Achievements.Field.COMBO, 6);
		d.achievements.save();
		Data.reset();
		d = Data.instance;
		Assert.Equal(200, d.highscore.getScore(3));
		Assert.Equal("SocialWrapper: commitLeaderboard leaderboard_main 200", Debug.logged.FindLast(l => l.Contains("main")));
		Assert.Contains("SocialWrapper: commitLeaderboard leaderboard_headshots 4", Debug.logged);
		Assert.Equal(1, d.stats.getHits("spine"));
		Assert.Equal(4, d.achievements.statusHeadshot);
		Assert.True(d.achievements.checkComplete(Achievements.All.COMBO_20));
		Assert.False(d.achievements.checkComplete(Achievements.All.COMBO_35));
		Assert.Contains("SocialWrapper: commitAchievement COMBO_10 100%", Debug.logged);
		noErrors();
	}

	[Fact]
	public void brokenSavedTextLogsErrorAndKeepsDefaults() {
		UserPrefs.setValue(UserPrefs.Field.HIGHSCORE, "{\"1\":");
		UserPrefs.setValue(UserPrefs.Field.STATS, "[\"head\"]");
		UserPrefs.setValue(UserPrefs.Field.ACHIEVEMENT, "{\"0\":\"True,yes\",\"1\":\"9\",\"2\":\"9\"}");
		Data.reset();
		var d = Data.instance;
		// Each malformed value logs its own error, in the order stats, achievements, highscore,
		// and leaves the defaults in place.
		Assert.Equal(new[] { "Error: could not parse stats -> reset", "Error: Could not parse achievements!", "Error: could not parse highscore -> reset" }, Debug.logged.FindAll(l => l.StartsWith("Error")));
		Assert.Equal(0, d.highscore.getScore(1));
		Assert.Equal(0, d.stats.getHits(Stats.Field.HEAD));
		Assert.Equal(new bool[4], d.achievements.statusListAlice);
		Assert.Equal(0, d.achievements.statusCombo);
		d.stats.addHit(Stats.Field.BODY);
		// A save after a failed parse writes valid text, which the next reset reads back.
		d.stats.save();
		Data.reset();
		Assert.Equal(1, Data.instance.stats.getHits(Stats.Field.BODY));
		Assert.Contains("SocialWrapper: commitLeaderboard leaderboard_headshots 0", Debug.logged);
	}
}
