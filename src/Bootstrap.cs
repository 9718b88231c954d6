/*
 * Sets default user prefs on first launch, and in TEST_MODE keeps itself across scenes and forces
 * level 7. It then loads the main menu.
 */
using UnityEngine;

public class Bootstrap : MonoBehaviour {
	public static bool LITE;
	public static bool TEST_MODE = true;
	
	void Start () {
		if (!UserPrefs.getBool (UserPrefs.Field.SETUP)) {
			Debug.Log("Game started first time");
			UserPrefs.setupDefault ();
		}
		
		// Cheat
		if (TEST_MODE) {
            DontDestroyOnLoad(gameObject);
			UserPrefs.setValue(UserPrefs.Field.LEVEL, 7);
		}
		
		Application.LoadLevel ("mainmenu");
	}
}
