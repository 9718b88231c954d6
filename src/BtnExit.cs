using UnityEngine;

public class BtnExit : MonoBehaviour {
	bool _exiting;

    void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000)) {
                if (hit.collider.gameObject != gameObject || _exiting)
                    return;

                // Fades to black first, and loads the main menu only once the fade calls back; a
                // second click meanwhile is ignored.
                _exiting = true;
                BlackFade.run(true, delegate {
                    SceneLoader.loadLevel("mainmenu");
                });
			}
		}
	}
}
