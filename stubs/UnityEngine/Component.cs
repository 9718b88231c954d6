// Stand-in for Unity's Component and Behaviour: the owner object, lookups and messages forwarded to it, enabled.
namespace UnityEngine {
	public class Component : Object {
		internal GameObject gameObjectRaw;

		public GameObject gameObject { get { return gameObjectRaw; } }
		public Transform transform { get { return gameObjectRaw.transform; } }

		public T GetComponent<T>() { return gameObjectRaw.GetComponent<T>(); }

		public void SendMessage(string methodName, object value) { gameObjectRaw.SendMessage(methodName, value); }
		public void SendMessageUpwards(string methodName) { gameObjectRaw.SendMessageUpwards(methodName); }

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
