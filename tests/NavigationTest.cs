/*
 * Drives the navigation rig with simulated keys, compass and accelerometer input, then checks the
 * yaw on the rig and the pitch on its camera. start resets the preferences, picks gyro or keyboard
 * mode, loads the level and steps one frame before it caches both transforms.
 */
using UnityEngine;
using Xunit;

public class NavigationTest : EngineTest {
	Transform rig, cam;

	void start(bool gyro) {
		UserPrefs.setupDefault();
		UserPrefs.setValue(UserPrefs.Field.GIROSCOPE, gyro);
		Level.load();
		Engine.step();
		rig = Level.navigation.transform;
		cam = Level.camera.transform;
	}

	/// <summary>
	/// Maps degrees into [-180, 180) so that angles near zero can be compared with a tolerance; for
	/// example, 340 gives 880 % 360 - 180 = -20.
	/// </summary>
	static float signed(float a) {
		return (a + 540) % 360 - 180;
	}

	void keys(bool down, params KeyCode[] k) {
		foreach (var c in k) Input.setKey(c, down);
	}

	void run(string script) {
		Level.script.executeScript(script);
		Engine.step(4);
	}

	[Fact]
	public void keysTurnGyroFollowsCompassLockLevelsAndKeepsHeading() {
		start(false);
		keys(true, KeyCode.D, KeyCode.W);
		Engine.step(15);
		keys(false, KeyCode.D, KeyCode.W);
		Assert.Equal(25, rig.eulerAngles.y, 0);
		Assert.Equal(335, cam.localEulerAngles.x, 0);
		Level.navigation.toggleKeyboard(false);
		Input.setCompassHeading(90);
		Input.setAcceleration(new Vector3(0, 0, 0.5f));
		Engine.step(30);
		Assert.Equal(90, rig.eulerAngles.y, 0);
		Assert.Equal(337.5, cam.localEulerAngles.x, 0);
		run("lock");
		Input.setCompassHeading(180);
		Engine.step(30);
		Assert.Equal(90, rig.eulerAngles.y, 0);
		Assert.Equal(0, signed(cam.localEulerAngles.x), 0);
		run("unlock");
		Engine.step(30);
		Assert.Equal(90, rig.eulerAngles.y, 0);
		// After unlock the yaw stays at 90 until the heading moves, and the 20 degree change from
		// 180 to 200 then gives 110.
		Input.setCompassHeading(200);
		Engine.step(30);
		Assert.Equal(110, rig.eulerAngles.y, 0);
	}

	[Fact]
	public void keyboardPitchStaysWithinLimits() {
		start(false);
		keys(true, KeyCode.UpArrow, KeyCode.A);
		Engine.step(60);
		Assert.InRange(cam.localEulerAngles.x, 314, 316);
		Assert.Equal(260, rig.eulerAngles.y, 0);
		keys(false, KeyCode.UpArrow, KeyCode.A);
		keys(true, KeyCode.DownArrow, KeyCode.RightArrow);
		Engine.step(90);
		Assert.InRange(cam.localEulerAngles.x, 44, 46);
		Assert.Equal(50, rig.eulerAngles.y, 0);
	}

	[Fact]
	public void gyroAveragesHeadingsAroundNorthAndDropsTiltSpikes() {
		Input.setCompassHeading(20);
		start(true);
		Assert.True(Input.compass.enabled);
		Input.setAcceleration(new Vector3(0, 0, 1));
		for (int i = 0; i < 30; i++) {
			Input.setCompassHeading(i % 2 == 0 ? 350 : 10);
			Engine.step();
		}
		// A plain average of 350 and 10 would point south, so a result of 340 (-20 signed) shows
		// the readings are averaged across north.
		Assert.Equal(-20, signed(rig.eulerAngles.y), 0);
		Assert.Equal(315, cam.localEulerAngles.x, 0);
		// An acceleration of -3 is dropped as a spike, so the pitch stays at 315.
		Input.setAcceleration(new Vector3(0, 0, -3));
		Engine.step();
		Assert.Equal(315, cam.localEulerAngles.x, 0);
	}
}
