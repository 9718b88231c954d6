/*
 * On start, fades its AudioSource to volume over fadeTime seconds. fadeOut fades to silence over
 * the same time, then runs its callback.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class LoopSound : MonoBehaviour {
	AudioSource audioSource;

	public float volume = 1;
	public float fadeTime = 1;

	void Start() {
		audioSource = GetComponent<AudioSource>();
		StartCoroutine(coFadeMusic(fadeTime, volume, null));
	}

	IEnumerator coFadeMusic(float fadeTime, float volume, System.Action endCallback) {
        float t0 = Time.time;
        float volume0 = audioSource.volume;

		while (Time.time - t0 < fadeTime) {
			float f = (Time.time - t0) / fadeTime;
			audioSource.volume = Mathf.Lerp(volume0, volume, f);
			yield return null;

		}

		// Sets the exact target, since the last frame's fraction stays below one. A zero fadeTime
		// skips the loop and lands here at once.
		audioSource.volume = volume;

		if (endCallback != null)
			endCallback();
	}

	public void fadeOut(System.Action endCallback) {
		StartCoroutine(coFadeMusic(this.fadeTime, 0, endCallback));
	}
}
