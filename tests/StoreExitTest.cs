/*
 * Clicks world-space buttons through the main camera. Buy must open the store page for the current
 * Application.platform. Exit must open nothing and instead fade to the main menu.
 */
using UnityEngine;
using Xunit;

public class StoreExitTest : EngineTest {
	static GameObject button<T>(float x) where T : Component {
		var b = new GameObject("btn");
		// At z 5, x -1 and 1 put the two buttons apart in front of the camera at the origin.
		b.transform.position = new Vector3(x, 0, 5);
		b.AddComponent<BoxCollider>();
		b.AddComponent<T>();
		return b;
	}

	static void click(GameObject b) {
		// Projects the button to screen space and holds the mouse down for exactly one step.
		Input.setMousePosition(Camera.main.WorldToScreenPoint(b.transform.position));
		Input.setMouseButton(0, true);
		Engine.step();
		Input.setMouseButton(0, false);
	}

	[Fact]
	public void buyOpensStoreOfPlatformAndExitFadesToMainMenu() {
		Engine.registerScene("sceneLoader", () => new GameObject("loader").AddComponent<SceneLoader>());
		Engine.registerScene("mainmenu", () => { });
		Level.resources();
		var cam = new GameObject("cam");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		var buy = button<BtnBuy>(-1);
		var exit = button<BtnExit>(1);
		Application.platform = RuntimePlatform.Android;
		click(buy);
		Assert.StartsWith("https://play.google.com/", Application.lastOpenedURL);
		Application.platform = RuntimePlatform.IPhonePlayer;
		click(buy);
		Assert.StartsWith("https://itunes.apple.com/", Application.lastOpenedURL);
		// No fade exists yet, so the buy clicks did not start one.
		Assert.Null(GameObject.Find("PrefBlackFade(Clone)"));
		Application.lastOpenedURL = null;
		click(exit);
		// After 20 steps the fade plane's alpha is between 0.3 and 0.7 and level 0 is still
		// loaded. After 25 more it is fully opaque, the fade camera is on and level 1 is loaded.
		Engine.step(20);
		Assert.Null(Application.lastOpenedURL);
		var fade = GameObject.Find("PrefBlackFade(Clone)");
		Assert.InRange(fade.transform.Find("plane").renderer.material.color.a, 0.3f, 0.7f);
		Assert.Equal(0, Application.loadedLevel);
		Engine.step(25);
		Assert.Equal(1, fade.transform.Find("plane").renderer.material.color.a);
		Assert.True(fade.transform.Find("fadeCamera").gameObject.activeSelf);
		Assert.Equal(1, Application.loadedLevel);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
