/*
 * Runs the tween demo components on cubes and checks positions, rotation and colour at fixed step
 * counts. near allows an error of 0.001. The chain demo must log completion only after its last
 * tween ends.
 */
using UnityEngine;
using Xunit;

public class TweenDemoTest : EngineTest {
	static Transform cube(float x) {
		var r = new GameObject("cube").AddComponent<Renderer>();
		// A material is needed because simple.cube's colour is tweened and read back.
		r.sharedMaterial = new Material(Shader.Find("x"));
		r.transform.position = new Vector3(x, 0, 0);
		return r.transform;
	}

	static void near(Vector3 want, Transform t) {
		Assert.True((want - t.position).magnitude < 1e-3f, want + " != " + t.position);
	}

	static Transform[] cubes() {
		return new[] { cube(0), cube(1), cube(2), cube(3) };
	}

	[Fact]
	public void demosMoveTheirCubes() {
		var flow = new GameObject("flow").AddComponent<TweenFlowGUI>();
		flow.cubes = cubes();
		Engine.step();
		// Presses the demo's play button through the debug panel helper.
		DebugPanelTest.click("play");
		Engine.step(15);
		// After 15 steps the flow cubes sit at x 2, at heights 8, 4 and 0.
		near(new Vector3(2, 8, 0), flow.cubes[0]);
		near(new Vector3(2, 4, 0), flow.cubes[1]);
		near(new Vector3(2, 0, 0), flow.cubes[2]);
		Engine.step(91);
		Assert.Contains("flow complete", Debug.logged);
		flow.enabled = false;

		var chain = new GameObject("chain").AddComponent<TweenChainGUI>();
		chain.cubes = cubes();
		Engine.step();
		DebugPanelTest.click("play");
		var simple = new GameObject("simple").AddComponent<SimpleTween>();
		simple.cube = cube(1);
		var path = new GameObject("path").AddComponent<PathTweenGUI>();
		path.cube = cube(1);
		Engine.step(15);
		near(new Vector3(2, 8, 0), chain.cubes[0]);
		near(new Vector3(1, 0, 0), chain.cubes[1]);
		Engine.step(45);
		// 60 steps in, simple is at (5,2,0) with red at 0.5. After 120 it reaches (9,4,0) with red
		// 0, and path faces along (-3,2,-3).
		near(new Vector3(5, 2, 0), simple.cube);
		Assert.Equal(0.5f, simple.cube.renderer.material.color.r, 3);
		Engine.step(60);
		near(new Vector3(9, 4, 0), simple.cube);
		Assert.Equal(0f, simple.cube.renderer.material.color.r, 3);
		near(new Vector3(1, 0, 3), path.cube);
		Assert.True((path.cube.forward - new Vector3(-3, 2, -3).normalized).magnitude < 1e-3f);
		Assert.DoesNotContain("chain complete", Debug.logged);
		Engine.step(120);
		// By step 240 both cubes are back at (1,0,0).
		near(new Vector3(1, 0, 0), simple.cube);
		near(new Vector3(1, 0, 0), path.cube);
		Engine.step();
		// One step later the chain reports completion.
		Assert.Contains("chain complete", Debug.logged);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
