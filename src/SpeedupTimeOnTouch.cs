/*
 * Raises the time scale to fastTimeScale while the centre of the screen is touched during a camera
 * lock. It returns the scale to 1 from the last registered callback, or as soon as the lock is
 * lifted.
 */
using UnityEngine;

public class SpeedupTimeOnTouch : MonoBehaviour {
	
	public float fastTimeScale;
	private int inputAreaHandle;

	private const float normalTimeScale = 1.0f;
	
	private bool isSuperFast = false;

	void OnDestroy() {
		if (AreaTouchManager.instance == null)
			return;
		
		AreaTouchManager.instance.unregisterArea (inputAreaHandle);
	}

	private void Start () {
		if(AreaTouchManager.instance == null)
			return;
		
		// This is the middle third of the screen on both axes: 1920x1080 gives x 640, y 360 and a
		// size of 640 by 360.
		var rect = new Rect(Screen.width  * 1.0f / 3.0f, Screen.height * 1.0f / 3.0f,
							Screen.width  * 1.0f / 3.0f, Screen.height * 1.0f / 3.0f);
		
		inputAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea (Hud2.INPUT_GAME, rect, (touch) => {
			// Only speeds up while the camera is locked; at other times the touch does nothing.
			if(Data.instance.cameraLocked) {
				Debug.Log("super fast mode ON");
				isSuperFast    = true;
				Time.timeScale = fastTimeScale;
			}
		}, (touch) => {
		}, (touch) => {},
		(touch) => {
			isSuperFast      = false;
			Debug.Log("super fast mode OFF");
			Time.timeScale = normalTimeScale;
		});
	}
	
	// Update is called once per frame
	void Update () {
		// Catches the lock ending while time is sped up, so fast time does not carry into free
		// play.
		if (isSuperFast && !Data.instance.cameraLocked)
		{
			isSuperFast      = false;
			Debug.Log("super fast mode OFF");
			Time.timeScale = normalTimeScale;
		}
	}
}
