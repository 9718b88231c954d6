/*
 * Checks the HUD against a loaded level. Helpers find HUD children by path, read their TextMesh
 * text, and place zombies that carry the animation clips Zombie plays. One test sets score, combo,
 * ammo, health, weapons and a headshot, then follows the display over later steps. The other
 * drives the touch zones: the gun area fires, reloads and switches weapons, and the left stick
 * turns the player.
 */
using UnityEngine;
using Xunit;

public class HudTest : EngineTest {
	static Transform find(string path) {
		return Level.hud.transform.Find(path);
	}

	static string text(string name) {
		return find(name).GetComponent<TextMesh>().text;
	}

	static void zombie(Vector3 at) {
		var g = Level.make("zombie", null);
		var a = g.AddComponent<Animation>();
		foreach (var n in "base crawl crawlattack crawlhit crawldie die fall walk attack hit throw".Split(' ')) a.AddClip(new AnimationClip(n, 1), n);
		g.AddComponent<Zombie>();
		g.transform.position = at;
	}

	static void start() {
		Level.load();
		Engine.step();
	}

	[Fact]
	public void hudShowsScoreAmmoWeaponsRadarHealthAndTexts() {
		Level.load();
		start();
		// With a 1-second merge timeout, the 10 points show as a pending "+10" beside "SCORE: 0"
		// and are merged after the 31 steps below.
		Level.hud.scoreMergeTimeout = 1;
		zombie(new Vector3(40, 0, 0));
		zombie(new Vector3(0, 0, 90));
		Data.instance.score = 10;
		Level.weapon.fireStart();
		Data.instance.combo = 2;
		Level.hud.showText("hello");
		Messenger.Broadcast("headshotAt", new Vector3(0, 2, 10));
		Engine.step();
		Assert.Equal("SCORE: 0", text("textScore"));
		Assert.Equal("+10", text("textScoreAdd"));
		Assert.Equal("COMBO: 2", text("textCombo"));
		var bullets = find("hud/Display/bulletList/bulletList0");
		// One shot from the first weapon hides bullet icon 11 and leaves icon 10 shown.
		Assert.False(bullets.GetChild(11).renderer.enabled);
		Assert.True(bullets.GetChild(10).renderer.enabled);
		var radar = find("hud/Display/UpLeft/ZombieHolder");
		// Only one of the two zombies gets a radar dot, at local x -0.35.
		Assert.Equal(1, radar.childCount);
		Assert.Equal(-0.35f, radar.GetChild(0).localPosition.x, 3);
		var risen = Level.hud.transform.Find("text(Clone)");
		Assert.Equal("hello", risen.GetComponent<TextMesh>().text);
		// The headshot broadcast creates exactly one Billboard, and after 31 steps no Headshot
		// clone is left.
		Assert.Single(Object.FindObjectsOfType(typeof(Billboard)));
		Assert.False(find("hud/Display/DownRight/Weapon1").renderer.enabled);

		Level.weapon.addWeapon(Weapon.Type.Shotgun);
		Level.player.health = 5;
		Engine.step(31);
		Assert.Equal("SCORE: 10", text("textScore"));
		Assert.Equal("", text("textScoreAdd"));
		Assert.True(find("hud/Display/DownRight/Weapon1").renderer.enabled);
		Assert.Equal(1, find("hud/Display/DownRight/WeaponMarker").localPosition.x, 3);
		// Health 5 scales the energy bar to 0.5.
		Assert.Equal(0.5f, find("hud/Display/UpRight/EnergyBar").localScale.x, 3);
		Assert.Null(GameObject.Find("Headshot(Clone)"));
		Assert.True(risen.localPosition.y > 0.3f);

		Engine.step(90);
		// The risen text object is destroyed within 90 more steps.
		Assert.True(risen == null);
		Level.player.health = 0;
		Engine.step();
		// At zero health the display is moved to -500 on every axis, and the splatters come back
		// to the origin.
		Assert.Equal(Vector3.one * -500, find("hud/Display").localPosition);
		Assert.Equal(Vector3.zero, find("hud/Extras/Splatters").localPosition);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void gunZoneFiresReloadsAndChangesAndTheStickTurns() {
		start();
		var w = Level.weapon;
		var gun = find("hud/Display/DownRight/Gun");
		w.availableWeapons.Add(Weapon.Type.Shotgun);
		// A tap in the gun zone fires once.
		Level.finger(880, 100, TouchPhase.Began);
		Level.finger(880, 100, TouchPhase.Ended);
		Assert.Equal(11, w.currentBullets[0]);
		Level.finger(880, 100, TouchPhase.Began);
		// A leftward drag reloads: the gun slides out past x = -1, the count drops to 10 because
		// of the earlier shot, and after 30 steps there are 12 bullets and the gun is back at 0.
		Level.finger(700, 110, TouchPhase.Moved);
		Level.finger(700, 110, TouchPhase.Ended);
		Engine.step(3);
		Assert.Equal(10, w.currentBullets[0]);
		Assert.True(gun.localPosition.x < -1);
		Engine.step(30);
		Assert.Equal(12, w.currentBullets[0]);
		Assert.Equal(0, gun.localPosition.x, 2);
		Level.finger(880, 150, TouchPhase.Began);
		// A downward drag switches to the next weapon, which is index 1 because the shotgun was
		// added above.
		Level.finger(870, 50, TouchPhase.Moved);
		Level.finger(870, 50, TouchPhase.Ended);
		Assert.Equal(1, w.currentType);

		Level.finger(100, 100, TouchPhase.Began);
		// Dragging right on the stick for 5 steps turns the player between 20 and 90 degrees of
		// yaw.
		Level.finger(180, 100, TouchPhase.Moved);
		Engine.step(5);
		Assert.InRange(Level.player.transform.eulerAngles.y, 20, 90);
		Level.finger(180, 100, TouchPhase.Ended);
		Level.navigation.toggleKeyboard(false);
		Engine.step();
		Assert.False(find("hud/Display/DownLeft/ControllerHolder/Controller").gameObject.activeSelf);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
