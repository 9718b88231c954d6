/*
 * Keeps a lazily created singleton registry that maps group names to sets of GameObjects, so
 * scripts can add, remove, count and enumerate members and their components by name. Every lookup
 * goes through getGroup, which creates an empty set for an unknown name, and the singleton
 * reference is cleared when its object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameObjectGroups : MonoBehaviour {
	//singleton
	private static GameObjectGroups _instance;
	/// <summary>
	/// First access creates a new object named GameObjectGroups to host the component.
	/// </summary>
	public static GameObjectGroups instance {
		get {
			if (_instance == null) {
				GameObject gameObject = new GameObject();
				gameObject.name = "GameObjectGroups";
				_instance = gameObject.AddComponent<GameObjectGroups>();
			}
			return _instance;
		}
	}
	
	public static bool instanceIsNotNull() {
		return _instance != null;
	}
	
	Dictionary<string, HashSet<GameObject>> groups = new Dictionary<string, HashSet<GameObject>>();
	HashSet<GameObject> getGroup(string groupName) {
		if (!groups.ContainsKey(groupName)) {
			groups[groupName] = new HashSet<GameObject>();
		}
		return groups[groupName];
	}
	
	public void addToGroup(string groupName, GameObject o) {
		HashSet<GameObject> group = getGroup(groupName);
		
		group.Add(o);
	}
	
	public void removeFromGroup(string groupName, GameObject o) {
		getGroup(groupName).Remove(o);
	}
	
	public void removeFromAllGroups(GameObject o) {
		// Iterating Keys while removing works because getGroup adds only missing names, and every
		// name here already exists.
		foreach(string groupName in groups.Keys) {
			removeFromGroup(groupName, o);	
		}
	}
	
	public int countComponentsInGroup<T>(string groupName) where T: Component {
		return getComponentsInGroup<T>(groupName).Count();
	}
	
	public IEnumerable<T> getComponentsInGroup<T>(string groupName) where T: Component {
		foreach(GameObject o in getGroup(groupName)) {
			T component = o.GetComponent<T>();
			if (component != null) {
				yield return component;	
			}
		}
	}
	
	public IEnumerable<GameObject> getObjectsInGroup(string groupName) {
		HashSet<GameObject> group = getGroup(groupName);
		return group.AsEnumerable();
	}
	
	public int countObjectsInGroup(string groupName) {
		return getGroup(groupName).Count;
	}
	
	void OnDestroy() {
		_instance = null;
	}
}
