/*
 * Emits 5 to 20 particles after 1 to 3 seconds, then again every 5 to 10 seconds.
 */
using UnityEngine;

public class ParticlesBirds : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("spawn", Random.Range(1f, 3f));
	}

	void spawn() {
		particleSystem.Emit(Random.Range(5,21));
		Invoke("spawn", Random.Range(5f, 10f));
	}
}
