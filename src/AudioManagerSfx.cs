/*
 * Restarts its AudioSource from the beginning and records the time in lastUsageTime, which Start
 * also sets.
 */
using UnityEngine;

public class AudioManagerSfx : MonoBehaviour {

	public float lastUsageTime = 0;

	public void Start() {
		lastUsageTime = Time.time;
	}
	
	public void Restart() {
		var tempAudio = GetComponent<AudioSource>();
		tempAudio.Stop();
		tempAudio.Play();
		lastUsageTime = Time.time;
	}
}
