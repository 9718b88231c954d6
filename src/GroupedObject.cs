/*
 * Registers its object in the named group at start and leaves all groups when destroyed.
 */
using UnityEngine;

public class GroupedObject : MonoBehaviour {
	public string groupName;
	void Start() {
		GameObjectGroups.instance.addToGroup(groupName, gameObject);
	}
	
	void OnDestroy() {
		if (GameObjectGroups.instanceIsNotNull()) {
		 	GameObjectGroups.instance.removeFromAllGroups(gameObject);
		}
	}
}
