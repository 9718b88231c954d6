/*
 * Plain data holder for one hit: its position, the collider struck and the damage.
 */
using UnityEngine;

public class Hit {
	public Vector3 position;
	public Collider hitInfo;
	public float damage;
}
