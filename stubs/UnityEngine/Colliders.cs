// Stand-in for Unity's Collider, SphereCollider and BoxCollider: shapes in the object's space, hit by rays and tested for overlap in world space.
using System;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 direction = ray.direction.normalized;
			float d;
			Vector3 normal;
			if (!intersect(ray.origin, direction, out d, out normal) || d > distance) return false;
			hitInfo = new RaycastHit { point = ray.origin + direction * d, normal = normal, distance = d, collider = this };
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
		internal virtual bool intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal) {
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}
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

		internal override bool intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal) {
			distance = 0f;
			normal = Vector3.zero;
			Vector3 c = worldCenter;
			float r = worldRadius;
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, direction);
			float outside = m.sqrMagnitude - r * r;
			if (outside <= 0f || b > 0f) return false;
			float disc = b * b - outside;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (origin + direction * distance - c).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

		// world vectors from the centre to the middle of the +x, +y and +z faces
		internal Vector3[] worldHalfAxes {
			get {
				Vector3 c = worldCenter;
				return new[] {
					transform.TransformPoint(center + new Vector3(size.x / 2f, 0f, 0f)) - c,
					transform.TransformPoint(center + new Vector3(0f, size.y / 2f, 0f)) - c,
					transform.TransformPoint(center + new Vector3(0f, 0f, size.z / 2f)) - c
				};
			}
		}

		internal Vector3 closestPoint(Vector3 point) {
			Vector3 p = transform.InverseTransformPoint(point);
			Vector3 min = center - size / 2f, max = center + size / 2f;
			p = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
			return transform.TransformPoint(p);
		}

		// slab test in the box's own space, where one unit of the ray's parameter is still one world unit
		internal override bool intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal) {
			distance = 0f;
			normal = Vector3.zero;
			Vector3 lo = transform.InverseTransformPoint(origin);
			Vector3 ld = transform.InverseTransformPoint(origin + direction) - lo;
			float[] o = { lo.x, lo.y, lo.z }, d = { ld.x, ld.y, ld.z };
			float[] min = { center.x - size.x / 2f, center.y - size.y / 2f, center.z - size.z / 2f };
			float[] max = { center.x + size.x / 2f, center.y + size.y / 2f, center.z + size.z / 2f };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			for (int k = 0; k < 3; k++) {
				if (Math.Abs(d[k]) < 1e-9f) {
					if (o[k] < min[k] || o[k] > max[k]) return false;
					continue;
				}
				float t1 = (min[k] - o[k]) / d[k], t2 = (max[k] - o[k]) / d[k];
				if (Math.Min(t1, t2) > near) {
					near = Math.Min(t1, t2);
					axis = k;
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (axis < 0 || near < 0f || near > far) return false;
			float[] n = new float[3];
			n[axis] = d[axis] > 0f ? -1f : 1f;
			distance = near;
			normal = transform.TransformDirection(new Vector3(n[0], n[1], n[2])).normalized;
			return true;
		}
	}
}
