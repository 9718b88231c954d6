/*
 * Checks the small collections and timing helpers together. It covers Playpen's log output,
 * LimitedQueue and its median, full-turn counting in RotationCounterXYZ, TaskManager routines and
 * delayed calls measured against Timeout, the ring buffers, and a few geometry and screen helpers.
 * Time only moves through Engine.step, so every expected order is set by frame counts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectionsTest : EngineTest {
	/// <summary>
	/// Logs the name, waits half a second, then logs it again with a dot, so the log shows when
	/// each routine started and ended.
	/// </summary>
	static IEnumerator note(List<string> log, string s) {
		log.Add(s);
		yield return new WaitForSeconds(0.5f);
		log.Add(s + ".");
	}

	[Fact]
	public void helpersWorkTogether() {
		new GameObject("pen").AddComponent<Playpen>();
		Engine.step();
		Assert.Equal(new[] { "0 ", "0 1 ", "0 1 2 ", "0 1 2 3 ", "0 1 2 3 4 ", "1 2 3 4 ", "2 3 4 ", "3 4 ", "4 ", "" },
			Debug.logged.Where(l => l == "" || l.EndsWith(" ")));
		Assert.Equal(new[] { "0", "1", "2", "3", "4" }, Debug.logged.Where(l => l.Length == 1));

		var q = new LimitedQueue<int>(3);
		foreach (int i in new[] { 5, 1, 4, 2 })
			q.Enqueue(i);
		// A capacity of 3 drops the oldest value, 5, leaving 1, 4, 2, whose median is 2.
		Assert.Equal(new[] { 1, 4, 2 }, q);
		Assert.Equal(2, q.median());

		var turns = new RotationCounterXYZ(359, 1, 72);
		var t = new GameObject("turner").transform;
		// Each pass checks the count before feeding the next sample and turning 2 degrees. The
		// count stays 0 through all 180 samples (0 to 358 degrees) and reads 1 only afterwards.
		for (int i = 0; i < 180; i++) {
			Assert.Equal(0, turns.getNumberOfCompleted());
			turns.putInVector3(t.eulerAngles);
			t.Rotate(0, 2, 0);
		}
		Assert.Equal(1, turns.getNumberOfCompleted());

		var log = new List<string>();
		TaskManager.start(note(log, "a"), note(log, "b"));
		TaskManager.invokeLater(0.7f, () => log.Add("later"));
		var timeout = new Timeout(1);
		// Timeout(1) is still running after 29 steps and done after 30, so one step is a thirtieth
		// of a second. The log then shows the routines run one after another: a at 0, a. and b at
		// 0.5, later at 0.7, b. at 1.0.
		Engine.step(29);
		Assert.False(timeout.finished);
		Engine.step();
		Assert.True(timeout.finished);
		Assert.Equal(new[] { "a", "a.", "b", "later", "b." }, log);

		Assert.Equal(new[] { 4, 2 }, ListHelper.filter(q, i => i > 1));
		// The second vector is a half-extent per axis: x = 1 ± 1, y = 1 ± 2, and z stays at 1.
		Vector3 p = GeometryHelper.getRandomPointInArea(Vector3.one, new Vector3(1, 2, 0));
		Assert.True(p.x >= 0 && p.x <= 2 && p.y >= -1 && p.y <= 3 && p.z == 1);
		// (960 − 200) / 2 = 380 and (640 − 100) / 2 = 270, which fits a 960 by 640 screen.
		Rect r = ScreenSpace.centered(200, 100);
		Assert.Equal(new[] { 380f, 270f, 200f, 100f }, new[] { r.x, r.y, r.width, r.height });
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void ringBufferWrapsDroppingTheOldest() {
		// A capacity of 2 drops 1. The float buffer keeps 3, 4, 5 (average 4), and after 3 is
		// dequeued the average of 4 and 5 is 4.5.
		var r = new RingBuffer<int>(2);
		foreach (int i in new[] { 1, 2, 3 })
			r.Enqueue(i);
		Assert.Equal(new[] { 2, 3 }, r.Enum());
		Assert.Equal(2, r.Dequeue());
		var b = new FloatRingBuffer(3);
		foreach (float f in new[] { 1f, 2, 3, 4, 5 })
			b.Enqueue(f);
		Assert.Equal(new[] { 3f, 4, 5 }, b.Enum());
		Assert.Equal(4f, b.Average);
		Assert.Equal(3f, b.Dequeue());
		Assert.Equal(4.5f, b.Average);
	}

	[Fact]
	public void timedHelpersClampAtBothEndsAndOutliveLevelLoads() {
		Engine.registerScene("a", () => { });
		bool ran = false;
		TaskManager.invokeLater(1, () => ran = true);
		var t = new Timeout(0.5f);
		Engine.step(20);
		Assert.True(t.finished);
		// restart sets percentage back to 0. Loading a level does not cancel the timeout or the
		// delayed call: 15 more steps finish the half-second timeout, and the 1-second call has
		// run by step 35.
		t.restart();
		Assert.False(t.finished);
		Assert.Equal(0f, t.percentage);
		Application.LoadLevel("a");
		Engine.step(15);
		Assert.True(t.finished);
		Assert.True(ran);
	}
}
