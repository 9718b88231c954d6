/*
 * Launches MC_Ralrerio at Start, keeps this object across scene loads and subscribes handlers to
 * its static events. Connect and disconnect flip isRalrerioMode, the GIROSCOPE preference and the
 * keyboard; command events start and release weapon fire.
 */
using UnityEngine;

using XpMCT;
using XpHMT;
using XpEV;
using XpUM;
using XpVAR;

public class RalrerioHelper : MonoBehaviour {
	/// <summary>
	/// Nothing in this class assigns these statics, so every handler checks them for null.
	/// </summary>
	public static Weapon weapon;
	public static Navigation navigation;

	public static bool isRalrerioMode = false;
	// Use this for initialization
	void Start () {
		MC_Ralrerio.Launch();
		DontDestroyOnLoad(gameObject);
		MC_Ralrerio.controllerConnectedEvent += this.controllerConnectedEvent;
		MC_Ralrerio.controllerDisconnectedEvent += this.controllerDisconnectedEvent;
		MC_Ralrerio.userCommandBeginEvent += this.userCommandBeginEvent;
		MC_Ralrerio.userCommandEndEvent += this.userCommandEndEvent;
	}
	
	private void controllerConnectedEvent()
	{
		Debug.Log("Ralrerio connected");
		isRalrerioMode = true;
		UserPrefs.setValue(UserPrefs.Field.GIROSCOPE, true);

		if (navigation != null) {
			navigation.toggleKeyboard(false);
		}
	}
	
	private  void controllerDisconnectedEvent()
	{
		Debug.Log("Ralrerio disconnected");
		isRalrerioMode = false;
		UserPrefs.setValue(UserPrefs.Field.GIROSCOPE, false);

		if (navigation != null) {
			navigation.toggleKeyboard(true);
		}
	}
	
	private  void userCommandBeginEvent(string command)
	{
		// The command string is ignored, so any command starts firing, but only while player
		// control is active.
		if (weapon != null && navigation != null && navigation.isPlayerControlActive)
			weapon.fireStart();
	}
	
	private  void userCommandEndEvent(string command)
	{
		// Release is not gated on player control, so firing still stops if control was lost
		// mid-shot.
		if (weapon != null) {
			weapon.fireReleased();
		}
	}
}
