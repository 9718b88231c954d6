/*
 * Each late frame, places this object on the HUD camera where a fixed world point appears through
 * the world camera, and hides its renderers when the point is not in front.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	public Camera hudCamera;
	public Camera worldCamera;
	public Vector3 positionInWorld;
	
	void LateUpdate() {
		Vector3 screenPoint = worldCamera.WorldToScreenPoint(positionInWorld);
		bool isInFrontOfCamera = screenPoint.z > worldCamera.nearClipPlane;
		
		//SET VISIBLE IF IS IN FRONT OF CAM
		foreach(Renderer renderer in gameObject.enumComponentsDeep<Renderer>()) {
			renderer.enabled = isInFrontOfCamera;
		}
		
		// Keeps the screen x and y but uses the HUD camera's near value as depth.
		screenPoint.z = hudCamera.near;
		
		transform.position = hudCamera.ScreenToWorldPoint(screenPoint);
	}	
}
