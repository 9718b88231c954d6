/*
 * Plain data holder pairing a collider with a position vector.
 */
using UnityEngine;

public class CollisionInfo {
	public Vector3 position;
	public Collider collider;
}
