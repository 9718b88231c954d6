/*
 * Survives scene loads and forces a garbage collection every frameFreq frames.
 */
using UnityEngine;

class GarbageCollectManager : MonoBehaviour {
	public int frameFreq = 30;
	void Start() {
		DontDestroyOnLoad(gameObject);	
	}
	void Update() {
		if (Time.frameCount % frameFreq == 0) {
			System.GC.Collect();
		}
	}
}
