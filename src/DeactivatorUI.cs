/*
 * Draws an on-screen column of debug toggle buttons. One button per GameObject in objects flips
 * its active flag, then one button per entry in toggleOtherStuff runs that action. Start fills the
 * dictionary with three actions, each flipping the enabled flag on every loaded instance of one
 * component type.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class DeactivatorUI : MonoBehaviour
{
	public List<GameObject> objects;
	
	public Dictionary<string, Action> toggleOtherStuff = new Dictionary<string, Action>();
	
	public DeactivatorUI() {
	}
	
	private void toggleRenderer<T>() where T:Renderer {
		UnityEngine.Object[] all = FindObjectsOfType(typeof(T));
		// Each component is flipped from its own current state, so a component that was already
		// out of step with the others stays out of step.
		foreach(var o in all) {
			var t = (T)o;
			t.enabled = !t.enabled;
		}
	}
	
	private void toggleBehaviours<T>() where T:Behaviour {
		UnityEngine.Object[] all = FindObjectsOfType(typeof(T));
		foreach(var o in all) {
			var t = (T)o;
			t.enabled = !t.enabled;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		toggleOtherStuff["Zombie"] = delegate { toggleBehaviours<Zombie>(); };
		toggleOtherStuff["FollowPath"] = delegate { toggleBehaviours<FollowPath>(); };
		toggleOtherStuff["SkinnedMeshRenderer"] = delegate { toggleRenderer<SkinnedMeshRenderer>(); };
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnGUI() {
		if(objects !=null && toggleOtherStuff != null) {
			int i = 0;
			float w = 150.0f;
			float h = 25.0f;
			
			foreach(var o in objects) {
				string text = string.Format("{0} ({1})", o.name, (o.activeSelf) ? "X" : "O");
				// Buttons stack 25 px apart from y = 200, and i carries over into the second loop
				// so the action buttons continue below the object buttons; with 3 objects, the
				// first action button sits at y = 275.
				if(GUI.Button(new Rect(100, 200+i * h, w, h), text)) {
					o.SetActive(!o.activeSelf);
				}
				++i;
			}
			
			foreach(var o in toggleOtherStuff) {
				string text = string.Format("{0}", o.Key);
				if(GUI.Button(new Rect(100, 200+i * h, w, h), text)) {
					o.Value();
				}
				++i;
			}
		}
	}
}
