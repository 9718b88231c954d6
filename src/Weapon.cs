/*
 * Runs the player's gun. Per-weapon rules come from static tables indexed by (int)currentType.
 * Firing casts one or more rays through raycastOnAll, which returns a Skull or Zombie sphere hit
 * ahead of the nearest physics hit. fireStart then spends a bullet, raises the static events and
 * updates Data.instance.combo. The canFire and canReload flags gate firing, reloading and
 * switching, and Invoke timers set them back. Start must fill currentBullets before fireStart
 * indexes it.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

public class Weapon : MonoBehaviour {

	public static Weapon instance;

	public enum Type
	{
		Pistole = 0,
		Shotgun = 1,
		Rifle = 2
	}

	/// <summary>
	/// Each table's entry order must match the Type enum values. Start copies MAX_BULLETS into
	/// currentBullets as the starting ammo.
	/// </summary>
	public static int[] MAX_BULLETS = new int[] { 12, 4, 30 };
	public static bool[] AUTOMATIC = new bool[] { false, false, true };
	/// <summary>
	/// FIRE_TIME is read only for weapons whose AUTOMATIC entry is true, so the -1 entries are
	/// never used.
	/// </summary>
	public static float[] FIRE_TIME = new float[] { -1, -1, 0.1f };
	public static float[] RELOAD_TIME = new float[] { 0.5f, 0.25f, 1.0f };
	public static float[] DAMAGE = new float[] { 1.0f, 1.0f, 1.0f };

	public Transform bulletTrail;

	public int currentType = 0;
	public float weaponChangeTime = 1.0f;

	public List<int> currentBullets = new List<int>();

	public List<Type> availableWeapons = new List<Type>();

	public delegate void EventWeapon(Weapon sender);
	public delegate void EventWeaponWithDamage(Weapon sender, List<CollisionInfo> hitList, float damage);

	public static event EventWeapon onEventFire;
	public static event EventWeaponWithDamage onEventHit;
	public static event EventWeapon onEventReloadStart;
	public static event EventWeapon onEventReloadDone;

	public static event EventWeapon onEventChange;

	public bool wouldHitSomething;

	/// <summary>
	/// canReload is false during a reload and during a weapon switch, so it also blocks new
	/// switches and reloads.
	/// </summary>
	public bool canFire = true;
	public bool canReload = true;

	public bool useCenterInsteadOfMousePositionForRay = true;

	public List<CollisionInfo> hitList = new List<CollisionInfo>();

	public AudioSource minigunAudio;

	void Awake()
	{
		instance = this;
	}

    // Use this for initialization
    void Start () {
		RalrerioHelper.weapon = this;
		currentBullets.Clear();
		currentBullets.AddRange(MAX_BULLETS);

		availableWeapons.Clear();

		availableWeapons.Add(Type.Pistole);

		currentType = (int)Type.Pistole;
	}

    // Update is called once per frame
    void Update () {
		wouldHitSomething = hitCheck();
	}

	public void changeTo(int weaponType)
	{
		if (!canReload)
			return;
		// With a single weapon there is nothing to switch to.
		if (availableWeapons.Count == 1)
			return;

		if (!availableWeapons.Contains((Weapon.Type)weaponType))
			return;

		canReload = false;
		canFire = false;

		currentType = weaponType;
		if (onEventChange != null)
			onEventChange(this);

		Invoke("changeEnd", weaponChangeTime);
	}

	public void change(bool upward)
	{
		if (!canReload)
			return;
		if (availableWeapons.Count == 1)
			return;

		canReload = false;
		canFire = false;

		// Steps one slot at a time and wraps at both ends, skipping types not in availableWeapons.
		// Example with {Pistole, Rifle}, current 0 and upward: 1 is skipped and 2 is chosen.
		int count = System.Enum.GetNames(typeof(Weapon.Type)).Length;
		do
		{
			currentType = currentType + (upward ? 1 : -1);
			if (currentType < 0)
				currentType = count - 1;
			if (currentType >= count)
				currentType = 0;
		}
		while (!availableWeapons.Contains((Weapon.Type)currentType));
		if (onEventChange != null)
			onEventChange(this);

		Invoke("changeEnd", weaponChangeTime);
	}

	void changeEnd()
	{
		this.canReload = true;
		this.canFire = true;
	}

	public bool hitCheck()
	{
		// The ray starts at the first child transform; a camera ray through the mouse replaces it
		// when the flag is off.
		var hitRay = new Ray(this.transform.GetChild(0).position, this.transform.GetChild(0).forward);
		if (!useCenterInsteadOfMousePositionForRay)
		{
			hitRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		}

		CollisionInfo collisionInfo;
		bool isWall;
		if (raycastOnAll(hitRay, out collisionInfo, out isWall))
		{
			// A hit on an object carrying a Wall component does not count as hitting something.
			return true && !isWall;
		}

		return false;
	}

	/// <summary>
	/// Returns the point on the sphere's surface facing the origin, not the real ray intersection.
	/// Example: centre (0,0,0), radius 0.5, origin (0,0,-10) gives (0,0,-0.5).
	/// </summary>
	Vector3 calculateFakeSphereHitPos(Vector3 origin, SphereCollider sphereCollider)
	{
		Vector3 sphereCenter = sphereCollider.transform.position;
		Vector3 centerToOrigin = (origin - sphereCenter).normalized;
		return sphereCenter + (centerToOrigin * sphereCollider.radius);
	}

	bool raycastOnAll(Ray ray, out CollisionInfo collisionInfo, out bool isWall)
	{
		if (!useCenterInsteadOfMousePositionForRay)
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		}

		RaycastHit hitInfo;
		// Passed as the distance limit to the Skull and Zombie checks. If the physics raycast hit
		// nothing, no limit applies.
		float raycastHitInfoLength = float.MaxValue;
		Collider nearestRaycastCollider	= null;
		Vector3 nearestRaycastPosition = Vector3.zero;
		isWall = false;

		if (Physics.Raycast(ray.origin, ray.direction, out hitInfo))
		{
			nearestRaycastCollider = hitInfo.collider;
			raycastHitInfoLength = hitInfo.distance;
			isWall = nearestRaycastCollider.gameObject.GetComponent<Wall>() != null;
			nearestRaycastPosition = hitInfo.point;
		}

		SphereCollider sphereCollider;
		// Skull is checked before Zombie, so if both report a hit the skull wins.
		if (Skull.raycastActive(ray.origin, ray.direction, raycastHitInfoLength, out sphereCollider))
		{
			collisionInfo = new CollisionInfo();
			collisionInfo.collider = sphereCollider;
			collisionInfo.position = calculateFakeSphereHitPos(ray.origin, sphereCollider);
			isWall = false;
			return true;
		}

		if (Zombie.raycastActive(ray.origin, ray.direction, raycastHitInfoLength, out sphereCollider))
		{
			collisionInfo = new CollisionInfo();
			collisionInfo.collider = sphereCollider;
			collisionInfo.position = calculateFakeSphereHitPos(ray.origin, sphereCollider);
			isWall = false;
			return true;
		}

		if (nearestRaycastCollider != null)
		{
			collisionInfo = new CollisionInfo();
			collisionInfo.collider = nearestRaycastCollider;
			collisionInfo.position = nearestRaycastPosition;
			// isWall keeps the value set from the physics hit.
			return true;
		}

		collisionInfo = null;
		isWall = false;
		return false;
	}

	public void fireStart()
	{
		// Firing needs ammo and both flags. An empty magazine with both flags set starts a reload
		// instead.
		if (!(this.currentBullets[this.currentType] > 0 && canFire && canReload))
		{
			if (this.currentBullets[this.currentType] == 0 && canFire && canReload)
			{
				reloadStart();
			}
			return;
		}

		if (this.currentType == (int)Type.Rifle)
			minigunAudio.Play();

		hitList.Clear();

		// An automatic weapon frees itself after FIRE_TIME. Other weapons stay blocked until
		// fireReleased.
		if (AUTOMATIC[currentType])
		{
			Invoke("fireEnd", FIRE_TIME[currentType]);
		}

		canFire = false;
		 
		List<Ray> rayList = new List<Ray>();

		switch (this.currentType)
		{
			case (int)Type.Pistole:
				{
					rayList.Add(new Ray(this.transform.GetChild(0).position, this.transform.GetChild(0).forward));
					break;
				}
			case (int)Type.Shotgun:
				{
					float spreadFactor = 0.25f;
					Vector3 middleRayOrigin = this.transform.GetChild(0).position;
					Vector3 middleRayDirection = this.transform.GetChild(0).forward;
					rayList.Add(new Ray(middleRayOrigin, middleRayDirection));
					// The shotgun adds four rays around the centre one. Each has its origin and
					// direction shifted by 0.25 along world X or Y.
					Vector3 rayTranslate = new Vector3(spreadFactor, 0, 0);
					rayList.Add(new Ray(middleRayOrigin + rayTranslate, middleRayDirection + rayTranslate));
					rayTranslate = new Vector3(-spreadFactor, 0, 0);
					rayList.Add(new Ray(middleRayOrigin + rayTranslate, middleRayDirection + rayTranslate));
					rayTranslate = new Vector3(0, spreadFactor, 0);
					rayList.Add(new Ray(middleRayOrigin + rayTranslate, middleRayDirection + rayTranslate));
					rayTranslate = new Vector3(0, -spreadFactor, 0);
					rayList.Add(new Ray(middleRayOrigin + rayTranslate, middleRayDirection + rayTranslate));
					break;
				}
			case (int)Type.Rifle:
				{
					rayList.Add(new Ray(this.transform.GetChild(0).position, this.transform.GetChild(0).forward));
					break;
				}
		}

		bool hitSomething = false;
		foreach (var ray in rayList)
		{
			var hitRay = ray;
			// In mouse mode every ray is replaced by the same mouse ray, so the five shotgun rays
			// become identical.
			if (!useCenterInsteadOfMousePositionForRay)
			{
				hitRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			}

			CollisionInfo collisionInfo;
			bool isWall;
			if (raycastOnAll(hitRay, out collisionInfo, out isWall))
			{
				if (!isWall)
				{
					hitSomething = true;
				}
				// Wall hits still go into hitList and reach onEventHit, but they do not count
				// toward the combo.
				hitList.Add(collisionInfo);
			}
		}

		currentBullets[currentType]--;
		Instantiate(bulletTrail);

		if (onEventFire != null)
		{
			onEventFire(this);
		}

		if (onEventHit != null && hitList.Count > 0)
		{
			onEventHit(this, hitList, DAMAGE[currentType]);
		}

		// A shot that hits no non-wall object reports the current combo to achievements, then
		// resets it.
		if (!hitSomething)
		{
			Data.instance.achievements.report(Achievements.Field.COMBO, Data.instance.combo);
			Data.instance.combo = 0;
		}
		else
		{
			Data.instance.combo += 1;
		}
	}

	public void fireReleased()
	{
		if (!AUTOMATIC[currentType])
		{
			fireEnd();
		}
	}

	public void fireEnd()
	{
		if (this.currentType == (int)Type.Rifle)
			minigunAudio.Stop();

		// canFire is restored only when no reload or switch is running, so this cannot cut one
		// short.
		if (canReload)
			canFire = true;
		else
			canFire = false;
	}

	public void reloadStart()
	{
		if (canReload)
		{
			canReload = false;
			canFire = false;

			if (onEventReloadStart != null)
			{
				onEventReloadStart(this);
			}

			// The delay comes from the weapon active now. reloadEnd refills whichever weapon is
			// current when it runs.
			Invoke("reloadEnd", RELOAD_TIME[currentType]);
		}
	}

	public void reloadEnd()
	{
		canReload = true;
		canFire = true;

		currentBullets[currentType] = MAX_BULLETS[currentType];

		if (onEventReloadDone != null)
		{
			onEventReloadDone(this);
		}
	}

	/// <summary>
	/// Calls change(true) once per frame until the target is selected. Calls made during a switch
	/// return at once, so it waits for changeEnd.
	/// </summary>
	IEnumerator coSwitchToWeapon(Type type)
	{
		while (currentType != (int)type)
		{
			change(true);
			yield return null;
		}
	}

	public void removeWeapon(Type type)
	{
		// The last remaining weapon is never removed.
		if (availableWeapons.Contains(type) && availableWeapons.Count > 1)
		{
			availableWeapons.Remove(type);
			if (currentType == (int)type)
			{
				// Falls back to the first remaining weapon at once, with no switch delay.
				currentType = (int)availableWeapons[0];
				if (onEventChange != null)
					onEventChange(this);
			}
		}
	}

	public void addWeapon(Type type)
	{
		if (!availableWeapons.Contains(type))
		{
			availableWeapons.Add(type);
			Debug.Log(string.Format("add weapon {0} : {1}", type, ListHelper.ToStringContent(availableWeapons)));
			// A newly gained weapon is selected automatically.
			StartCoroutine(coSwitchToWeapon(type));
		}
	}
}
