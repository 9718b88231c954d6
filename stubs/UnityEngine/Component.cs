// Stand-in for Unity's Component and Behaviour: the owner object, lookups and messages forwarded to it, enabled.
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject gameObjectRaw;

		public GameObject gameObject { get { return gameObjectRaw; } }
		public Transform transform { get { return gameObjectRaw.transform; } }

		public string tag {
			get { return gameObjectRaw.tag; }
			set { gameObjectRaw.tag = value; }
		}

		public T GetComponent<T>() { return gameObjectRaw.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObjectRaw.GetComponent(type); }

		public void SendMessage(string methodName) { gameObjectRaw.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectRaw.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, value, options); }

		public void SendMessageUpwards(string methodName) { gameObjectRaw.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { gameObjectRaw.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { gameObjectRaw.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObjectRaw.SendMessageUpwards(methodName, value, options); }

		public Renderer renderer { get { return gameObjectRaw.renderer; } }
		public Collider collider { get { return gameObjectRaw.collider; } }
		public Camera camera { get { return gameObjectRaw.camera; } }
		public Rigidbody rigidbody { get { return gameObjectRaw.rigidbody; } }
		public ParticleSystem particleSystem { get { return gameObjectRaw.particleSystem; } }
	}

	public class Behaviour : Component {
		internal bool enabledRaw = true;

		public bool enabled {
			get { return enabledRaw; }
			set {
				if (enabledRaw == value) return;
				enabledRaw = value;
				if (this is MonoBehaviour b) b.refresh();
			}
		}
	}
}
