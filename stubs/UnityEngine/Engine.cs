// Stand-in for Unity's player loop and scene (Unity has no such class): the frame loop, the world's objects, scenes, assets and resources, for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Engine {
		const float frameTime = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<WWW> downloads = new List<WWW>();
		internal static readonly List<AsyncOperation> levelLoads = new List<AsyncOperation>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilds = new List<Action>();
		static int pendingLevel = -1;
		static AsyncOperation pendingOperation;
		internal static int loadedLevel;
		// stand-in: the error that downloads started from now on end with; null, they succeed.
		public static string downloadError;
		const double EPSILON = 1e-6;

		internal sealed class Invocation {
			public MonoBehaviour owner;
			public string method;
			public double due;
			public bool repeat;
			public float rate;
		}

		// stand-in: runs one frame.
		public static void step() {
			Time.frameCount++;
			// Each frame advances time by a fixed 1/30 s scaled by Time.timeScale, while Unity
			// measures the real time between frames.
			Time.delta = frameTime * Time.timeScale;
			Time.now += Time.delta;
			EngineHooks.beginFrame();
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && !b.started) {
					b.started = true;
					b.call(MonoBehaviour.START);
				}
			}
			Time.inFixed = true;
			while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + EPSILON) {
				Time.fixedNow += Time.fixedDeltaTime;
				run(MonoBehaviour.FIXED_UPDATE);
				EngineHooks.afterFixedStep();
			}
			Time.inFixed = false;
			run(MonoBehaviour.UPDATE);
			advanceLoads();
			resumeCoroutines();
			runInvokes();
			run(MonoBehaviour.LATE_UPDATE);
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				// OnGUI runs once per behaviour per frame here; Unity calls it several times a
				// frame, once for each GUI event such as layout and repaint.
				if (b.live && b.started && b.has(MonoBehaviour.ON_GUI)) {
					EngineHooks.beforeOnGUI();
					b.call(MonoBehaviour.ON_GUI);
				}
			}
			endOfFrame();
		}

		// stand-in: runs n frames.
		public static void step(int frames) {
			for (int i = 0; i < frames; i++) step();
		}

		static void run(int callback) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && b.started) b.call(callback);
			}
		}

		static void endOfFrame() {
			for (int pass = 0; pass < 100; pass++) {
				List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(e => e.Value <= Time.now + EPSILON);
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(e => e.Value <= Time.now + EPSILON);
				foreach (var e in due) destroyNow(e.Key);
			}
			if (pendingLevel >= 0) loadLevelNow();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		// stand-in: destroys everything (callbacks of scene objects included), forgets scenes, assets and resources, and starts time again.
		public static void reset() {
			for (int pass = 0; pass < 3 && objects.Count > 0; pass++) {
				foreach (GameObject g in objects.ToArray()) {
					if (g.transform.parentRaw == null) destroyNow(g);
				}
				objects.RemoveAll(g => g.destroyed);
			}
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			downloads.Clear();
			levelLoads.Clear();
			resources.Clear();
			destroyQueue.Clear();
			sceneNames.Clear();
			sceneBuilds.Clear();
			pendingLevel = -1;
			pendingOperation = null;
			loadedLevel = 0;
			downloadError = null;
			Time.reset();
			Application.reset();
			EngineHooks.reset();
		}

		// stand-in: a scene by name, its index the order of registration; build() makes what the scene holds when it loads.
		public static void registerScene(string name, Action build) {
			int index = sceneNames.IndexOf(name);
			if (index >= 0) {
				sceneBuilds[index] = build;
			} else {
				sceneNames.Add(name);
				sceneBuilds.Add(build);
			}
		}

		// stand-in: makes an object a prefab asset: outside the scene, no callbacks, not found; its copies are scene objects.
		public static void makeAsset(GameObject gameObject) {
			gameObject.asset = true;
			var tree = new List<GameObject>();
			gameObject.collectTree(tree);
			foreach (GameObject g in tree) {
				foreach (Component c in g.components) {
					if (c is MonoBehaviour b) {
						b.live = false;
						stopCoroutines(b, null);
					}
				}
			}
		}

		// stand-in: what Resources.Load(path) gives; a GameObject becomes an asset.
		public static void registerResource(string path, Object obj) {
			if (obj is GameObject g) makeAsset(g);
			resources[path] = obj;
		}

		internal static void logException(Exception e) {
			Debug.LogException(e);
		}

		internal static void scheduleDestroy(Object obj, float delay) {
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
		}

		internal static void destroyNow(Object obj) {
			if (obj == null) return;
			if (obj is GameObject root) {
				var tree = new List<GameObject>();
				root.collectTree(tree);
				if (root.inScene) {
					foreach (GameObject g in tree) {
						foreach (Component c in g.components.ToArray()) {
							if (c is MonoBehaviour b && b.live) {
								b.live = false;
								b.call(MonoBehaviour.ON_DISABLE);
							}
						}
					}
					foreach (GameObject g in tree) {
						foreach (Component c in g.components.ToArray()) {
							if (c is MonoBehaviour b && b.awoken && !b.destroyed) b.call(MonoBehaviour.ON_DESTROY);
						}
					}
				}
				root.transform.attachTo(null);
				foreach (GameObject g in tree) {
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
			} else {
				var component = (Component)obj;
				if (component is MonoBehaviour b && component.gameObject.inScene) {
					if (b.live) {
						b.live = false;
						b.call(MonoBehaviour.ON_DISABLE);
					}
					if (b.awoken) b.call(MonoBehaviour.ON_DESTROY);
				}
				component.gameObject.components.Remove(component);
				component.destroyed = true;
			}
		}

		internal static int sceneIndex(string name) { return sceneNames.IndexOf(name); }

		internal static bool validLevel(int index, string name) {
			if (index >= 0 && index < sceneNames.Count) return true;
			Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		internal static void requestLevel(int index, AsyncOperation operation) {
			pendingLevel = index;
			pendingOperation = operation;
		}

		// Everything but DontDestroyOnLoad objects goes, the scene is built, then OnLevelWasLoaded.
		static void loadLevelNow() {
			int index = pendingLevel;
			AsyncOperation operation = pendingOperation;
			pendingLevel = -1;
			pendingOperation = null;
			foreach (GameObject g in objects.ToArray()) {
				if (!g.destroyed && g.transform.parentRaw == null && !g.keepOnLoad && !g.asset) destroyNow(g);
			}
			loadedLevel = index;
			sceneBuilds[index]();
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy) b.call(MonoBehaviour.ON_LEVEL_WAS_LOADED, index);
			}
			if (operation != null) {
				operation.progress = 1f;
				operation.isDone = true;
			}
		}

		// Downloads run to done over four frames; a level loads asynchronously over three, then at the frame's end.
		static void advanceLoads() {
			foreach (WWW w in downloads.ToArray()) {
				if (w.progress >= 1f) {
					w.isDone = true;
					downloads.Remove(w);
				} else {
					w.progress = Math.Min(1f, w.progress + 0.25f);
				}
			}
			foreach (AsyncOperation op in levelLoads.ToArray()) {
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (op.progress >= 0.9f) {
					levelLoads.Remove(op);
					requestLevel(op.level, op);
				}
			}
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			advance(co);
			return co;
		}

		internal static void stopCoroutines(MonoBehaviour owner, string methodName) {
			foreach (Coroutine co in coroutines) {
				if (co.owner == owner && (methodName == null || co.methodName == methodName)) co.done = true;
			}
		}

		// Runs the routine to its next yield; a finished coroutine resumes the one waiting for it at once.
		static void advance(Coroutine co) {
			while (true) {
				if (co.done) return;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					return;
				}
				bool more;
				try {
					more = co.routine.MoveNext();
				} catch (Exception e) {
					logException(e);
					more = false;
				}
				if (co.done) return;
				if (!more) {
					co.done = true;
					Coroutine waiter = co.waiter;
					if (waiter != null && waiter.waitingFor == co) {
						waiter.waitingFor = null;
						waiter.yieldFrame = -1;
						advance(waiter);
					}
					return;
				}
				object yielded = co.routine.Current;
				co.waitingFor = yielded;
				co.yieldFrame = Time.frameCount;
				if (yielded is Coroutine inner && inner != co) {
					if (inner.done) continue;
					inner.waiter = co;
				} else if (yielded is WaitForSeconds wait) {
					co.resumeAt = Time.now + wait.seconds;
				}
				return;
			}
		}

		static void resumeCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					continue;
				}
				object w = co.waitingFor;
				bool ready;
				if (w is Coroutine) ready = false;
				else if (w is WaitForSeconds) ready = Time.frameCount > co.yieldFrame && Time.now + EPSILON >= co.resumeAt;
				else if (w is AsyncOperation op) ready = op.isDone;
				else if (w is WWW www) ready = www.isDone;
				else ready = Time.frameCount > co.yieldFrame;
				if (ready) advance(co);
			}
		}

		static void runInvokes() {
			foreach (Invocation inv in invokes.ToArray()) {
				if (inv.owner.destroyed) {
					invokes.Remove(inv);
					continue;
				}
				if (inv.due > Time.now + EPSILON) continue;
				if (inv.repeat) inv.due += inv.rate;
				else invokes.Remove(inv);
				inv.owner.invokeNow(inv.method);
			}
		}
	}
}
