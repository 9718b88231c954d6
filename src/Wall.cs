/*
 * Turns its collider into a trigger and destroys any Skull found upward from a collider entering
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Wall : MonoBehaviour {
	// Use this for initialization
	void Start () {
		collider.isTrigger = true;
	}

	private void OnTriggerEnter(Collider other) {
		var skull = other.gameObject.findComponentUpwards<Skull>();
		if (skull != null) {
			Destroy(skull.gameObject);
		}
	}
}
