/*
 * Covers the preloader and the loading screen. Scene indices follow registration order, so with
 * loader() mainmenu is 0, sceneLoader 1 and scene2 2. The tests check that progress rises steadily
 * to 100% before bootstrap loads, that a download error keeps the preloader up, that saved stats
 * are shown while a level loads, and what happens with a missing or unknown level name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadingTest : EngineTest {
	static void loader() {
		Engine.registerScene("mainmenu", () => { });
		Engine.registerScene("sceneLoader", () => new GameObject("loader").AddComponent<SceneLoader>().bg = new Texture2D(1, 1));
		Engine.registerScene("scene2", () => { });
	}

	[Fact]
	public void preloaderDownloadsFourBundlesThenLoadsBootstrap() {
		Engine.registerScene("preloader", () => new GameObject("p").AddComponent<ScenePreloader>().bg = new Texture2D(1, 1));
		Engine.registerScene("bootstrap", () => { });
		Application.LoadLevel("preloader");
		Engine.step();
		var p = (ScenePreloader)Object.FindObjectOfType(typeof(ScenePreloader));
		var seen = new List<float>();
		// Steps until bootstrap, index 1, is loaded, recording progress each frame. The limit of
		// 100 steps keeps a stalled load from looping forever.
		for (int i = 0; i < 100 && Application.loadedLevel == 0; i++) {
			Engine.step();
			seen.Add(p.progress);
		}
		Assert.Equal(1, Application.loadedLevel);
		// Progress never goes down, passes exactly 0.5 and ends at 1, after four download log
		// lines.
		Assert.Equal(seen.OrderBy(x => x), seen);
		Assert.Contains(0.5f, seen);
		Assert.Equal(1f, seen.Last());
		Assert.Contains(GUI.drawn, d => d.text == "100%");
		Assert.Equal(4, Debug.logged.Count(l => l.StartsWith("download ")));
		Engine.downloadError = "no connection";
		Application.LoadLevel("preloader");
		// With a download error set, the preloader stays at index 0 and logs the error.
		Engine.step(30);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("Error: no connection", Debug.logged);
	}

	[Fact]
	public void loadingScreenShowsSavedStatsThenLoadsLevel() {
		UserPrefs.setValue(UserPrefs.Field.STATS, "{\"head\":\"3\",\"hip\":\"2\",\"lower_arm_L\":\"1\",\"lower_arm_R\":\"2\",\"lower_leg_L\":\"4\",\"lower_leg_R\":\"1\",\"skull\":\"5\"}");
		Data.reset();
		loader();
		SceneLoader.loadLevel("scene2");
		Engine.step(2);
		Assert.Equal(1, Application.loadedLevel);
		var texts = GUI.drawn.Select(d => d.text).ToList();
		Assert.Contains("STATS", texts);
		Assert.Contains("HEAD\nBODY\nARM\nLEG\nSKULL", texts);
		// The values sum the saved parts: head 3, hip 2, arms 1 + 2 = 3, legs 4 + 1 = 5, skull 5.
		Assert.Contains("3\n2\n3\n5\n5", texts);
		Assert.Contains("30%", texts);
		Engine.step(2);
		Assert.Equal(2, Application.loadedLevel);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void loaderWithoutNameStaysAndUnknownLevelFallsBackToMenu() {
		loader();
		// A null name leaves the loader scene, index 1, up and logs an error. An unknown name
		// falls back to mainmenu, index 0.
		SceneLoader.loadLevel(null);
		Engine.step(6);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("Error: nameToLoad missing", Debug.logged);
		SceneLoader.loadLevel("nowhere");
		Engine.step(6);
		Assert.Equal(0, Application.loadedLevel);
	}
}
