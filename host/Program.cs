// The start: does the engine's part on the stand-in engine. Scenes are not in the repository, so the
// first scene is built here with what it holds (the Bootstrap object); the main menu's content is not.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program {
	public static void Main() {
		Engine.registerScene("bootstrap", () => new GameObject("Bootstrap").AddComponent<Bootstrap>());
		Engine.registerScene("mainmenu", () => { });
		Application.LoadLevel("bootstrap");
		for (int frame = 0; frame < 100 && Application.loadedLevel != 1; frame++) Engine.step();
		Console.WriteLine(Application.loadedLevel == 1 ? "loaded: mainmenu" : "mainmenu not loaded");
		foreach (KeyValuePair<string, object> entry in PlayerPrefs.entries) Console.WriteLine("pref " + entry.Key + " = " + entry.Value);
	}
}
