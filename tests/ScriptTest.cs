/*
 * Runs level script text through Level.script and checks what each command does: camera and player
 * moves, waits, calls on named objects, saves and scene loads. scenes registers builders that
 * record each scene they build. loads runs one line for ten frames and returns the scenes built,
 * and until steps up to 900 frames waiting for a condition, which RabbitTest also uses. The other
 * helpers place marker objects, build paths from x, z pairs, make spawn points in group g and add
 * group members.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScriptTest : EngineTest {
	List<string> built = new List<string>();

	void scenes(params string[] names) {
		foreach (var n in names) Engine.registerScene(n, () => {
			built.Add(n);
			if (n == "sceneLoader") new GameObject("Loader").AddComponent<SceneLoader>();
		});
	}

	string loads(string text) {
		built.Clear();
		line(text);
		Engine.step(10);
		return string.Join(",", built);
	}

	static void line(string text) {
		// StartCoroutine runs the line up to its first yield at once, so lines without waits take
		// effect before this returns.
		Level.script.StartCoroutine(Level.script.coExecuteScriptLine(text));
	}

	internal static void until(System.Func<bool> done) {
		// Gives up after 900 frames and then fails on the final check.
		for (int i = 0; i < 900 && !done(); i++) Engine.step();
		Assert.True(done());
	}

	internal static bool shows(string text) {
		foreach (TextMesh t in Object.FindObjectsOfType(typeof(TextMesh))) if (t.text == text) return true;
		return false;
	}

	static GameObject at(string name, float x, float z) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	static VisualPath path(string name, params float[] xz) {
		var p = new GameObject(name).AddComponent<VisualPath>();
		// Reads xz as pairs, so path("p", 0, 20, 0, 30) gives the nodes (0, 0, 20) and (0, 0, 30).
		for (int i = 0; i < xz.Length; i += 2) p.nodes.Add(new Vector3(xz[i], 0, xz[i + 1]));
		return p;
	}

	static SpawnPoint spawn(float count) {
		var s = new GameObject("spawn").AddComponent<SpawnPoint>();
		s.assetList = new GameObject[0];
		s.groupName = "g";
		s.zombieCount = count;
		return s;
	}

	static GameObject member(string group) {
		var g = new GameObject("m");
		g.AddComponent<GroupedObject>().groupName = group;
		return g;
	}

	static Transform player { get { return Level.player.transform; } }

	[Fact]
	public void levelScriptRunsLineByLine() {
		Level.load();
		scenes("sceneLoader", "scene2");
		at("street", 10, 0);
		at("house", -10, 0);
		Level.script.gameObject.AddComponent<SceneScript1>();
		until(() => shows("Oh no!"));
		Assert.True(Data.instance.cameraLocked);
		Assert.True(Vector3.Dot(player.forward, Vector3.right) > 0.99f);
		Assert.Contains("music_crickets", Level.playing());

		path("path_cam", 0, 2, 0, 10);
		var road = new GameObject("road").AddComponent<Road>();
		road.left = path("left", -1, 10, -1, 20);
		road.right = path("right", 1, 10, 1, 20);
		var walker = member("walkers");
		float t = Time.time;
		Level.script.executeScript("look at house\n  bg text 3 Beside\ntext 1 Hello\nwait time 1\nspeed 10\ncam path_cam\n"
			+ "look nowhere\nspeed normal\nfollow_without_rotation road\nunlock\nsound swear\nwait empty walkers\n"
			+ "weapon add 1\nweapon remove 1\ntimescale 2\nlater 0.5 sound creaking_door\nfade out\nload scene2");
		// Hello must appear within a second even though the bg text line comes first, so that line
		// does not hold up the script.
		until(() => shows("Hello"));
		Assert.True(Time.time - t < 1);
		Assert.Equal(GameObject.Find("house"), Level.player.lookAt);
		until(() => shows("Beside"));
		Assert.Equal(Vector3.zero, player.position);
		until(() => Level.player.moveSpeed == 10);
		until(() => Level.player.lookAt == null);
		// cam path_cam moves the player along the path to z 10 before look nowhere runs.
		Assert.InRange(player.position.z, 8, 10.1f);
		until(() => player.position.z > 19);
		Assert.Equal(5, Level.player.moveSpeed);
		until(() => Level.playing().Contains("swear"));
		Assert.False(Data.instance.cameraLocked);
		Engine.step(30);
		// wait empty walkers holds the script while the walker exists, so the weapon lines have
		// not run after 30 frames.
		Assert.DoesNotContain(Weapon.Type.Shotgun, Level.weapon.availableWeapons);
		Object.Destroy(walker);
		until(() => Time.timeScale == 2);
		Assert.Equal(new[] { Weapon.Type.Pistole }, Level.weapon.availableWeapons);
		until(() => Level.playing().Contains("creaking_door"));
		until(() => Level.weapon.canFire);
		Level.weapon.fireStart();
		Assert.Equal(11, Level.weapon.currentBullets[0]);
		Assert.Empty(built);
		until(() => built.Contains("scene2"));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void waitsFinishOnTheirCondition() {
		Level.load();
		var sp = spawn(1);
		sp.assetList = new[] { ZombieTest.prefab(0) };
		sp.minInterval = sp.maxInterval = 0.5f;
		path("p", 0, 20, 0, 30);
		Level.script.executeScript("wait time 1\nunlock_level 1\nwait some g\nunlock_level 2\ncall spawn replacePathNameAndActivate p\nwait empty spawn\n"
			+ "wait dead g\nunlock_level 3\nwait for_godot g\nunlock_level 4");
		System.Func<int> mark = () => UserPrefs.getInt(UserPrefs.Field.LEVEL);
		Engine.step(30);
		// wait time 1 ends somewhere between 30 and 35 frames, and unlock_level 1 then runs.
		Assert.Equal(0, mark());
		Engine.step(5);
		Assert.Equal(1, mark());
		Engine.step(10);
		// wait some g blocks while the group is empty and passes within 3 frames of a member
		// joining.
		Assert.Equal(1, mark());
		var m = member("g");
		Engine.step(3);
		Assert.Equal(2, mark());
		Object.Destroy(m);
		Engine.step(40);
		// The spawn point puts its one zombie into g, so wait empty spawn passes, but wait dead g
		// holds while that zombie lives.
		Assert.Equal(0, sp.zombieCount);
		Assert.Equal(2, mark());
		foreach (var z in GameObjectGroups.instance.getComponentsInGroup<Zombie>("g")) Object.Destroy(z.gameObject);
		Engine.step(3);
		// Once the zombie is destroyed, both wait dead g and wait for_godot g pass within 3
		// frames, which takes the level to 4.
		Assert.Equal(4, mark());
	}

	[Fact]
	public void callsSendTheirArgumentAndUnknownLinesDoNothing() {
		Level.load();
		var sp = spawn(0);
		path("zp", 0, 0, 0, 10);
		var z = new GameObject("z");
		z.SetActive(false);
		z.AddComponent<Zombie>();
		GameObjectGroups.instance.addToGroup("horde", z);
		Level.audio.playMusic("music_dark1");
		Engine.step(40);
		line("call spawn addPathName a");
		Assert.Equal(new[] { "a" }, sp.followPathNames);
		line("call spawn clearPathNames");
		Assert.Empty(sp.followPathNames);
		line("call spawn addPathNameAndActivate b, c");
		// Arguments after the method name are split on commas and trimmed, so "b, c" gives b and
		// c.
		Assert.Equal(new[] { "b", "c" }, sp.followPathNames);
		line("call spawn setSkullCount 2");
		line("call spawn resetZombieCount 4");
		Assert.Equal(2, sp.skullCount);
		Assert.Equal(4, sp.zombieCount);
		line("call AudioManager fadeOutMusic 0.1");
		Engine.step(5);
		Assert.Empty(Level.playing());
		line("zombie horde zp");
		// zombie horde zp sends the horde's zombie to the last node of path zp.
		Assert.Equal(new Vector3(0, 0, 10), z.GetComponent<PositionReached>().destination);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
		line("call ghost boo");
		Assert.Contains("Error: there is no object with name ghost", Debug.logged);

		int logged = Debug.logged.Count;
		// Lock with a capital letter, dance and dance with me are not commands: they log nothing,
		// and the script goes on to unlock_level 1.
		Level.script.executeScript("Lock\ndance\ndance with me\nunlock_level 1");
		Engine.step(4);
		Assert.Equal(1, UserPrefs.getInt(UserPrefs.Field.LEVEL));
		Assert.False(Data.instance.cameraLocked);
		Assert.Equal(logged, Debug.logged.Count);
	}

	[Fact]
	public void loadChoosesTunnelLiteOrTheLevel() {
		Level.load();
		scenes("sceneLoader", "scene2", "scene3", "lite", "tunnel", "mainmenu");
		Object.DontDestroyOnLoad(Level.script.gameObject);
		Assert.Equal("sceneLoader,scene2", loads("load scene2"));
		Bootstrap.LITE = true;
		string lite = loads("load scene3");
		Bootstrap.LITE = false;
		Assert.Equal("sceneLoader,lite", lite);
		Data.instance.showTunnelAtLevelExit = true;
		// With the tunnel flag set, the loader builds tunnel, stores scene3 as the next level and
		// clears the flag.
		Assert.Equal("sceneLoader,tunnel", loads("load scene3"));
		Assert.Equal("scene3", Data.instance.nextLevel);
		Assert.False(Data.instance.showTunnelAtLevelExit);
		Assert.Equal("sceneLoader,mainmenu", loads("mainmenu"));
		// restart reloads the current scene, mainmenu, without going through sceneLoader.
		Assert.Equal("mainmenu", loads("restart"));
	}

	[Fact]
	public void savesAreReadBackAndUnlockOnlyRaises() {
		Level.load();
		Data.instance.score = 120;
		Data.instance.stats.addHit(Stats.Field.HEAD);
		Data.instance.achievements.report(Achievements.Field.ALICE, (int)Achievements.Alice.CAT);
		// unlock_level 2 after 4 keeps 4, and the non-numeric unlock_level x changes nothing.
		foreach (var l in new[] { "save_score 3", "save_stats", "save_achievements", "unlock_level 4", "unlock_level 2", "unlock_level x" }) line(l);
		Data.reset();
		Assert.Equal(120, Data.instance.highscore.getScore(3));
		Assert.Equal(1, Data.instance.stats.getHits(Stats.Field.HEAD));
		Assert.True(Data.instance.achievements.statusListAlice[(int)Achievements.Alice.CAT]);
		Assert.Equal(4, UserPrefs.getInt(UserPrefs.Field.LEVEL));
	}
}
