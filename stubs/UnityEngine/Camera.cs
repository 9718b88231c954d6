// Stand-in for Unity's Camera: a perspective projection from fieldOfView onto the whole screen (pixels, origin bottom left); nothing is rendered.
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		const float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public float near { get { return nearClipPlane; } }

		public static Camera main {
			get {
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) {
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public float GetScreenHeight() { return Screen.height; }

		// half the view's height and width at one unit in front of the camera
		float halfHeight { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }
		float halfWidth { get { return halfHeight * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float x = (2f * position.x / Screen.width - 1f) * halfWidth;
			float y = (2f * position.y / Screen.height - 1f) * halfHeight;
			return transform.position + transform.rotation * (new Vector3(x, y, 1f) * position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(
				(v.x / (v.z * halfWidth) + 1f) * Screen.width / 2f,
				(v.y / (v.z * halfHeight) + 1f) * Screen.height / 2f,
				v.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, origin - transform.position);
		}
	}
}
