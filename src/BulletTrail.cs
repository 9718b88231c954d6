/*
 * Bullet trail that starts at PrefCamera's position, at the child camera's local height. It moves
 * one unit along the camera's forward direction each physics step and is destroyed after one
 * second.
 */
using UnityEngine;

public class BulletTrail : MonoBehaviour {
	Vector3 _direction;
	
	void Start () {
        var startPosition = GameObject.Find("PrefCamera").transform.position;
        startPosition.y = GameObject.Find("PrefCamera/Camera").transform.localPosition.y;
		transform.position = startPosition;
		
		Destroy(gameObject, 1);
		
		_direction = GameObject.Find("PrefCamera/Camera").transform.TransformDirection(Vector3.forward);
	}
	
	void FixedUpdate () {
		Vector3 position = transform.localPosition;
		position += _direction;
		transform.localPosition = position;
	}
}
