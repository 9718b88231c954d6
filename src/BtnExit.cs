using UnityEngine;

public class BtnExit : MonoBehaviour {
    void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000)) {
                if (hit.collider.gameObject != gameObject)
                    return;

                // Fades to black first, and loads the main menu only once the fade calls back.
                BlackFade.run(true, delegate {
                    SceneLoader.loadLevel("mainmenu");
                });
			}
		}
	}
}
