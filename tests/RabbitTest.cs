/*
 * Shoots rabbit targets and follows the story into the falling tunnel scene, then on to the next
 * level or the main menu. scenes registers builders that only record their name in built, except
 * sceneLoader, which adds a SceneLoader, and tunnel, which builds a camera at height 225, the
 * tunnel parts, a HUD camera and an exit collider.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RabbitTest : EngineTest {
	List<string> built = new List<string>();

	void scenes() {
		foreach (var n in new[] { "sceneLoader", "scene2", "mainmenu" }) Engine.registerScene(n, () => {
			built.Add(n);
			if (n == "sceneLoader") new GameObject("Loader").AddComponent<SceneLoader>();
		});
		Engine.registerScene("tunnel", () => {
			built.Add("tunnel");
			var cam = Level.make("Camera", null, typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 225, 0);
			var part = asset("part");
			var deco = asset("deco");
			for (int i = 0; i < 3; i++) {
				Level.shown("d", Level.make("Detail", part.transform).transform);
				Level.shown("d", deco.transform);
			}
			var t = new GameObject("Tunnel").AddComponent<Tunnel>();
			t.tunnel_part = part.transform;
			t.tunnel_deco = deco.transform;
			var hc = Level.make("HudCamera", null, typeof(Camera));
			hc.transform.position = new Vector3(0, -100, 0);
			// The exit sits 5 units ahead of the HUD camera along its default facing, so a click
			// at the screen centre 480,320 reaches it.
			var exit = Level.make("Exit", null, typeof(BoxCollider));
			exit.transform.position = new Vector3(0, -100, 5);
			exit.AddComponent<BtnExitAchievement>().targetCamera = hc.GetComponent<Camera>();
		});
	}

	static GameObject asset(string name) {
		var g = new GameObject(name);
		Engine.makeAsset(g);
		return g;
	}

	static GameObject target(System.Type type) {
		var r = Level.make("rabbit", null, typeof(BoxCollider));
		r.transform.position = new Vector3(0, 1.6f, 10);
		var a = Level.shown("model", r.transform).AddComponent<Animation>();
		foreach (var n in "base jump dead idle_dance idle_happy idle_look".Split(' ')) a.AddClip(new AnimationClip(n, 1), n);
		r.AddComponent(type);
		return r;
	}

	static void shoot() {
		Engine.step();
		Level.weapon.fireStart();
	}

	static void click(float x, float y) {
		Input.setMousePosition(new Vector2(x, y));
		Input.setMouseButton(0, true);
		// Holds the button down for exactly one frame, then releases it.
		Engine.step();
		Input.setMouseButton(0, false);
	}

	[Fact]
	public void hitRabbitsLeadThroughTheLoopingTunnelToTheNextLevel() {
		Level.load();
		scenes();
		var r = target(typeof(Rabbit));
		shoot();
		Assert.True(ScriptTest.shows("... and fortunately was just in time to see it"));
		// The hit rabbit's renderer is disabled while the story text runs.
		Assert.False(r.findComponentDeep<Renderer>().enabled);
		ScriptTest.until(() => ScriptTest.shows("Down, down, down!"));
		ScriptTest.until(() => built.Contains("tunnel"));

		Level.load();
		var egg = target(typeof(RabbitAchievemt));
		egg.GetComponent<RabbitAchievemt>().achievement = Achievements.Alice.EGG;
		shoot();
		Engine.step();
		// Unity's overloaded == reports the destroyed egg as null.
		Assert.True(egg == null);
		Assert.True(Data.instance.achievements.checkComplete(Achievements.All.EGG));
		built.Clear();
		Level.script.executeScript("load scene2");
		ScriptTest.until(() => built.Contains("tunnel"));

		var cam = Camera.main.transform;
		var tunnel = Object.FindObjectOfType(typeof(Tunnel)) as Tunnel;
		float lowest = 225;
		// On every frame the camera stays between 180 and 225, and it must also dip below 190, so
		// the fall keeps looping inside that band.
		for (int i = 0; i < 90; i++) {
			Engine.step();
			lowest = System.Math.Min(lowest, cam.localPosition.y);
			Assert.InRange(cam.localPosition.y, 180, 225);
		}
		Assert.True(lowest < 190);
		var heights = new List<float>();
		// Sorting ignores the child order; the heights must be five steps of 45, from 0 to 180.
		for (int i = 0; i < 5; i++) heights.Add(tunnel.transform.GetChild(i).localPosition.y);
		heights.Sort();
		Assert.Equal(new List<float> { 0, 45, 90, 135, 180 }, heights);

		click(480, 320);
		ScriptTest.until(() => built.Contains("scene2"));
		// Reaching scene2 through the exit clears the stored next level.
		Assert.Null(Data.instance.nextLevel);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void exitWithoutNextLevelLeadsToTheMainMenuOnce() {
		Level.resources();
		scenes();
		Application.LoadLevel("tunnel");
		Engine.step(2);
		// A click in the corner misses the exit, so after 60 frames only the tunnel has been
		// built.
		click(10, 10);
		Engine.step(60);
		Assert.Single(built);
		// Two clicks on the exit must still end in the main menu without errors, because no next
		// level is stored.
		click(480, 320);
		click(480, 320);
		ScriptTest.until(() => built.Contains("mainmenu"));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
