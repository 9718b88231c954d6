/*
 * Raises the object by 0.25 units every fixed physics step.
 */
using UnityEngine;

public class HeadShotAnimation : MonoBehaviour {
	void FixedUpdate() {
		Vector3 p = transform.position;
		p.y += 0.25f;
		transform.position = p;
	}
}
