/*
 * A touch target that reloads or switches the current weapon, depending on a serialized action.
 */
using UnityEngine;



public class WeaponButton : MonoBehaviour {
	public enum WeaponAction {
		RELOAD,
		CHANGE
	}
	
	[SerializeField]
	private WeaponAction action;
	
	private void OnTouchClick (InputLayer.Hit hit) {
		// Does nothing when no Weapon instance exists; CHANGE passes true to change.
		if(Weapon.instance != null && action == WeaponAction.CHANGE)
			Weapon.instance.change(true);
		
		if(Weapon.instance != null && action == WeaponAction.RELOAD)
			Weapon.instance.reloadStart();
	}
}
