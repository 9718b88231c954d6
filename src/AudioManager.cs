using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Plays the game's sounds and music from the clips set on its prefab, chosen by name patterns.
/// Sound effects play on child objects, music on a child with a LoopSound that fades it.
/// </summary>
public class AudioManager : MonoBehaviour {
	public static AudioManager instance;

	public List<AudioClip> clips = new List<AudioClip>();

	private List<AudioManagerSfx> sfxList = new List<AudioManagerSfx>();
	private LoopSound music;
	private string musicName;
	private bool musicOn;

	public bool useMusic {
		get { return UserPrefs.getBool(UserPrefs.Field.MUSIC); }
	}

	public bool useSoundEFX {
		get { return UserPrefs.getBool(UserPrefs.Field.SOUNDFX); }
	}

	void Awake() {
		instance = this;
	}

	void Update() {
		// The main menu's Options write the preference alone; the music follows it.
		if (useMusic != musicOn)
			enableMusic(useMusic);
	}

	/// <summary>
	/// Plays one clip, at random, of those whose whole name the regular expression matches.
	/// </summary>
	public void playSound(string pattern) {
		if (!useSoundEFX)
			return;
		var clip = findClip(pattern);
		if (clip == null)
			return;

		AudioManagerSfx sfx = null;
		foreach (var s in sfxList) {
			if (!s.GetComponent<AudioSource>().isPlaying) {
				sfx = s;
				break;
			}
		}
		if (sfx == null) {
			var go = new GameObject("sfx");
			go.transform.parent = transform;
			go.AddComponent<AudioSource>();
			sfx = go.AddComponent<AudioManagerSfx>();
			sfxList.Add(sfx);
		}
		sfx.GetComponent<AudioSource>().clip = clip;
		sfx.Restart();
	}

	public void playSoundAt(Vector3 position, string pattern) {
		if (!useSoundEFX)
			return;
		var clip = findClip(pattern);
		if (clip != null)
			AudioSource.PlayClipAtPoint(clip, position);
	}

	/// <summary>
	/// Fades the current music out and the named one in; with music switched off, the name is kept
	/// for when it is switched on again.
	/// </summary>
	public void playMusic(string name) {
		if (music != null && musicName == name)
			return;
		stopMusic(1);
		musicName = name;
		if (useMusic)
			startMusic();
	}

	public void fadeOutMusic(float seconds) {
		musicName = null;
		stopMusic(seconds);
	}

	public void enableMusic(bool on) {
		musicOn = on;
		UserPrefs.setValue(UserPrefs.Field.MUSIC, on);
		if (!on)
			stopMusic(0);
		else if (music == null && musicName != null)
			startMusic();
	}

	public void enableSoundEFX(bool on) {
		UserPrefs.setValue(UserPrefs.Field.SOUNDFX, on);
		if (!on) {
			foreach (var s in sfxList)
				s.GetComponent<AudioSource>().Stop();
		}
	}

	void startMusic() {
		var clip = findClip(musicName);
		if (clip == null)
			return;
		var go = new GameObject("music " + clip.name);
		go.transform.parent = transform;
		var source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		source.volume = 0;
		music = go.AddComponent<LoopSound>();
		source.Play();
	}

	void stopMusic(float fadeTime) {
		if (music == null)
			return;
		var old = music;
		music = null;
		// A music whose fade-in has not begun is silent and goes at once.
		if (old.GetComponent<AudioSource>().volume == 0) {
			Destroy(old.gameObject);
			return;
		}
		old.fadeTime = fadeTime;
		old.fadeOut(() => Destroy(old.gameObject));
	}

	AudioClip findClip(string pattern) {
		var regex = new Regex("^(?:" + pattern + ")$");
		var found = clips.FindAll(c => regex.IsMatch(c.name));
		if (found.Count == 0) {
			Debug.LogWarning("no sound matches " + pattern);
			return null;
		}
		return found[Random.Range(0, found.Count)];
	}
}
