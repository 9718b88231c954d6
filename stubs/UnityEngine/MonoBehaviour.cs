// Stand-in for Unity's MonoBehaviour: script callbacks found by reflection, messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Finds each script's callbacks once per type by reflection, private and inherited methods
	/// included, and calls them through invoke. That method logs a thrown exception and returns
	/// null rather than passing it on. Awake, OnEnable and OnDisable fire only through refresh.
	/// Coroutines, delayed invokes and message calls are handed to Engine, so their timing rests
	/// there. OnLevelWasLoaded is picked up only with exactly one parameter, and every other
	/// callback only with none.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		internal const int AWAKE = 0, ON_ENABLE = 1, START = 2, FIXED_UPDATE = 3, UPDATE = 4, LATE_UPDATE = 5, ON_GUI = 6, ON_DISABLE = 7, ON_DESTROY = 8, ON_LEVEL_WAS_LOADED = 9;
		static readonly string[] callbackNames = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDisable", "OnDestroy", "OnLevelWasLoaded" };
		static readonly Dictionary<Type, MethodInfo[]> callbackCache = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<(Type, string), List<MethodInfo>> methodCache = new Dictionary<(Type, string), List<MethodInfo>>();
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal readonly MethodInfo[] callbacks;
		internal bool awoken, started, live;

		public MonoBehaviour() {
			Type type = GetType();
			if (!callbackCache.TryGetValue(type, out callbacks)) {
				callbacks = new MethodInfo[callbackNames.Length];
				for (int i = 0; i < callbackNames.Length; i++) {
					foreach (MethodInfo m in methods(type, callbackNames[i])) {
						if (m.GetParameters().Length == (i == ON_LEVEL_WAS_LOADED ? 1 : 0)) {
							callbacks[i] = m;
							break;
						}
					}
				}
				callbackCache[type] = callbacks;
			}
		}

		// Methods of that name, private and inherited ones too, most derived first.
		static List<MethodInfo> methods(Type type, string name) {
			var key = (type, name);
			if (!methodCache.TryGetValue(key, out List<MethodInfo> list)) {
				list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(ALL)) {
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
					}
				}
				methodCache[key] = list;
			}
			return list;
		}

		internal bool has(int callback) { return callbacks[callback] != null; }

		internal void call(int callback, params object[] args) {
			if (callbacks[callback] != null) invoke(callbacks[callback], args.Length == 0 ? null : args);
		}

		object invoke(MethodInfo m, object[] args) {
			try {
				return m.Invoke(this, args);
			} catch (TargetInvocationException e) {
				Engine.logException(e.InnerException);
			} catch (Exception e) {
				Engine.logException(e);
			}
			return null;
		}

		// Awake on first activation, then OnEnable/OnDisable as enabled and activeInHierarchy change.
		internal void refresh() {
			if (destroyed || !gameObject.inScene) return;
			if (!gameObject.activeInHierarchy) Engine.stopCoroutines(this, null);
			if (!awoken && gameObject.activeInHierarchy) {
				awoken = true;
				call(AWAKE);
			}
			bool on = !destroyed && enabledRaw && gameObject.inScene && gameObject.activeInHierarchy;
			if (on && !live) {
				live = true;
				call(ON_ENABLE);
			} else if (!on && live) {
				live = false;
				call(ON_DISABLE);
			}
		}

		internal bool receive(string methodName, object value) {
			List<MethodInfo> found = methods(GetType(), methodName);
			if (found.Count == 0) return false;
			MethodInfo m = found.Find(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				?? found.Find(x => x.GetParameters().Length == 0);
			if (m == null) {
				Debug.LogError("Failed to call function " + methodName + " of class " + GetType().Name + "\nCalling function " + methodName + " with no parameters but the function requires 1.");
				return true;
			}
			object result = invoke(m, m.GetParameters().Length == 0 ? null : new[] { value });
			if (result is IEnumerator routine) StartCoroutine(routine);
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.startCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = methods(GetType(), methodName).Find(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
			return Engine.startCoroutine(this, (IEnumerator)invoke(m, new[] { value }), methodName);
		}

		public void StopCoroutine(string methodName) { Engine.stopCoroutines(this, methodName); }

		public void StopAllCoroutines() { Engine.stopCoroutines(this, null); }

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.now + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.now + time, repeat = true, rate = repeatRate });
		}

		internal void invokeNow(string methodName) {
			invoke(methods(GetType(), methodName).Find(x => x.GetParameters().Length == 0), null);
		}
	}
}
