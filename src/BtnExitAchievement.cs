/*
 * On a click whose raycast through targetCamera hits this object, fades to black, then loads
 * Data.instance.nextLevel if one is queued, otherwise the main menu.
 */
using UnityEngine;

public class BtnExitAchievement : MonoBehaviour {
    public Camera targetCamera;
    bool exitButtonAlreadyPressed = false;

    void Update () {
        if (Input.GetMouseButtonDown(0)) { 
            Debug.Log("Press");
            Ray ray = targetCamera.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000)) {
                Debug.Log("Hit");
                if (hit.collider.gameObject != gameObject)
                    return;

                if (exitButtonAlreadyPressed)
                    return;
                // Set before the fade starts so repeated clicks cannot begin a second fade or
                // load.
                exitButtonAlreadyPressed = true;

                BlackFade.run(true, delegate {
                    if (Data.instance.nextLevel != null) {
                        string level = Data.instance.nextLevel;
                        // Cleared first so the queued level is used only once.
                        Data.instance.nextLevel = null;
                        SceneLoader.loadLevel(level);
                    } else
                        SceneLoader.loadLevel("mainmenu");
                });
			}
		}
	}
}
