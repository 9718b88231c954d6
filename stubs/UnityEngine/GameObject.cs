// Stand-in for Unity's GameObject: components, activation, Find, SendMessage and the old shortcut properties.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeRaw = true;
		internal bool asset;
		internal bool keepOnLoad;
		readonly Transform _transform;

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws for a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; }
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			objName = name;
			tag = "Untagged";
			_transform = new Transform();
			_transform.gameObjectRaw = this;
			components.Add(_transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeRaw; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = _transform; t != null; t = t.parentRaw) if (!t.gameObject.activeRaw) return false;
				return true;
			}
		}

		internal bool inScene { get { return !destroyed && !_transform.rootRaw.gameObject.asset; } }

		public void SetActive(bool value) {
			if (activeRaw == value) return;
			activeRaw = value;
			refreshTree();
		}

		internal void refreshTree() {
			refresh();
			foreach (Transform child in _transform.children.ToArray()) child.gameObject.refreshTree();
		}

		internal void refresh() {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b) b.refresh();
			}
		}

		internal void collectTree(List<GameObject> into) {
			into.Add(this);
			foreach (Transform child in _transform.children) child.gameObject.collectTree(into);
		}

		internal void attach(Component c) {
			c.gameObjectRaw = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			// An abstract kind (Collider) can't be added: one of its kinds must be.
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				// Only the first type a RequireComponent names is added; Unity also adds the
				// second and third.
				Type t = r.m_Type0;
				if (!t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			attach(c);
			if (c is MonoBehaviour b) b.refresh();
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			var found = new List<T>();
			foreach (Component c in components) {
				if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		// Active scene objects only; "a/b" walks down from any object named a, "/a/b" from a root.
		public static GameObject Find(string name) {
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Engine.objects) {
				if (g.destroyed || g.objName != parts[0] || !g.inScene || !g.activeInHierarchy) continue;
				if (name.StartsWith("/") && g._transform.parentRaw != null) continue;
				if (parts.Length == 1) return g;
				Transform t = g._transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!deliver(methodName, value) && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			for (Transform t = _transform; t != null; t = t.parentRaw) {
				if (t.gameObject.deliver(methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		bool deliver(string methodName, object value) {
			if (destroyed || !activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed && b.receive(methodName, value)) received = true;
			}
			return received;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
