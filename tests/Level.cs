using System;
using System.Collections.Generic;
using UnityEngine;

// What a level scene holds, with the names the scripts look up: the player rig "PrefCamera" (Player,
// Weapon, Navigation, ForceTransform; child 0 "Camera" tagged MainCamera with a 1 s "die" Animation),
// the HUD (Hud2 and HudPause on one object), the touch areas, the audio, Game and a ScriptExecutor.
public static class Level {
	public const int HUD_LAYER = 8;
	public static Player player;
	public static Weapon weapon;
	public static Navigation navigation;
	public static Camera camera, hudCamera;
	public static Hud2 hud;
	public static HudPause pause;
	public static AreaTouchManager touch;
	public static AudioManager audio;
	public static Game game;
	public static ScriptExecutor script;

	public static string[] sounds = ("shoot0 shoot2 reload1 reload2 gun_switch heartbeat pickup_item player_dies hit_player1 "
		+ "hit_skull hit_zombie zombie_single1 zombie_group1 explosion click creaking_door swear car_crash car_start "
		+ "music_crickets music_dark1 menu_music").Split(' ');

	// A GameObject under parent with the given components.
	public static GameObject make(string name, Transform parent, params Type[] types) {
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		foreach (var t in types) g.AddComponent(t);
		return g;
	}

	// A shown object: a Renderer with its own material.
	public static GameObject shown(string name, Transform parent, params Type[] types) {
		var g = make(name, parent, types);
		g.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		return g;
	}

	static GameObject asset(GameObject g) {
		Engine.makeAsset(g);
		return g;
	}

	// Builds the level in the current scene on the default preferences; Start runs at the next step.
	public static void build() {
		if (!PlayerPrefs.HasKey("setup")) UserPrefs.setupDefault();
		resources();

		var am = make("AudioManager", null);
		audio = am.AddComponent<AudioManager>();
		foreach (var s in sounds) audio.clips.Add(new AudioClip(s, s.StartsWith("music") ? 30 : 1));
		touch = make("AreaTouchManager", null, typeof(AreaTouchManager)).GetComponent<AreaTouchManager>();
		game = make("Game", null, typeof(Game)).GetComponent<Game>();

		var rig = make("PrefCamera", null);
		var cam = make("Camera", rig.transform, typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 1.6f, 0);
		var anim = cam.AddComponent<Animation>();
		anim.clip = new AnimationClip("die", 1);
		camera = cam.GetComponent<Camera>();
		rig.AddComponent<ForceTransform>();
		player = rig.AddComponent<Player>();
		player.headCamera = camera;
		weapon = rig.AddComponent<Weapon>();
		weapon.minigunAudio = rig.AddComponent<AudioSource>();
		weapon.bulletTrail = asset(make("BulletTrail", null, typeof(BulletTrail))).transform;
		navigation = rig.AddComponent<Navigation>();

		var hc = make("HudCamera", null, typeof(Camera));
		hc.layer = HUD_LAYER;
		hc.transform.position = new Vector3(0, -100, 0);
		hudCamera = hc.GetComponent<Camera>();

		var h = make("Hud", null);
		var root = make("hud", h.transform).transform;
		var d = make("Display", root).transform;
		var dr = make("DownRight", d).transform;
		make("Gun", dr).transform.localPosition = new Vector3(0, 0, 0);
		for (int i = 0; i < 3; i++) shown("Weapon" + i, dr).transform.localPosition = new Vector3(i, 1, 0);
		make("WeaponMarker", dr).transform.localPosition = new Vector3(0, 2, 0);
		make("Controller", make("ControllerHolder", make("DownLeft", d).transform).transform);
		shown("Visir", d);
		shown("VisirHit", d);
		make("EnergyBar", make("UpRight", d).transform);
		make("ZombieHolder", make("UpLeft", d).transform);
		var ex = make("Extras", root).transform;
		make("ZombieToken", ex);
		var b = make("Bullets", ex).transform;
		for (int i = 0; i < 3; i++) shown("Bullet" + i, b);
		make("Splatters", ex).transform.localPosition = Vector3.one * 500;
		make("Black", ex).transform.localPosition = Vector3.one * -500;
		foreach (var n in new[] { "textScore", "textScoreAdd", "textCombo", "text" }) shown(n, h.transform, typeof(TextMesh));

		hud = h.AddComponent<Hud2>();
		hud.player = rig;
		EngineTest.set(hud, "prefabHeadshot", asset(shown("Headshot", null)));
		EngineTest.set(hud, "hudCamera", hudCamera);
		pause = h.AddComponent<HudPause>();
		pause.navigation = navigation;
		var btn = shown("PauseBtn", null);
		shown("text", btn.transform, typeof(TextMesh));
		pause.pauseBtn = asset(btn);
		EngineTest.set(pause, "hudCamera", hudCamera);

		script = make("Script", null).AddComponent<ScriptExecutor>();
		script.hud = hud;
		script.player = rig;
	}

	// Registers the level as scene `name` (so restart and later loads rebuild it) and loads it now.
	public static void load(string name = "scene1") {
		Engine.registerScene(name, build);
		Application.LoadLevel(name);
		Engine.step();
	}

	// The names of the clips the AudioManager is playing.
	public static List<string> playing() {
		var l = new List<string>();
		foreach (var s in audio.gameObject.enumComponentsDeep<AudioSource>()) if (s.isPlaying) l.Add(s.clip.name);
		return l;
	}

	// Feeds finger 0 at (x, y), pixels from the bottom left as Unity's touches, and steps a frame.
	public static void finger(float x, float y, TouchPhase phase) {
		Input.setTouch(0, new Vector2(x, y), phase);
		Engine.step();
	}

	// The resources scripts load: the black fade overlay and the 3D label.
	public static void resources() {
		var f = asset(make("PrefBlackFade", null));
		shown("plane", f.transform);
		make("fadeCamera", f.transform, typeof(Camera)).SetActive(false);
		f.AddComponent<BlackFade>();
		Engine.registerResource("Pref/PrefBlackFade", f);
		var l = asset(make("PrefLabel3D", null));
		shown("text", l.transform, typeof(TextMesh));
		l.AddComponent<Label3D>();
		Engine.registerResource("Pref/PrefLabel3D", l);
	}
}
