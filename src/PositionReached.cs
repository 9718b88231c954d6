/*
 * Sends onReachedMethodName upward once, on the first frame this object is within reachDistance of
 * destination. The check compares squared distances to avoid a square root.
 */
using UnityEngine;

public class PositionReached : MonoBehaviour {

	public float reachDistance = 0.1f;
	public string onReachedMethodName;
	public Vector3 destination;
	public bool triggered;

	void Update () {
		if(!triggered) {
			float d = (transform.position - destination).sqrMagnitude;
			float dMax = reachDistance * reachDistance;
			if(d < dMax) {
				if(onReachedMethodName != null && onReachedMethodName.Length > 0) {
					SendMessageUpwards(onReachedMethodName);
				}
				triggered = true;
			}
		}
	}
}
