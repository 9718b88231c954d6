// Stand-in for Unity's Physics and RaycastHit: raycasts against the scene's colliders and trigger contacts; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Answers raycasts by testing every collider on an active object and keeping the nearest hit.
	/// Each time updateTriggers runs, it turns newly begun sphere and box overlaps into
	/// OnTriggerEnter messages; nothing is simulated or moved.
	/// </summary>
	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics {
		const int defaultRaycastLayers = ~(1 << 2);

		static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = defaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = defaultRaycastLayers) {
			hitInfo = new RaycastHit();
			bool found = false;
			Ray ray = new Ray(origin, direction);
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
				RaycastHit hit;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out hit, distance)) continue;
				if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		// OnTriggerEnter once per start of an overlap between a trigger and another collider, one of them on a Rigidbody
		internal static void updateTriggers() {
			var colliders = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
				if (c.enabled) colliders.Add(c);
			}
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra != null && ra == rb || !overlap(a, b)) continue;
					now.Add((a, b));
					if (!overlapping.Contains((a, b)) && !overlapping.Contains((b, a))) entered.Add((a, b));
				}
			}
			// Only OnTriggerEnter is sent here; no OnTriggerStay or OnTriggerExit follows while an
			// overlap goes on or when it ends, unlike Unity.
			overlapping = now;
			foreach (var pair in entered) {
				sendEnter(pair.Item1, pair.Item2);
				sendEnter(pair.Item2, pair.Item1);
			}
		}

		static void sendEnter(Collider to, Collider other) {
			if (to == null || other == null) return;
			to.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject) body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
		}

		static bool overlap(Collider a, Collider b) {
			if (b is SphereCollider && !(a is SphereCollider)) return overlap(b, a);
			SphereCollider sa = a as SphereCollider;
			BoxCollider bb = b as BoxCollider;
			if (sa != null && b is SphereCollider sb) {
				float r = sa.worldRadius + sb.worldRadius;
				return (sa.worldCenter - sb.worldCenter).sqrMagnitude <= r * r;
			}
			if (sa != null) {
				float r = sa.worldRadius;
				return (bb.closestPoint(sa.worldCenter) - sa.worldCenter).sqrMagnitude <= r * r;
			}
			return boxesOverlap((BoxCollider)a, bb);
		}

		// separating axis test on the boxes' face directions and their cross products
		static bool boxesOverlap(BoxCollider a, BoxCollider b) {
			Vector3[] ha = a.worldHalfAxes, hb = b.worldHalfAxes;
			Vector3 d = b.transform.position - a.transform.position;
			var axes = new List<Vector3>(ha);
			axes.AddRange(hb);
			foreach (Vector3 u in ha) {
				foreach (Vector3 v in hb) axes.Add(Vector3.Cross(u, v));
			}
			foreach (Vector3 axis in axes) {
				if (axis.sqrMagnitude < 1e-12f) continue;
				float reach = 0f;
				for (int k = 0; k < 3; k++) reach += Math.Abs(Vector3.Dot(ha[k], axis)) + Math.Abs(Vector3.Dot(hb[k], axis));
				if (Math.Abs(Vector3.Dot(d, axis)) > reach) return false;
			}
			return true;
		}
	}
}
