/*
 * Attaches game-wide effects to the static Weapon events: sounds for switching, reloading and
 * firing, and a msgHit message sent up the hierarchy of every hit collider. Handlers are added in
 * OnEnable and removed in OnDisable, so a disabled or destroyed Game stops receiving them.
 */
using UnityEngine;
using System;

public class Game : MonoBehaviour
{
	public Game ()
	{
	}
	
	void Start()
	{
		// The SFX preference controls both fog and the quality level.
		RenderSettings.fog = UserPrefs.getBool(UserPrefs.Field.SFX);
		QualitySettingsHelper.SetQualityByName(UserPrefs.getBool(UserPrefs.Field.SFX) ? "Good" : "Fast");
	}
	
	void OnEnable()
	{
		Weapon.onEventReloadStart += eventReload;
		Weapon.onEventFire += eventFire;
		Weapon.onEventHit += eventHit;
		Weapon.onEventChange += eventChange;
	}
	
	void OnDisable()
	{
		Weapon.onEventReloadStart -= eventReload;
		Weapon.onEventFire -= eventFire;
		Weapon.onEventHit -= eventHit;
		Weapon.onEventChange -= eventChange;
	}
	
	void eventChange(Weapon sender) {
		AudioManager.instance.playSound("gun_switch");
	}
	
	void eventReload(Weapon sender)
	{
		AudioManager.instance.playSound("reload.+");
	}
	
	void eventFire(Weapon sender) 
	{
		// Only pistol and rifle fire play a sound, whose name is "shoot" plus the type's int
		// value.
		if(sender.currentType == (int)Weapon.Type.Pistole || sender.currentType == (int)Weapon.Type.Rifle)
			AudioManager.instance.playSound(string.Format("shoot{0}", sender.currentType));
	}
	
	void eventHit(Weapon sender, System.Collections.Generic.List<CollisionInfo> hitList, float damage)
	{
		foreach(var col in hitList) {
			// DontRequireReceiver lets hits on objects without a msgHit handler pass silently.
			col.collider.gameObject.SendMessageUpwards("msgHit", new Hit() { hitInfo = col.collider, damage = damage, position = col.position }, SendMessageOptions.DontRequireReceiver);
		}
	}
}
