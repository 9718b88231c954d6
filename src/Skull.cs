/*
 * Drives a thrown projectile in a coroutine. It first sticks to followThis, then glides along the
 * ground toward throwAtPosition on a parabolic arc, and hits the player if it comes close enough.
 * Every enabled instance is kept in a static list so raycastActive can test rays against all of
 * them without physics queries. Being hit, reaching the target or timing out hands the object back
 * through ObjectRecyclerDepositMe.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random=UnityEngine.Random;

public class Skull : MonoBehaviour {
	#region fields

	public bool adjustInitialRotationToTarget = false;
	public GameObject followThis;
	public float initialFollowTime = 0;
	public Vector3 throwAtPosition;
	public float speed;
	public float lifetime;
	/// <summary>
	/// Squared distance, compared against squared player distance to avoid a square root.
	/// </summary>
	public float sqHitDistance;
	public float damage;
	public float rotationSpeed;
	public float maxWidth;
	public float maxHeight;
	public Vector3 basePosition;
	public Player player;

	private SphereCollider sphereCollider;

	/// <summary>
	/// Filled and emptied by OnEnable and OnDisable, so only enabled skulls take part in
	/// raycastActive.
	/// </summary>
	public static List<Skull> activeSkulls = new List<Skull>();
	#endregion
	
	#region MonoBehaviour

	private void OnEnable() {
		activeSkulls.Add(this);
	}

	private void OnDisable() {
		activeSkulls.Remove(this);
	}
	#endregion	
	#region static functions

	public static bool raycastActive(Vector3 origin, Vector3 direction, float maxDist, out SphereCollider hitCollider) {
		foreach (var skull in activeSkulls) {
			float dist;
			// Returns the first skull in list order that is hit within maxDist, not necessarily
			// the nearest one.
			if (skull.raycast(origin, direction, out hitCollider, out dist) && dist < maxDist) {
				return true;
			}
		}
		hitCollider = null;
		return false;
	}
	#endregion
	#region public methods
	/// <summary>
	/// Raycast origin and direction into world space.
	/// </summary>
	public bool raycast(Vector3 origin, Vector3 direction, out SphereCollider hitCollider, out float dist) {
		if (sphereCollider != null) {
			var c = sphereCollider.transform.TransformPoint(sphereCollider.center);
			var distToRay = MathHelper.calculateLinePointMinDistance(origin, direction, c);
			// dist is the distance along the ray to the centre, so a nearer collider hides the skull;
			// a skull behind the origin is not hit.
			dist = Vector3.Dot(c - origin, direction.normalized);
			if (distToRay <= sphereCollider.radius && dist >= 0) {
				hitCollider = sphereCollider;
				return true;
			}
		}
		dist = float.MaxValue;
		hitCollider = null;
		return false;
	}

	private void Start() {
		sphereCollider = gameObject.findComponentDeep<SphereCollider>();
		if (sphereCollider != null) {
			sphereCollider.isTrigger = true;
		}
		// The collider is a trigger so Wall can catch it; the kinematic rigidbody keeps physics
		// from moving what the coroutine positions.
		gameObject.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		// Requires followThis to be set before Start, since it is dereferenced here without a
		// check.
		transform.position = followThis.transform.position;

		StartCoroutine(coFly());
	}

	private void Restart() {
		StartCoroutine(coFly());
	}

	private float distanceOnGround() {
		var d = throwAtPosition - transform.position;
		d.y = 0;
		return d.magnitude;
	}

	private float currentH(float x) {
		// Height is zero at x = 0 and x = maxWidth and peaks at maxHeight halfway; with maxHeight
		// 2 and maxWidth 10, x = 5 gives -2 + 4 = 2. Since x is the remaining ground distance, the
		// arc rises from launch and lands at the target.
		return -4 * maxHeight / (maxWidth * maxWidth) * x * x + 4 * maxHeight / maxWidth * x;
	}

	private IEnumerator coFly() {
		if (adjustInitialRotationToTarget) {
			transform.rotation = Quaternion.LookRotation((throwAtPosition - followThis.transform.position).normalized);
		}
		
		// t0 is taken before following, so lifetime also counts the initial follow time.
		var t0 = Time.time;
		while (Time.time - t0 < initialFollowTime) {
			if (followThis == null) {
				die();
				yield break;
			}
			transform.position = followThis.transform.position;
			yield return null;
		}
		basePosition = transform.position;
		// Fixes the arc width to the ground distance at release, so currentH starts at 0 from
		// here.
		maxWidth = distanceOnGround();

		var rotationAxis = new Vector3(1, 1, 1).normalized;
		while (Time.time - t0 < lifetime) {
			basePosition = Vector3.MoveTowards(basePosition, throwAtPosition, speed * Time.deltaTime);
			transform.position = basePosition + Vector3.up * currentH(distanceOnGround());
			transform.RotateAround(rotationAxis, Time.deltaTime * rotationSpeed);
			var sqD = Vector3.SqrMagnitude(transform.position - player.transform.position);
			if (sqD < sqHitDistance) {
				player.hitBySkull(this);
				break;
			}
			// Squared threshold 0.1, so the flight stops roughly 0.32 units short of the target.
			if (Vector3.SqrMagnitude(basePosition - throwAtPosition) < 0.1f) {
				break;
			}
			yield return null;
		}
		die();	
	}
	#endregion
	#region private methods

	private void msgHit(Hit hit) {
		AudioManager.instance.playSound("hit_skull");
		Data.instance.stats.addHit(Stats.Field.SKULL);
		die();
	}

	private void die() {
		GetComponent<ObjectRecyclerDepositMe>().Deposit();
	}
	#endregion
}
