/*
 * Opens the pause menu by tapping screen points and checks the time scale, the shifted HUD
 * display, the menu rows and the preferences each row toggles. tap sends a Began touch and an
 * Ended touch at one point, and label reads the text of row i in the menu container.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PauseTest : EngineTest {
	static void tap(float x, float y) {
		Level.finger(x, y, TouchPhase.Began);
		Level.finger(x, y, TouchPhase.Ended);
	}

	static Transform menu() {
		return Level.hud.transform.Find("ContentContainer");
	}

	static string label(int i) {
		return menu().GetChild(i).Find("text").GetComponent<TextMesh>().text;
	}

	static void start() {
		Engine.registerScene("sceneLoader", () => { });
		Level.load();
		Engine.step();
	}

	[Fact]
	public void pauseStopsTimeAndItsMenuSwitchesContinuesAndExits() {
		start();
		tap(800, 600);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(Vector3.one * -500, Level.hud.transform.Find("hud/Display").localPosition);
		Assert.Equal(6, menu().childCount);
		Assert.Equal("Continue Exit giroscope off music on soundEFX on sfx yes", string.Join(" ", new[] { 0, 1, 2, 3, 4, 5 }.Select(label)));
		Assert.Equal(Level.HUD_LAYER, menu().GetChild(5).Find("text").gameObject.layer);

		// The four taps from y 300 down to 60 toggle the giroscope, music, soundEFX and sfx rows,
		// and each label flips with its preference.
		tap(480, 300);
		tap(480, 220);
		tap(480, 140);
		tap(480, 60);
		Assert.False(Level.navigation.isKeyboard);
		Assert.True(UserPrefs.getBool(UserPrefs.Field.GIROSCOPE));
		Assert.Equal("giroscope on", label(2));
		Assert.False(UserPrefs.getBool(UserPrefs.Field.MUSIC));
		Assert.Equal("music off", label(3));
		Assert.False(Level.audio.useSoundEFX);
		Assert.False(UserPrefs.getBool(UserPrefs.Field.SFX));
		Assert.Equal("sfx no", label(5));
		Assert.False(RenderSettings.fog);
		Assert.Equal("Fast", QualitySettings.names[QualitySettings.GetQualityLevel()]);

		tap(480, 540);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(Vector3.zero, Level.hud.transform.Find("hud/Display").localPosition);
		Assert.Equal(0, menu().childCount);

		tap(800, 600);
		Assert.Equal(6, menu().childCount);
		// Reopening the menu must rebuild all six rows without logging errors before Exit at y 460
		// is tapped.
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
		tap(480, 460);
		Assert.Equal(1, Time.timeScale);
		Engine.step(60);
		Assert.Equal(0, Application.loadedLevel);
		// Unity's overloaded == reports the destroyed HUD as null.
		Assert.True(Level.hud == null);
	}

	[Fact]
	public void touchesReachOnlyTheActiveLayerAndTheAreaTheyBeganIn() {
		start();
		tap(480, 540);
		Assert.Equal(1, Time.timeScale);
		Level.finger(480, 400, TouchPhase.Began);
		// The touch began at 480,400, so moving it to 880,100 and ending it there does not act at
		// that point, and the ammo stays at 12.
		Level.finger(880, 100, TouchPhase.Moved);
		Level.finger(880, 100, TouchPhase.Ended);
		Assert.Equal(12, Level.weapon.currentBullets[0]);
		Level.finger(800, 600, TouchPhase.Began);
		// Ending over Continue still counts only for the pause button, where the touch began, so
		// the game stays paused.
		Level.finger(480, 540, TouchPhase.Moved);
		Level.finger(480, 540, TouchPhase.Ended);
		Assert.Equal(0, Time.timeScale);
		tap(880, 100);
		Assert.Equal(12, Level.weapon.currentBullets[0]);
		tap(480, 540);
		Assert.Equal(1, Time.timeScale);
	}
}
