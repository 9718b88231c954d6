/*
 * Rocks the object about the left axis toward a random angle within plus or minus angle degrees,
 * at speed degrees per second. After shakeCount targets it removes itself. Each target is relative
 * to the rotation already reached.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	public float angle = 3;
	public float speed = 50;
	public int shakeCount = 5;
	
	private Quaternion rotationDestination;
	
	// Use this for initialization
	void Start () {
		shake();
	}

	void shake(){
		Quaternion rot = Quaternion.AngleAxis(RandomHelper.next(-1f, 1f) * angle, Vector3.left);
		rotationDestination = transform.rotation * rot;
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.RotateTowards(transform.rotation, rotationDestination, Time.deltaTime*speed);
		if(transform.rotation == rotationDestination){
			shakeCount--;
			if(shakeCount>0){
				shake();
			}else{
				Destroy(this);
			}
		}
	}
}
