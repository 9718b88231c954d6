/*
 * Exercises AudioManager one frame at a time through Engine.step. A helper builds a manager whose
 * clips come from plain names, and another finds the AudioSource child the manager creates under
 * its own transform by path. The tests check four things: sound lookup by a regular expression
 * that must match a whole clip name, the cross-fade between music children, reuse of an idle sfx
 * child, and how the sound and music switches are saved to UserPrefs and silence playback.
 */
using UnityEngine;
using Xunit;

public class AudioTest : EngineTest {
	/// <summary>
	/// Prefs are reset to defaults before the manager is built, so the sound and music switches
	/// start switched on for every test that uses this helper.
	/// </summary>
	static AudioManager manager(params string[] names) {
		UserPrefs.setupDefault();
		var m = new GameObject("AudioManager").AddComponent<AudioManager>();
		// A clip lasts its name length divided by 4 seconds: "ab" gives 2 / 4 = 0.5 and
		// "long_sound" gives 10 / 4 = 2.5, which idleSfxChildIsReused relies on.
		foreach (var n in names) m.clips.Add(new AudioClip(n, n.Length / 4f));
		return m;
	}

	static AudioSource source(string path) {
		// Returns null when no child exists at the path, which is how the tests check that a music
		// child has been removed.
		var t = AudioManager.instance.transform.Find(path);
		return t == null ? null : t.GetComponent<AudioSource>();
	}

	[Fact]
	public void playsSoundByPatternAndFadesMusic() {
		var m = manager("shoot0", "reload_a", "menu_music", "boss_music");
		// "reload.+" matches only reload_a, so that clip must be the one loaded on the sfx child.
		m.playSound("reload.+");
		var sfx = source("sfx");
		Assert.Equal("reload_a", sfx.clip.name);
		Assert.True(sfx.isPlaying);
		Engine.registerResource("snd/boom", new AudioClip("boom", 1));
		SoundHelper.playSoundAt(Vector3.up, "snd/boom");
		Assert.True(GameObject.Find("One shot audio").GetComponent<AudioSource>().isPlaying);
		m.playMusic("boss_music");
		// The second playMusic call comes before the first has faded in. The asserts below expect
		// boss_music to be gone after 16 steps, menu_music near half volume, and full volume after
		// 16 more.
		m.playMusic("menu_music");
		Engine.step(16);
		Assert.Null(source("music boss_music"));
		Assert.InRange(source("music menu_music").volume, 0.4f, 0.6f);
		Engine.step(16);
		Assert.Equal(1, source("music menu_music").volume);
		m.playMusic("boss_music");
		Engine.step(16);
		Assert.InRange(source("music menu_music").volume, 0.4f, 0.6f);
		Engine.step(16);
		Assert.Null(source("music menu_music"));
		Assert.Equal(1, source("music boss_music").volume);
		// After the half-second fade and 17 steps only the sfx child is left, so a music child is
		// destroyed once its fade-out ends.
		m.fadeOutMusic(0.5f);
		Engine.step(17);
		Assert.Equal(1, m.transform.childCount);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void patternMustMatchWholeNameElseWarnsAndPlaysNothing() {
		var m = manager("shoot01", "xreload");
		// All three patterns must fail: "shoot0" is only a prefix of shoot01, "reload" is only a
		// suffix of xreload, and "shoot" matches neither. Each logs one warning and creates
		// nothing.
		m.playSound("shoot0");
		m.playSound("reload");
		m.playSoundAt(Vector3.zero, "shoot");
		Assert.Equal(3, Debug.logged.FindAll(l => l.StartsWith("Warning: no sound matches")).Count);
		Assert.Equal(0, m.transform.childCount);
		Assert.Null(GameObject.Find("One shot audio"));
		// The alternation matches xreload as a whole name, so playback starts.
		m.playSound("shoot0|xreload");
		Assert.True(source("sfx").isPlaying);
	}

	[Fact]
	public void idleSfxChildIsReused() {
		var m = manager("ab", "long_sound", "c");
		// Both clips play at once, so a second sfx child is created. 20 steps outlast the
		// 0.5-second "ab" but not the 2.5-second long_sound, so "c" is loaded into the first, now
		// idle child.
		m.playSound("ab");
		m.playSound("long_sound");
		Assert.Equal(2, m.transform.childCount);
		Engine.step(20);
		m.playSound("c");
		Assert.Equal(2, m.transform.childCount);
		var first = m.transform.GetChild(0).GetComponent<AudioSource>();
		Assert.Equal("c", first.clip.name);
		Assert.True(first.isPlaying);
	}

	[Fact]
	public void switchesAreHonoured() {
		var m = manager("click", "menu_music");
		m.playSound("click");
		// Turning sound effects off also stops the source that is already playing and stores the
		// switch in UserPrefs.
		m.enableSoundEFX(false);
		Assert.False(source("sfx").isPlaying);
		Assert.False(UserPrefs.getBool(UserPrefs.Field.SOUNDFX));
		m.playSound("click");
		m.playSoundAt(Vector3.zero, "click");
		Assert.False(source("sfx").isPlaying);
		Assert.Null(GameObject.Find("One shot audio"));
		m.enableMusic(false);
		// While music is off, the request makes no child. Re-enabling music then brings this
		// requested track up to full volume, so the request is kept.
		m.playMusic("menu_music");
		Engine.step();
		Assert.Null(source("music menu_music"));
		m.enableMusic(true);
		Engine.step(31);
		Assert.Equal(1, source("music menu_music").volume);
		m.enableMusic(false);
		Engine.step();
		Assert.Null(source("music menu_music"));
		Assert.False(UserPrefs.getBool(UserPrefs.Field.MUSIC));
	}
}
