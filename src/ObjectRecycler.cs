using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pools of deactivated objects by tag, made on first use as an object of the current scene (its
/// pools go with the scene's objects).
/// </summary>
public class ObjectRecycler : MonoBehaviour {
	private static ObjectRecycler _instance;

	public static ObjectRecycler instance {
		get {
			if (_instance == null)
				_instance = new GameObject("ObjectRecycler").AddComponent<ObjectRecycler>();
			return _instance;
		}
	}

	private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// A deposited object of the tag, active again, or a new one from the factory. A reused object
	/// gets "Restart" after its caller has set it up, as a new one gets Start.
	/// </summary>
	public GameObject getObject(string tag, System.Func<GameObject> factory) {
		List<GameObject> pool;
		if (pools.TryGetValue(tag, out pool) && pool.Count > 0) {
			var go = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			go.SetActive(true);
			StartCoroutine(coRestart(go));
			return go;
		}
		return factory();
	}

	public void deposit(string tag, GameObject go) {
		if (!pools.ContainsKey(tag))
			pools[tag] = new List<GameObject>();
		// An object hit by several rays in one frame is deposited more than once, but pooled once.
		if (!pools[tag].Contains(go))
			pools[tag].Add(go);
	}

	private IEnumerator coRestart(GameObject go) {
		yield return null;
		go.SendMessage("Restart", SendMessageOptions.DontRequireReceiver);
	}
}
