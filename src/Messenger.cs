/*
 * Routes named broadcasts to listeners added under that name. Broadcast calls only listeners whose
 * delegate type matches its own argument form, so a Callback<int> listener is skipped by the
 * no-argument Broadcast. Listeners whose target object has been destroyed are pruned each time
 * that name is broadcast.
 */
using System;
using System.Collections.Generic;

public static class Messenger {
	private static Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public static void AddListener(string name, Callback handler) {
		add(name, handler);
	}

	public static void AddListener<T>(string name, Callback<T> handler) {
		add(name, handler);
	}

	public static void Broadcast(string name) {
		foreach (var d in get(name)) {
			var c = d as Callback;
			if (c != null)
				c();
		}
	}

	public static void Broadcast<T>(string name, T arg) {
		foreach (var d in get(name)) {
			var c = d as Callback<T>;
			if (c != null)
				c(arg);
		}
	}

	private static void add(string name, Delegate handler) {
		if (!listeners.ContainsKey(name))
			listeners[name] = new List<Delegate>();
		// Duplicates are kept, so a handler added twice runs twice per Broadcast.
		listeners[name].Add(handler);
	}

	private static List<Delegate> get(string name) {
		// A copy, so a listener may add listeners while it is called.
		if (!listeners.ContainsKey(name))
			return new List<Delegate>();
		// Listeners of objects destroyed since (a level left) are dropped.
		listeners[name].RemoveAll(d => d.Target is UnityEngine.Object o && o == null);
		return new List<Delegate>(listeners[name]);
	}
}
