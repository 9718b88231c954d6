/*
 * Builds the main menu scene by hand and drives it with simulated touches. start keeps an
 * AudioManager with four long clips alive across loads. It registers a mainmenu scene whose camera
 * holds seven hidden button containers, plus the loader and eight level scenes. ready waits out
 * the intro. tap turns a button's world position into a touch through the main camera, then settle
 * steps until MainMenuBtnAni is neither showing nor hiding, so each assert sees a finished
 * transition. The tests cover the slide-in, each screen, the options switches, locked levels and
 * loading, the stats and achievement tiles, and a touch that skips the slide-in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTest : EngineTest {
	/// <summary>
	/// The path from the menu root to the containers, matching the hierarchy start builds: car,
	/// then MainCamera, then Btns.
	/// </summary>
	const string PATH = "car/MainCamera/Btns/";
	MainMenu menu;
	MainMenuBtnAni ani;
	AudioManager audio;

	/// <summary>
	/// xUnit creates a new instance for each test, so the prefs are reset before every test. Tests
	/// that set prefs do so after this.
	/// </summary>
	public MenuTest() { UserPrefs.setupDefault(); }

	/// <summary>
	/// Without a material name no Renderer is added. With one, the renderer gets a new material of
	/// that name.
	/// </summary>
	static GameObject make(string name, Transform parent, Vector3 pos, string mat = null) {
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = pos;
		if (mat != null) g.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("s")) { name = mat };
		return g;
	}

	// a button container: buttons in a grid, each with a collider and a text child, all hidden
	static void box(Transform btns, string name, string[] names, string mat = "btn", string text = "text") {
		var b = make(name, btns, Vector3.zero).transform;
		for (int i = 0; i < names.Length; i++) {
			// The buttons form a grid of four columns, 1.5 apart and offset by -2.25. For example,
			// button 5 sits at (5 % 4 × 1.5 − 2.25, 5 / 4 × 1.5 − 2.25) = (-0.75, -0.75).
			var g = make(names[i], b, new Vector3(i % 4 * 1.5f - 2.25f, i / 4 * 1.5f - 2.25f, 0), mat);
			g.AddComponent<BoxCollider>();
			make(text, g.transform, Vector3.zero, "t").AddComponent<TextMesh>();
			// Every button starts inactive, so counting active children shows how far the menu has
			// shown a screen.
			g.SetActive(false);
		}
	}

	/// <summary>
	/// Names are two-digit indices. The suffix goes on index service and service + 1 only, so
	/// seq(16, 13) tags buttons 13 and 14, and the default 99 tags none of the short lists.
	/// </summary>
	static string[] seq(int n, int service = 99) {
		return Enumerable.Range(0, n).Select(i => i.ToString("00") + (i == service || i == service + 1 ? "GameCenterUI" : "")).ToArray();
	}

	void start() {
		Data.reset();
		Level.resources();
		var am = new GameObject("AudioManager");
		// The AudioManager must outlive the loads from mainmenu to the loader to a level, because
		// the level-select test still expects car_crash playing afterwards.
		Object.DontDestroyOnLoad(am);
		audio = am.AddComponent<AudioManager>();
		// Every clip is 100 seconds long, so none ends during a test.
		foreach (var n in new[] { "car_start", "menu_music", "car_crash", "click" }) audio.clips.Add(new AudioClip(n, 100));
		Engine.registerScene("mainmenu", () => {
			var root = new GameObject("menu");
			var cam = make("MainCamera", make("car", root.transform, Vector3.zero).transform, Vector3.zero);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			var btns = make("Btns", cam.transform, new Vector3(0, 0, 10)).transform;
			box(btns, "BtnsMainMenu", seq(6));
			box(btns, "BtnsLevelSelect", seq(9), "levelselect");
			box(btns, "BtnsOptions", new[] { "APrefPauseBtn_switch", "BPrefPauseBtn_switch", "CPrefPauseBtn_switch", "DPrefPauseBtn_switch", "EReset", "FBack" });
			box(btns, "BtnsHelp", seq(1));
			box(btns, "BtnsCredits", seq(1));
			box(btns, "BtnsStats", seq(6), "btn", "text_score");
			box(btns, "BtnsAchievements", seq(16, 13));
			ani = root.AddComponent<MainMenuBtnAni>();
			menu = root.AddComponent<MainMenu>();
		});
		Engine.registerScene("sceneLoader", () => new GameObject("loader").AddComponent<SceneLoader>().bg = new Texture2D(1, 1));
		// Registered after mainmenu (0) and sceneLoader (1), scene1 to scene8 get indices 2 to 9,
		// so choosing the first level goes through index 1 to index 2.
		for (int i = 1; i <= 8; i++) Engine.registerScene("scene" + i, () => { });
		Application.LoadLevel("mainmenu");
		Engine.step();
	}

	void ready() {
		start();
		// 40 steps cover the fade-in before settle waits for the button animation.
		Engine.step(40);
		settle();
	}

	void settle() {
		// Stops after 400 steps even if the animation never ends, so a stuck transition fails an
		// assert instead of hanging.
		for (int n = 0; n < 400 && (ani.isShowing || ani.isHidding); n++) Engine.step();
	}

	void tap(Transform b) {
		// Projects the button's world position to screen pixels, so the touch lands wherever the
		// camera shows the button.
		Vector2 p = Camera.main.WorldToScreenPoint(b.position);
		Input.setTouch(0, p, TouchPhase.Began);
		Engine.step();
		Input.setTouch(0, p, TouchPhase.Ended);
		// The touch ends after one frame. Four more steps let the menu react before settle waits
		// for the next transition.
		Engine.step(4);
		settle();
	}

	Transform btn(string box, int i) { return menu.transform.Find(PATH + box).GetChild(i); }
	int shown(string box) { return menu.transform.Find(PATH + box).gameObject.enumChilds().Count(g => g.activeSelf); }
	string texts(string box, int n, string child = "text") { return string.Join("|", Enumerable.Range(0, n).Select(i => btn(box, i).Find(child).GetComponent<TextMesh>().text)); }
	/// <summary>
	/// Collects the names of all playing AudioSources anywhere under the AudioManager, whichever
	/// child holds them.
	/// </summary>
	string[] playing() { return audio.gameObject.enumComponentsDeep<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray(); }
	GameObject fadeObject() { return GameObject.Find("PrefBlackFade(Clone)"); }

	[Fact]
	public void mainMenuFadesInSlidesButtonsAndOpensEachScreen() {
		start();
		Engine.step(10);
		Assert.True(fadeObject().transform.Find("fadeCamera").gameObject.activeSelf);
		var counts = new List<int>();
		// Over 120 steps the count of visible main buttons must only rise and must reach every
		// value from 0 to 6, so buttons appear one at a time.
		for (int i = 0; i < 120; i++) {
			Engine.step();
			counts.Add(shown("BtnsMainMenu"));
		}
		Assert.Equal(counts.OrderBy(c => c), counts);
		Assert.Equal(Enumerable.Range(0, 7), counts.Distinct());
		Assert.False(fadeObject().transform.Find("fadeCamera").gameObject.activeSelf);
		Assert.Equal(0f, btn("BtnsMainMenu", 5).localPosition.z);
		Assert.Contains("car_start", playing());
		Assert.Contains("menu_music", playing());
		string[] screens = { "BtnsLevelSelect", "BtnsOptions", "BtnsHelp", "BtnsCredits", "BtnsStats", "BtnsAchievements" };
		// Main button i opens screens[i], and each screen's last child acts as its back button.
		for (int i = 0; i < 6; i++) {
			tap(btn("BtnsMainMenu", i));
			Assert.Equal(0, shown("BtnsMainMenu"));
			var screen = menu.transform.Find(PATH + screens[i]);
			Assert.Equal(screen.childCount, shown(screens[i]));
			tap(screen.GetChild(screen.childCount - 1));
			Assert.Equal(0, shown(screens[i]));
			Assert.Equal(6, shown("BtnsMainMenu"));
		}
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void optionSwitchesFlipPrefsAndLabelsAndResetWritesDefaults() {
		UserPrefs.setValue(UserPrefs.Field.LEVEL, 5);
		UserPrefs.setValue(UserPrefs.Field.HIGHSCORE, "{\"0\":\"120\"}");
		ready();
		Assert.True(RenderSettings.fog);
		Assert.Equal("Good", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		tap(btn("BtnsMainMenu", 1));
		Assert.Equal("giroscope off|music on|soundFX on|sfx yes", texts("BtnsOptions", 4));
		// After all four switches flip, fog is off and the quality level is Fast.
		for (int i = 0; i < 4; i++) tap(btn("BtnsOptions", i));
		Assert.Equal("giroscope on|music off|soundFX off|sfx no", texts("BtnsOptions", 4));
		Assert.True(UserPrefs.getBool(UserPrefs.Field.GIROSCOPE));
		Assert.False(UserPrefs.getBool(UserPrefs.Field.MUSIC) || UserPrefs.getBool(UserPrefs.Field.SOUNDFX) || UserPrefs.getBool(UserPrefs.Field.SFX));
		Assert.False(RenderSettings.fog);
		Assert.Equal("Fast", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		// The reset button writes defaults back: level 0, no highscore, gyroscope off and the
		// other switches on, and it returns to the main menu.
		tap(btn("BtnsOptions", 4));
		Assert.Equal(0, UserPrefs.getInt(UserPrefs.Field.LEVEL));
		Assert.Equal(0, Data.instance.highscore.getScore(0));
		Assert.False(UserPrefs.getBool(UserPrefs.Field.GIROSCOPE));
		Assert.True(UserPrefs.getBool(UserPrefs.Field.MUSIC) && UserPrefs.getBool(UserPrefs.Field.SOUNDFX) && UserPrefs.getBool(UserPrefs.Field.SFX));
		Assert.Equal(6, shown("BtnsMainMenu"));
		tap(btn("BtnsMainMenu", 1));
		Assert.Equal("giroscope off|music on|soundFX on|sfx yes", texts("BtnsOptions", 4));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void musicSwitchInOptionsStopsAndRestartsTheMusic() {
		ready();
		Assert.Contains("menu_music", playing());
		tap(btn("BtnsMainMenu", 1));
		tap(btn("BtnsOptions", 1));
		Assert.DoesNotContain("menu_music", playing());
		tap(btn("BtnsOptions", 1));
		Assert.Contains("menu_music", playing());
	}

	[Fact]
	public void levelSelectLocksTilesShowsScoresAndLoadsLevelThroughLoader() {
		UserPrefs.setValue(UserPrefs.Field.LEVEL, 2);
		UserPrefs.setValue(UserPrefs.Field.HIGHSCORE, "{\"0\":\"120\",\"3\":\"50\"}");
		ready();
		tap(btn("BtnsMainMenu", 0));
		var locked = Enumerable.Range(0, 8).Select(i => btn("BtnsLevelSelect", i).renderer.material.GetTextureOffset("_MainTex") != Vector2.zero);
		// LEVEL 2 unlocks tiles 0 to 2, which keep a zero texture offset. Tiles 3 to 7 are shifted
		// to look locked.
		Assert.Equal(new[] { false, false, false, true, true, true, true, true }, locked);
		// Scores come from the HIGHSCORE keys: 120 on tile 0, 50 on tile 3 (even though it is
		// locked) and 0 elsewhere.
		Assert.Equal("120|0|0|50|0|0|0|0", texts("BtnsLevelSelect", 8));
		tap(btn("BtnsLevelSelect", 3));
		// Tapping locked tile 3 stays on level select with all nine buttons shown.
		Assert.Equal(9, shown("BtnsLevelSelect"));
		Assert.Equal((int)MainMenu.MenuPoint.LevelSelect, menu.currentMenuPoint);
		tap(btn("BtnsLevelSelect", 0));
		var levels = new List<int>();
		for (int i = 0; i < 80; i++) {
			Engine.step();
			levels.Add(Application.loadedLevel);
		}
		// Tapping the first level passes through the loader (1) to scene1 (2). The fade plane ends
		// fully opaque and car_crash plays.
		Assert.Equal(new[] { 0, 1, 2 }, levels.Distinct());
		Assert.Equal(1f, fadeObject().transform.Find("plane").renderer.material.color.a);
		Assert.Contains("car_crash", playing());
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void statsAndAchievementScreensShowSavesAndServiceButtons() {
		UserPrefs.setValue(UserPrefs.Field.STATS, "{\"head\":\"3\",\"hip\":\"2\",\"lower_arm_L\":\"1\",\"lower_arm_R\":\"2\",\"lower_leg_L\":\"4\",\"lower_leg_R\":\"1\",\"skull\":\"5\"}");
		UserPrefs.setValue(UserPrefs.Field.ACHIEVEMENT, "{\"0\":\"True,False,False,False\",\"1\":\"12\",\"2\":\"60\"}");
		SocialWrapper.isAuthenticate = true;
		ready();
		tap(btn("BtnsMainMenu", 4));
		Assert.Equal("3|2|3|5|5", texts("BtnsStats", 5, "text_score"));
		tap(btn("BtnsStats", 5));
		tap(btn("BtnsMainMenu", 5));
		var tiles = Enumerable.Range(0, 12).Select(i => btn("BtnsAchievements", i).renderer.material.GetTextureOffset("_MainTex"));
		Vector2[] want = { new Vector2(0, .75f), new Vector2(.75f, 0), new Vector2(.75f, 0), new Vector2(.75f, 0),
			new Vector2(0, .25f), new Vector2(.25f, .25f), new Vector2(.5f, 0), new Vector2(.5f, 0),
			new Vector2(.5f, .75f), new Vector2(.75f, .75f), new Vector2(.75f, .25f), new Vector2(.75f, .25f) };
		Assert.Equal(want, tiles);
		// Buttons 13 and 14 carry the service suffix and call the SocialWrapper views. Button 15
		// goes back.
		tap(btn("BtnsAchievements", 13));
		tap(btn("BtnsAchievements", 14));
		Assert.Contains("SocialWrapper: showLeaderboardUI", Debug.logged);
		Assert.Contains("SocialWrapper: showAchievementsUI", Debug.logged);
		Assert.Equal(16, shown("BtnsAchievements"));
		tap(btn("BtnsAchievements", 15));
		SocialWrapper.isAuthenticate = false;
		tap(btn("BtnsMainMenu", 5));
		// When not authenticated, the service buttons are moved far off screen while the
		// achievement tile before them stays in place.
		Assert.True(btn("BtnsAchievements", 13).position.x < -1000);
		Assert.True(btn("BtnsAchievements", 12).position.x > -1000);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void touchDuringSlideInSkipsItAndStillOpensTheScreen() {
		start();
		// The tap comes as soon as two main buttons are visible. The slide-in is cut short and the
		// level select still opens fully.
		for (int n = 0; n < 200 && shown("BtnsMainMenu") < 2; n++) Engine.step();
		tap(btn("BtnsMainMenu", 0));
		Assert.Equal(0, shown("BtnsMainMenu"));
		Assert.Equal(9, shown("BtnsLevelSelect"));
		Assert.Equal((int)MainMenu.MenuPoint.LevelSelect, menu.currentMenuPoint);
	}
}
