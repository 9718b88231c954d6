// Stand-in for Unity's Object: names, "destroyed equals null", Destroy, Instantiate (deep copy with remapped references), DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Treats a destroyed object as equal to null and as false. Instantiate is built from a
	/// reflective deep copy: cloneTree rebuilds the hierarchy and records each source object
	/// against its copy. copyFields then copies the fields through that map, so references inside
	/// the copied tree point at the copies.
	/// </summary>
	public class Object {
		internal string objName = "";
		internal bool destroyed;

		public string name {
			get { return this is Component c ? c.gameObject.objName : objName; }
			set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public override bool Equals(object other) {
			if (other == null) return destroyed;
			return other is Object o && this == o;
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) {
			if ((object)obj == null) return;
			Engine.scheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { Engine.destroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) {
			(target as GameObject ?? ((Component)target).gameObject).keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type) {
			var result = new List<Object>();
			// Only components are searched, so asking for GameObject gives an empty array here,
			// unlike Unity, which returns the active GameObjects.
			foreach (GameObject g in Engine.objects) {
				if (g.destroyed || !g.inScene || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					if (type.IsInstanceOfType(c)) result.Add(c);
				}
			}
			return result.ToArray();
		}

		public static Object Instantiate(Object original) {
			return instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return instantiate(original, true, position, rotation);
		}

		static Object instantiate(Object original, bool place, Vector3 position, Quaternion rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component>();
			GameObject copy = cloneTree(source, map, pairs);
			Transform t = copy.transform, s = source.transform;
			t.localPositionRaw = place ? position : s.position;
			t.localRotationRaw = place ? rotation : s.rotation;
			t.localScaleRaw = s.worldScale();
			copy.objName = source.objName + "(Clone)";
			foreach (Component from in pairs) copyFields(from, (Component)map[from], map);
			copy.refreshTree();
			return (Object)map[original];
		}

		static GameObject cloneTree(GameObject g, Dictionary<object, object> map, List<Component> pairs) {
			var c = new GameObject(g.objName);
			c.tag = g.tag;
			c.layer = g.layer;
			c.activeRaw = g.activeRaw;
			map[g] = c;
			map[g.transform] = c.transform;
			c.transform.localPositionRaw = g.transform.localPositionRaw;
			c.transform.localRotationRaw = g.transform.localRotationRaw;
			c.transform.localScaleRaw = g.transform.localScaleRaw;
			foreach (Component comp in g.components) {
				if (comp is Transform) continue;
				var n = (Component)Activator.CreateInstance(comp.GetType(), true);
				c.attach(n);
				map[comp] = n;
				pairs.Add(comp);
			}
			foreach (Transform child in g.transform.children) {
				GameObject cc = cloneTree(child.gameObject, map, pairs);
				cc.transform.attachTo(c.transform);
			}
			return c;
		}

		// Script fields (private ones too) are copied when Unity could serialize their type; the others keep what the new script made. Engine components are copied whole.
		static void copyFields(Component from, Component to, Dictionary<object, object> map) {
			if (from is Behaviour b) ((Behaviour)to).enabledRaw = b.enabledRaw;
			bool script = from is MonoBehaviour;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (script && !serializable(f.FieldType)) continue;
					f.SetValue(to, copyValue(f.GetValue(from), map));
				}
			}
		}

		/// <summary>
		/// A custom class marked Serializable outside UnityEngine counts as not serializable here,
		/// so its field keeps the new script's value, unlike Unity, which copies it; readonly
		/// fields are copied here, which Unity's serializer skips.
		/// </summary>
		static bool serializable(Type t) {
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
			return t.Namespace == "UnityEngine";
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object copyValue(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsValueType) {
				copyFieldsOf(t, v, v, map);
				return v;
			}
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a) {
				var n = (Array)a.Clone();
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(copyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list) {
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in list) n.Add(copyValue(e, map));
				return n;
			}
			object c = memberwiseClone.Invoke(v, null);
			map[v] = c;
			copyFieldsOf(t, v, c, map);
			return c;
		}

		static void copyFieldsOf(Type t, object from, object to, Dictionary<object, object> map) {
			for (; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
					f.SetValue(to, copyValue(f.GetValue(from), map));
				}
			}
		}
	}
}
