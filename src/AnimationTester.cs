/*
 * Debug overlay with a RESET button that reloads the current level and a column of buttons for
 * actions registered through addTrigger. When a Zombie shares the object, it adds buttons that
 * hide the zombie's mesh parts by collider name or by submesh index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimationTester : MonoBehaviour {
	Dictionary<string, Action> triggers = new Dictionary<string, Action>();

	public void addTrigger(string name, Action action) {
		// Registering an existing name replaces its action rather than adding a second button.
		triggers[name] = action;
	}
	
	void OnGUI() {
		if (GUI.Button(new Rect(Screen.width / 2f - 70, 10, 140, 30), "RESET"))
			Application.LoadLevel(Application.loadedLevel);
		
		Rect rectangle = new Rect(10, 10, 180, 30);
		
		foreach (KeyValuePair<string, Action> pair in triggers) {
			if (GUI.Button(rectangle, pair.Key))
				pair.Value();
			// Stacks the buttons by moving the rectangle down one height per entry.
			rectangle.y += rectangle.height;
		}

		Zombie zombie = GetComponent<Zombie>();
		if ((zombie != null)) {
			rectangle = new Rect(Screen.width - 240, 10, 180, 30);	

			// Hide based on name
			foreach (KeyValuePair<string, Zombie.DamageZone> pair in Zombie.colliderNameDamageZone) {
				string colliderName = pair.Key;
				Zombie.DamageZone dz = pair.Value;

				if (GUI.Button(rectangle, String.Format("{0} ({1})", colliderName, dz.hideOnHit)))
					zombie.hideMeshPart(colliderName);
                rectangle.y += rectangle.height;
            }

			// Hide based on index
			Rect rectangle2 = new Rect(Screen.width - 45, 10, 40, 30);
			// Assumes the zombie's hierarchy holds a SkinnedMeshRenderer; one button is drawn per
			// submesh of its shared mesh.
			SkinnedMeshRenderer targetRenderer = zombie.gameObject.findComponentDeep<SkinnedMeshRenderer>();

			int meshPartCount = targetRenderer.sharedMesh.subMeshCount;
			for (int i = 0; i < meshPartCount; i++) {
				if (GUI.Button(rectangle2, String.Format("{0}", i)))
					zombie.hideMeshPart(i);
				rectangle2.y += rectangle2.height;
			}
		}
    }
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
