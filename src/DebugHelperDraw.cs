using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put into a scene to see debug drawing made outside of Update: each call added is run once in
/// the next Update and then dropped. Without one in the scene, calls are dropped right away.
/// </summary>
public class DebugHelperDraw : MonoBehaviour {
	private static DebugHelperDraw instance = null;
	private List<Action> drawCalls = new List<Action>();

	public static void addDrawCall(Action drawCall) {
		if (instance != null) {
			instance.drawCalls.Add(drawCall);
		}
	}

	void Awake() {
		instance = this;
	}

	void Update() {
		List<Action> calls = drawCalls;
		drawCalls = new List<Action>();
		foreach (Action drawCall in calls) {
			drawCall();
		}
	}
}
