/*
 * Checks scene components that follow rules one at a time: the black fade overlay, speeding up
 * time on touch, position-reached callbacks, prefab singletons across scene loads and group
 * membership. The helpers from SceneEffectsTest build bare objects, count counts live transforms
 * by name, and touch sends touch 0 at height 320 and then steps one frame so the managers read it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneEffectsTest;

public class SceneEffectsRulesTest : EngineTest {
	static int count(string name) {
		return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name);
	}

	static void singleton(GameObject g, string name, bool destroyOnLoad) {
		// The object is inactive while the component is added and filled in, so its Awake runs on
		// SetActive(true) with the names and destroyOnLoad already set.
		g.SetActive(false);
		var s = g.AddComponent<PrefabSingleton>();
		s.singletonGameObjectName = name;
		s.prefabResouceName = "Pref/" + name;
		s.destroyOnLoad = destroyOnLoad;
		g.SetActive(true);
	}

	static void touch(float x, TouchPhase phase) {
		Input.setTouch(0, new Vector2(x, 320), phase);
		Engine.step();
	}

	[Fact]
	public void blackFadeCallsBackWhenDoneAndKeepsOneOverlay() {
		var prefab = new GameObject("PrefBlackFade");
		prefab.AddComponent<BlackFade>();
		rend(go("plane", prefab.transform));
		go("fadeCamera", prefab.transform).SetActive(false);
		Engine.registerResource("Pref/PrefBlackFade", prefab);
		Engine.registerScene("level", () => go("fader").AddComponent<TriggerFade>());
		int calls = 0;
		BlackFade.run(true, () => calls++);
		var overlay = GameObject.Find("PrefBlackFade(Clone)");
		var plane = overlay.transform.Find("plane").renderer.material;
		var fadeCamera = overlay.transform.Find("fadeCamera").gameObject;
		near(Vector3.one * 10000, overlay.transform.position);
		Engine.step(15);
		Assert.Equal(0, calls);
		// After fifteen frames the plane has only reached alpha 0.375; the callback fires once,
		// and only after the overlay is fully black.
		Assert.Equal(0.375f, plane.color.a, 2);
		Assert.True(fadeCamera.activeSelf);
		Engine.step(30);
		Assert.Equal(1, calls);
		Assert.Equal(1f, plane.color.a);
		Assert.True(fadeCamera.activeSelf);

		Application.LoadLevel("level");
		Engine.step(2);
		Assert.True(plane.color.a > 0.9f && plane.color.a < 1f);
		BlackFade.run(true, () => calls++);
		// A run while another fade is active calls back at once and logs an error instead of
		// starting a second fade.
		Assert.Equal(2, calls);
		Assert.Contains("Error: already fading so i will skip this", Debug.logged);
		Engine.step(45);
		Assert.Equal(0f, plane.color.a);
		Assert.False(fadeCamera.activeSelf);
		Assert.Single(Object.FindObjectsOfType(typeof(BlackFade)));
	}

	[Fact]
	public void speedupOnlyWhileTouchedInTheMiddleWithCameraLocked() {
		go("AreaTouchManager").AddComponent<AreaTouchManager>();
		var s = go("speedup");
		s.AddComponent<SpeedupTimeOnTouch>().fastTimeScale = 4;
		s.AddComponent<SetTimeScale>().timeScale = 0.5f;
		Engine.step();
		Assert.Equal(0.5f, Time.timeScale);

		Data.instance.cameraLocked = true;
		touch(10, TouchPhase.Began);
		// A touch at x 10 is outside the middle area, so time stays at 0.5.
		Assert.Equal(0.5f, Time.timeScale);
		touch(480, TouchPhase.Began);
		Engine.step(3);
		Assert.Equal(4f, Time.timeScale);
		touch(480, TouchPhase.Ended);
		// Ending the touch sets time to 1, not back to the 0.5 set at start.
		Assert.Equal(1f, Time.timeScale);

		touch(480, TouchPhase.Began);
		Data.instance.cameraLocked = false;
		Engine.step();
		// Unlocking the camera during a held touch leaves time at 1, and touches made while
		// unlocked change nothing.
		Assert.Equal(1f, Time.timeScale);
		touch(480, TouchPhase.Ended);
		touch(480, TouchPhase.Began);
		Assert.Equal(1f, Time.timeScale);
		touch(480, TouchPhase.Ended);

		Object.Destroy(s);
		Engine.step();
		Data.instance.cameraLocked = true;
		touch(480, TouchPhase.Began);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void positionReachedTellsOnceUntilRearmed() {
		var zombie = go("zombie");
		var probe = zombie.AddComponent<EffectsProbe>();
		var reach = go("body", zombie.transform).AddComponent<PositionReached>();
		reach.transform.position = new Vector3(0, 0, 4.85f);
		reach.onReachedMethodName = "reached";
		reach.destination = new Vector3(0, 0, 5);
		Engine.step();
		// At z 4.85 the body is 0.15 from the destination, which is too far; at 4.95 the 0.05 gap
		// counts as reached.
		Assert.Equal(0, probe.n);
		reach.transform.position = new Vector3(0, 0, 4.95f);
		Engine.step(3);
		Assert.Equal(1, probe.n);
		Assert.True(reach.triggered);
		// Clearing triggered rearms the check, so the position that is still reached calls reached
		// again.
		reach.triggered = false;
		Engine.step();
		Assert.Equal(2, probe.n);
		reach.onReachedMethodName = "";
		reach.triggered = false;
		// With an empty method name, reaching the position still sets triggered but calls nothing.
		Engine.step();
		Assert.Equal(2, probe.n);
		Assert.True(reach.triggered);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void prefabSingletonMakesOneAndOnlyOneAcrossLoads() {
		Engine.registerResource("Pref/Music", new GameObject("music"));
		Engine.registerResource("Pref/Hud", new GameObject("hud"));
		GameObject keeper = null, gc = null;
		Engine.registerScene("boot", () => {
			keeper = go("keeper");
			keeper.AddComponent<DontDestroyOnLoad>();
			singleton(keeper, "Hud", true);
			gc = go("gc");
			gc.AddComponent(typeof(Data).Assembly.GetType("GarbageCollectManager"));
		});
		Engine.registerScene("level", () => {
			singleton(go("singletons"), "Music", false);
			go("prop");
		});
		Application.LoadLevel("boot");
		Engine.step(2);
		var hud = GameObject.Find("Hud");
		Application.LoadLevel("level");
		Engine.step();
		Assert.True(keeper && gc);
		// The boot scene's Hud is destroyed by the load because destroyOnLoad is set, yet one Hud
		// exists afterwards.
		Assert.True(hud == null);
		Assert.Equal(1, count("Hud"));
		var music = GameObject.Find("Music");
		Application.LoadLevel("level");
		Engine.step(30);
		Assert.Equal(1, count("Music"));
		// Music is not destroyed on load, so reloading level keeps the same instance and its
		// singleton does not add a second one.
		Assert.Same(music, GameObject.Find("Music"));
		Assert.Equal(1, count("Hud"));
		Assert.Equal(1, count("prop"));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void groupsFollowTheirObjectsComingAndGoing() {
		var groups = GameObjectGroups.instance;
		var a = go("a");
		a.AddComponent<GroupedObject>().groupName = "zombies";
		var b = go("b");
		b.AddComponent<GroupedObject>().groupName = "zombies";
		var probe = b.AddComponent<EffectsProbe>();
		Assert.Equal(0, groups.countObjectsInGroup("zombies"));
		Engine.step();
		// Objects join their group only on the first frame after creation, not when the component
		// is added.
		Assert.Equal(2, groups.countObjectsInGroup("zombies"));
		Assert.Same(probe, groups.getComponentsInGroup<EffectsProbe>("zombies").Single());
		Object.Destroy(a);
		Engine.step();
		Assert.Equal(new[] { b }, groups.getObjectsInGroup("zombies"));
		Object.Destroy(b.GetComponent<GroupedObject>());
		Engine.step();
		// Removing only the GroupedObject component takes b out of the group, even though the
		// object lives on.
		Assert.Equal(0, groups.countComponentsInGroup<EffectsProbe>("zombies"));

		b.AddComponent<GroupedObject>().groupName = "zombies";
		Engine.step();
		Engine.registerScene("menu", () => { });
		Application.LoadLevel("menu");
		Engine.step();
		Assert.Null(GameObject.Find("GameObjectGroups"));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
