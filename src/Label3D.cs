/*
 * Shows a floating text label that rises, fades and turns to face the main camera, then removes
 * itself after two seconds.
 */
using UnityEngine;
public class Label3D : MonoBehaviour {
	public string text = "text";
	public Color color = Color.white;

	void Start() {
		// Destruction is scheduled first; text and color go on the first child, which must carry a
		// TextMesh and a renderer.
		Object.Destroy (gameObject, 2f);
		gameObject.transform.GetChild (0).gameObject.GetComponent<TextMesh> ().text = text;
		gameObject.transform.GetChild (0).renderer.material.color = color;
	}

	void FixedUpdate() {
		// With a 0.02 s fixed step, the label climbs 15 units and loses 0.5 alpha over its two
		// seconds.
		Vector3 v = gameObject.transform.position;
		v.y += 0.15f;
		gameObject.transform.position = v;
		Color c = gameObject.transform.GetChild(0).renderer.material.color;
		c.a -= 0.005f;
		gameObject.transform.GetChild(0).renderer.material.color = c;
		gameObject.transform.LookAt(Camera.main.transform.position);
		// LookAt points the forward axis at the camera, and the extra 180-degree yaw turns the
		// text's face toward it.
		gameObject.transform.rotation = gameObject.transform.rotation * Quaternion.Euler(0,180,0);
	}

	public static void spawnLabelAt (string text, Vector3 position) {
		var label		 = (GameObject) Instantiate(Resources.Load("Pref/PrefLabel3D"));
		label.transform.position = position;
		// Set right after Instantiate and before Start runs, so Start applies this text.
		label.GetComponent <Label3D>().text = text;
	}
}
