// Stand-in for Unity's Transform: local pose, world pose through the parent chain, children, rotations.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Stores only local position, rotation and scale. World values are worked out on every read by
	/// walking up the parent chain, and setting them converts back to local values through the
	/// parent.
	/// </summary>
	public class Transform : Component {
		internal Vector3 localPositionRaw = Vector3.zero;
		internal Quaternion localRotationRaw = Quaternion.identity;
		internal Vector3 localScaleRaw = Vector3.one;
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition {
			get { return localPositionRaw; }
			set { localPositionRaw = value; }
		}

		public Quaternion localRotation {
			get { return localRotationRaw; }
			set { localRotationRaw = value; }
		}

		public Vector3 localScale {
			get { return localScaleRaw; }
			set { localScaleRaw = value; }
		}

		public Vector3 position {
			get { return parentRaw == null ? localPositionRaw : parentRaw.TransformPoint(localPositionRaw); }
			set { localPositionRaw = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentRaw == null ? localRotationRaw : parentRaw.rotation * localRotationRaw; }
			set { localRotationRaw = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotationRaw.eulerAngles; }
			set { localRotationRaw = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Componentwise, as Unity's lossyScale.
		internal Vector3 worldScale() {
			return parentRaw == null ? localScaleRaw : Vector3.Scale(parentRaw.worldScale(), localScaleRaw);
		}

		internal Transform rootRaw {
			get {
				Transform t = this;
				while (t.parentRaw != null) t = t.parentRaw;
				return t;
			}
		}

		// Setting keeps the world pose.
		public Transform parent {
			get { return parentRaw; }
			set {
				if (value == parentRaw) return;
				Vector3 p = position, s = worldScale();
				Quaternion r = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				attachTo(value);
				position = p;
				rotation = r;
				localScaleRaw = value == null ? s : divide(s, value.worldScale());
				if (wasActive != gameObject.activeInHierarchy) gameObject.refreshTree();
			}
		}

		internal void attachTo(Transform newParent) {
			if (parentRaw != null) parentRaw.children.Remove(this);
			parentRaw = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		static float divide(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 divide(Vector3 a, Vector3 b) { return new Vector3(divide(a.x, b.x), divide(a.y, b.y), divide(a.z, b.z)); }

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// Inactive children too; "a/b" walks down by names.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) continue;
				t = t.children.Find(c => c.gameObject.objName == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPositionRaw + localRotationRaw * Vector3.Scale(localScaleRaw, point);
			return parentRaw == null ? p : parentRaw.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = parentRaw == null ? point : parentRaw.InverseTransformPoint(point);
			return divide(Quaternion.Inverse(localRotationRaw) * (p - localPositionRaw), localScaleRaw);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		// Self space: about the object's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRotationRaw = localRotationRaw * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// The old form: about a world axis through the object's own position.
		public void RotateAround(Vector3 axis, float angle) {
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}
}
