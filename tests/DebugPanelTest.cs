/*
 * Presses debug GUI buttons. click finds a drawn Button by its text in GUI.drawn and holds the
 * mouse inside it for one step. The test builds a zombie with TESTS_RAY, AnimationTester and a
 * DeactivatorUI attached, then checks what each button does to animations, materials, renderers,
 * activation and scene reloads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugPanelTest : EngineTest {
	public static void click(string text) {
		Rect r = GUI.drawn.Find(d => d.kind == "Button" && d.text == text).screenRect;
		// GUI rectangles count y downward and mouse positions count it upward. This point lands 2
		// pixels inside the button's top-right corner.
		Input.setMousePosition(new Vector2(r.xMax - 2, Screen.height - r.y - 2));
		Input.setMouseButton(0, true);
		Engine.step();
		Input.setMouseButton(0, false);
	}

	[Fact]
	public void panelButtonsDriveTheScene() {
		int resets = 0;
		Engine.registerScene("test", () => resets++);
		Application.LoadLevel("test");
		Engine.step();
		Data.instance.achievements.statusCombo = 7;
		var go = new GameObject("zombie");
		go.AddComponent<TESTS_RAY>();
		var z = go.AddComponent<Zombie>();
		var a = go.AddComponent<Animation>();
		foreach (var n in "attack base crawl crawlattack crawldie crawlhit die fall hit throw walk".Split())
			a.AddClip(new AnimationClip(n, 1), n);
		z.subMeshBodyPartAssignments = new List<int> { 0, 1, 2, 3, 4, 5 };
		z.dontDraw = new Material(Shader.Find("x")) { name = "hide" };
		var smr = new GameObject("body").AddComponent<SkinnedMeshRenderer>();
		smr.transform.parent = go.transform;
		smr.sharedMesh = new Mesh { subMeshCount = 3 };
		smr.materials = new Material[6];
		go.AddComponent<AnimationTester>();
		var ui = new GameObject("ui").AddComponent<DeactivatorUI>();
		ui.objects = new List<GameObject> { go };
		Engine.step();
		// The first drawn frame logs "7", "0" and the flags line one after another.
		Assert.Equal(new[] { "7", "0", "False False False False " }, Debug.logged.GetRange(Debug.logged.IndexOf("7"), 3));

		click("DO_DIE");
		Assert.True(a.IsPlaying("die"));
		click("head (True)");
		click("2");
		// Choosing head and then 2 puts the hide material into slots 1 and 2 and leaves slots 0
		// and 3 empty.
		Assert.Equal(new[] { null, "hide", "hide", null }, smr.materials[..4].Select(m => m?.name[..4]));
		click("SkinnedMeshRenderer");
		Assert.False(smr.enabled);
		click("zombie (X)");
		Assert.False(go.activeSelf);
		Engine.step();
		Assert.Contains(GUI.drawn, d => d.text == "zombie (O)");
		click("zombie (O)");
		Assert.True(go.activeSelf);
		Engine.step();
		click("RESET");
		Engine.step();
		// The counter is 2: once for the first load and once for RESET.
		Assert.Equal(2, resets);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
