// Stand-in for Unity's Collider, SphereCollider and BoxCollider: shapes in the object's space (a box is the unit cube), hit by rays and tested for overlap in world space.
using System;

namespace UnityEngine {
	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 direction = ray.direction.normalized;
			float d;
			if (!intersect(ray.origin, direction, out d) || d > distance) return false;
			hitInfo = new RaycastHit { point = ray.origin + direction * d, distance = d, collider = this };
			return true;
		}

		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// the ray (unit direction) enters the shape from outside at distance >= 0
		internal abstract bool intersect(Vector3 origin, Vector3 direction, out float distance);
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

		internal float worldRadius {
			get {
				Vector3 s = Vector3.one;
				for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override bool intersect(Vector3 origin, Vector3 direction, out float distance) {
			distance = 0f;
			Vector3 m = origin - worldCenter;
			float r = worldRadius;
			float b = Vector3.Dot(m, direction);
			float outside = m.sqrMagnitude - r * r;
			if (outside <= 0f || b > 0f) return false;
			float disc = b * b - outside;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return true;
		}
	}

	public class BoxCollider : Collider {
		// world vectors from the centre to the middle of the +x, +y and +z faces
		internal Vector3[] worldHalfAxes {
			get {
				Vector3 c = transform.position;
				return new[] {
					transform.TransformPoint(new Vector3(0.5f, 0f, 0f)) - c,
					transform.TransformPoint(new Vector3(0f, 0.5f, 0f)) - c,
					transform.TransformPoint(new Vector3(0f, 0f, 0.5f)) - c
				};
			}
		}

		internal Vector3 closestPoint(Vector3 point) {
			Vector3 p = transform.InverseTransformPoint(point);
			return transform.TransformPoint(new Vector3(Mathf.Clamp(p.x, -0.5f, 0.5f), Mathf.Clamp(p.y, -0.5f, 0.5f), Mathf.Clamp(p.z, -0.5f, 0.5f)));
		}

		// slab test in the box's own space, where one unit of the ray's parameter is still one world unit
		internal override bool intersect(Vector3 origin, Vector3 direction, out float distance) {
			distance = 0f;
			Vector3 lo = transform.InverseTransformPoint(origin);
			Vector3 ld = transform.InverseTransformPoint(origin + direction) - lo;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int k = 0; k < 3; k++) {
				if (Math.Abs(ld[k]) < 1e-9f) {
					if (lo[k] < -0.5f || lo[k] > 0.5f) return false;
					continue;
				}
				float t1 = (-0.5f - lo[k]) / ld[k], t2 = (0.5f - lo[k]) / ld[k];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near < 0f || near > far) return false;
			distance = near;
			return true;
		}
	}
}
