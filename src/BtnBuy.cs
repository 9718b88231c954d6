/*
 * On a left click, raycasts from the main camera up to 1000 units. Only if the first hit is this
 * object's collider does it open the store page: Google Play on Android, the App Store otherwise.
 */
using UnityEngine;

public class BtnBuy : MonoBehaviour {
    void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000)) {
                if (hit.collider.gameObject != gameObject)
                    return;

                // Open store
                if (Application.platform == RuntimePlatform.Android) {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=GOOGLE_PLAY_APP_ID");
                }
                else {
                    Application.OpenURL("https://itunes.apple.com/us/app/idAPP_STORE_ID");
                }
			}
		}
	}
}
