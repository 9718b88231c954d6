using UnityEngine;

public class TriggerFade : MonoBehaviour {

	public bool fadeOut;

	// Use this for initialization
	void Start () {
		// Fades once at scene start; the completion callback is empty.
		BlackFade.run(fadeOut, () => {});
	}
}
