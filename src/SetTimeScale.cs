using UnityEngine;

public class SetTimeScale : MonoBehaviour {

	//*** public properties

	public float timeScale = 1.0f;

	//*** private methods

	void Start () {
		// Applied once at start. Changing the field later has no effect.
		Time.timeScale = timeScale;
	}
}
