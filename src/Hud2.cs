/*
 * Drives the in-game HUD: it caches screen-height fractions and HUD child transforms, registers a
 * gun touch area and a movement-controller touch area with AreaTouchManager, and subscribes to
 * static Weapon events to slide the gun and bullet rows. Each Update refreshes the crosshair,
 * weapon marker and icons, compass tokens, controller, energy bar, score and combo text. Start
 * needs player assigned, since it reads Weapon, Navigation and Player from it, and OnDestroy
 * removes the touch areas and event subscriptions it added. A headshot message spawns a
 * short-lived Billboard at the hit point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class Hud2 : MonoBehaviour 
{



	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it points at the most recently woken HUD.
	/// </summary>
	public static Hud2 instance;
	
	/// <summary>
	/// Fractions of screen height only; at 1080 high these are 135, 270, 356.4 and 540. The eighth
	/// is the minimum gun swipe and the quarter scales controller drag.
	/// </summary>
	private float _screenEighth;
	private float _screenQuarter;
	private float _screenThird; 
	private float _screenHalf;
	private Transform _controller;
	private Rect _areaController;
	private bool _isDraggingController;
	/// <summary>
	/// Latest finger position in flipped-y screen coordinates; useController subtracts it from the
	/// drag origin below.
	/// </summary>
	private Vector2 _controllerPos2D;
	private Vector2 _controllerPosTouchStart;
	/// <summary>
	/// Multiply the clamped drag x and y before they reach Navigation.rotate.
	/// </summary>
	public float rotateSpeedXFactor = 2;
	public float rotateSpeedYFactor = 1.35f;
	
	private Transform _visir;
	private Transform _visirHit;
	private Transform _gun;
	private Rect _areaGun;
	private Vector2 _startDragPositionGun;
	
	/// <summary>
	/// Handles from registerScreenSpaceArea, kept so the areas can be unregistered on resolution
	/// change and destroy.
	/// </summary>
	private int _gunInputAreaHandle;
	private int _controllerInputAreaHandle = -1;
	/// <summary>
	/// Gun slide targets, captured in alignDisplay while both still equal; the hide one sits
	/// BLENDER_HUD_SIZE lower in x.
	/// </summary>
	private Vector3 _gunShowPosition;
	private Vector3 _gunHidePosition;
	
	private Transform _energyBar;
	
	private Transform _zombieContainer;
	/// <summary>
	/// World distance that maps to the compass rim; _compassGraphicRadius is that rim's local
	/// radius.
	/// </summary>
	public float _compassViewRadius = 80f;
	public float _compassGraphicRadius = 0.7f;
	private Transform _zombieToken;
	
	private GameObject _bulletList;

	//Weapon
	private Transform[] _weaponIcons;
	private Transform _weaponIconMarker;
	/// <summary>
	/// Starting at -1 makes the first Update move the marker, since any real weapon type differs.
	/// </summary>
	private int _weaponMarkerPosition = -1;

	//Player
	public GameObject player;
	private Weapon _weapon;
	private Navigation _navigation;
	private Player _player;

	public TextMesh textMesh;

	/// <summary>
	/// scoreMain is the settled score and scoreAdd the pending gain shown separately until
	/// scoreMergeTimeout passes without change.
	/// </summary>
	public int scoreMain;
	public int scoreAdd = 0;
	public float scoreLastChangeTime;
	public float scoreMergeTimeout;
	private TextMesh scoreText;
	private TextMesh scoreAddText;
	private TextMesh comboMesh;

	[SerializeField] private GameObject prefabHeadshot;
	[SerializeField] private Camera hudCamera;


	void Awake() 
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{

		//Values
		_screenEighth = Screen.height * 0.125f;
		_screenQuarter = Screen.height * 0.25f;
		_screenThird = Screen.height * 0.33f;
		_screenHalf = Screen.height * 0.5f;

		//Gun
		_gun = transform.Find("hud/Display/DownRight/Gun");	
		// Gun zone a quarter-height wide and a third tall at the right edge; on 1920x1080 it is x
		// 1650, y 723.6, 270 by 356.4.
		_areaGun = new Rect(Screen.width-(_screenQuarter), Screen.height-(_screenThird), _screenQuarter, _screenThird);
		
		//Controller
		_controller = transform.Find("hud/Display/DownLeft/ControllerHolder/Controller");
		// Controller zone starts at x 0 and is half the screen height wide, 540 at 1080.
		_areaController = new Rect(0, Screen.height-(_screenThird), _screenHalf, _screenThird);

		//Visir
		_visir = transform.Find("hud/Display/Visir");
		_visirHit = transform.Find("hud/Display/VisirHit");
		
		//EnergyBar
		_energyBar = transform.Find("hud/Display/UpRight/EnergyBar");
		
		//Compass stuff
		_zombieContainer = transform.Find("hud/Display/UpLeft/ZombieHolder");
		_zombieToken = transform.Find("hud/Extras/ZombieToken");
		
		

		// The touch handlers and Update use these components, so player must be assigned before
		// Start.
		_weapon = player.GetComponent<Weapon>();
		_navigation = player.GetComponent<Navigation>();
		_player = player.GetComponent<Player>();
		
		//BulletList
		createBulletList();
		
		//Weapon Icons
		//get actual objects
		_weaponIcons = new Transform[] {
			transform.Find("hud/Display/DownRight/Weapon0"),
			transform.Find("hud/Display/DownRight/Weapon1"),
			transform.Find("hud/Display/DownRight/Weapon2")
		};	
		//add physics colliders to all of them
		foreach(Transform weaponIcon in _weaponIcons) {
			// Colliders give the icons something to be hit; OnTouchClick compares hit.gameObject
			// against them.
			weaponIcon.gameObject.AddComponent<BoxCollider>();	
		}
		
		_weaponIconMarker = transform.Find("hud/Display/DownRight/WeaponMarker");

		//Position Display according to screen resolution
		alignDisplay();
		

		//initial animation to show the gun
		onChangeWeaponAnimation(_weapon);
		
		//Gun events
		Weapon.onEventReloadStart += onReloadGunAnimationMoveOut;
		// Reload done both redraws the bullet row and slides the gun back in; these static
		// subscriptions stay until OnDestroy removes each one.
		Weapon.onEventReloadDone += useBulletDisplay;
		Weapon.onEventReloadDone += onReloadGunAnimationMoveIn;
		
		//register listener
		Weapon.onEventChange += onChangeWeaponAnimation;
		// Every shot redraws the bullets of the current type.
		Weapon.onEventFire += useBulletDisplay;
		
		//Gun input handling
		setupGunTouchHandling();
		
		//Controller input handling
		setupControllerTouchHandling();

		// refreshScore needs these three text meshes, so it runs only after they are found.
		scoreText = transform.Find("textScore").gameObject.GetComponent<TextMesh>();
		scoreAddText = transform.Find("textScoreAdd").gameObject.GetComponent<TextMesh>();
		comboMesh = transform.Find("textCombo").gameObject.GetComponent<TextMesh>();
		refreshScore();

		// Each headshot spawns the prefab as a Billboard that maps the world hit point from the
		// main camera onto the HUD camera, destroyed after one second.
		Messenger.AddListener<Vector3>("headshotAt", (position) => {
			GameObject gameObject = Instantiate(prefabHeadshot) as GameObject;
			Billboard billboard = gameObject.AddComponent<Billboard>();
			billboard.positionInWorld = position;
			billboard.worldCamera = Camera.main;
			billboard.hudCamera = hudCamera;
			Destroy(gameObject, 1f);
		});
	}

	/// <summary>
	/// Recomputes the same sizes and rects as Start, realigns the display and re-registers both
	/// touch areas, because Rect is a struct and the registered areas hold copies of the old rects.
	/// The gun positions are not recaptured, since alignDisplay only takes them while they are
	/// equal.
	/// </summary>
	private void OnScreenResolutionChanged()
	{
		//Values
		_screenEighth = Screen.height * 0.125f;
		_screenQuarter = Screen.height * 0.25f;
		_screenThird = Screen.height * 0.33f;
		_screenHalf = Screen.height * 0.5f;
		
		//Gun input area
		_areaGun = new Rect(Screen.width-(_screenQuarter), Screen.height-(_screenThird), _screenQuarter, _screenThird);
		
		//Controller inputareaarea 
		_areaController = new Rect(0, Screen.height-(_screenThird), _screenHalf, _screenThird);

		//Position Display according to screen resolution
		alignDisplay();

		if(AreaTouchManager.instance!=null) {
			AreaTouchManager.instance.unregisterArea(_gunInputAreaHandle);
			AreaTouchManager.instance.unregisterArea(_controllerInputAreaHandle);
		}

		//Gun input handling
		setupGunTouchHandling();
		
		//Controller input handling
		setupControllerTouchHandling();
	}

	/// <summary>
	/// Clones the child named text beside it, sets its text, tweens it 1.5 units upward relative
	/// over four seconds and fades its material to transparent during the second half.
	/// </summary>
	public void showText(string text) {
		var textPrefab = transform.Find("text").gameObject;
		var instance = (GameObject)Instantiate(textPrefab, textPrefab.transform.position, textPrefab.transform.rotation);
		instance.transform.parent = textPrefab.transform.parent;
		instance.GetComponent<TextMesh>().text = text;

		var duration = 4f;
		Go.to(instance.transform, duration, new TweenConfig().position(new Vector3(0, 1.5f, 0), true));

		var tweenChain = new TweenChain();
		// The fade waits half the duration, and its onComplete destroys the clone.
		tweenChain.appendDelay(duration/2f).append(new Tween(instance.renderer.material, duration/2f, new TweenConfig().materialColor(new Color(0,0,0,0)).onComplete((tween) => {
			Destroy(instance);
		})));
		tweenChain.play();
	}


	/// <summary>
	/// Shows the text, then waits duration seconds, so a caller yielding on it can space messages;
	/// the text's own four-second life runs independently.
	/// </summary>
	public IEnumerator coShowText(string text, float duration) {
		showText(text);
		yield return new WaitForSeconds(duration);
	}


	/// <summary>
	/// Shows the first currentBullets icons of the current type's row and hides the rest; with a
	/// maximum of 6 and 2 left, children 0 and 1 stay visible and 2 to 5 hide. State comes from
	/// _weapon, not sender.
	/// </summary>
	void useBulletDisplay(Weapon sender) {
		//display currentType books
		Transform bulletContainer = _bulletList.transform.GetChild(_weapon.currentType);
		int maxBullets = Weapon.MAX_BULLETS[_weapon.currentType];
		for(int i = 0; i < maxBullets; i++) {
			//the bullet is only visible if needed
			bool isVisible = _weapon.currentBullets[_weapon.currentType] > i;
			bulletContainer.GetChild(i).renderer.enabled = isVisible;
		}
	}

	/// <summary>
	/// Reverses what Start registered, touching AreaTouchManager only while it still exists.
	/// </summary>
	void OnDestroy() 
	{
		//if current Hud instance was deleted remove the instance
		instance = null;

		//unregister input listener on destroy
		if(AreaTouchManager.instance!=null) {
			AreaTouchManager.instance.unregisterArea(_gunInputAreaHandle);
			AreaTouchManager.instance.unregisterArea(_controllerInputAreaHandle);
		}
		
		//remove event listener
		Weapon.onEventReloadStart -= onReloadGunAnimationMoveOut;
		Weapon.onEventReloadDone -= useBulletDisplay;
		Weapon.onEventReloadDone -= onReloadGunAnimationMoveIn;
		Weapon.onEventChange -= onChangeWeaponAnimation;
		Weapon.onEventFire -= useBulletDisplay;
	}
	
	/// <summary>
	/// Touch movement needs both Navigation and Data, keyboard mode and an unlocked camera; Update
	/// also uses this to show or hide the controller graphic.
	/// </summary>
	bool isTouchMovementControllerActive() {
		return Navigation.instance != null && Data.instance != null && Navigation.instance.isKeyboard && !Data.instance.cameraLocked;
	}

	//------------ GUN TOUCH INPUT HANDLING ------
	void setupGunTouchHandling() {
		// The first callback records the drag origin; the move callback checks for swipes, the
		// began one fires and the ended one releases fire.
		_gunInputAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(INPUT_GAME, _areaGun, 
		(touch) => {
			_startDragPositionGun = screenCoordsFromTouch(touch);
		}, 
		(touch) => {
			//moving finger when pressed
			Vector2 currentPosition = screenCoordsFromTouch(touch);
			
			// A swipe counts once it exceeds a screen-height eighth, 135 px at 1080; mostly
			// horizontal reloads and slides the gun out, mostly vertical changes weapon, passing
			// true when the flipped y increased. Resetting the origin after each lets one long
			// swipe trigger again.
			if(_navigation.isPlayerControlActive &&Vector2.Distance(_startDragPositionGun, currentPosition) > _screenEighth) {
				//distance is big enough
				if(Mathf.Abs(_startDragPositionGun.x - currentPosition.x) > Mathf.Abs(_startDragPositionGun.y - currentPosition.y)) {
					//user dragged right/left -> reload weapon (hide -> reload -> show)
					Debug.Log("reload");
					_weapon.reloadStart();
					_startDragPositionGun = currentPosition;
					// Stopping by name first keeps a single gun slide running; StopCoroutine by
					// name only finds coroutines started with the string form.
					StopCoroutine("animateGun");
					StartCoroutine("animateGun", _gunHidePosition);
				} else {
					//user dragged up/down -> change weapon
					Debug.Log("change");
					_weapon.change(_startDragPositionGun.y < currentPosition.y);
					_startDragPositionGun = currentPosition;
				}
			}
		}, 
		(touch) => {
			//touch began
			if(_navigation.isPlayerControlActive) {
				_weapon.fireStart();
			}
		}, 
		(touch) => {
			//touch ended
			_weapon.fireReleased();
			_startDragPositionGun = Vector2.zero;
		}
		);
	}
	
	//------------ CONTROLLER TOUCH INPUT HANDLING ------
	void setupControllerTouchHandling() {
		// Every callback returns early while touch movement is inactive; useController also clears
		// the drag flag when the camera locks.
		_controllerInputAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(INPUT_GAME, _areaController, 
		(touch) => {
			if(!isTouchMovementControllerActive()) {
				return;
			}
			// Origin and current both take the touch point, so the drag vector starts at zero.
			_isDraggingController = true;
			_controllerPosTouchStart = screenCoordsFromTouch(touch);
			_controllerPos2D = screenCoordsFromTouch(touch);

		}, 
		(touch) => {
			if(!isTouchMovementControllerActive()) {
				return;
			}
			_controllerPos2D = screenCoordsFromTouch(touch);
		}, 
		(touch) => {
			if(!isTouchMovementControllerActive()) {
				return;
			}
			_controllerPos2D = screenCoordsFromTouch(touch);
		}, 
		(touch) => {
			if(!isTouchMovementControllerActive()) {
				return;
			}
			_isDraggingController = false;
		}
		);
	}
	
	//------------ GUN EVENT HANDLER --------------
	void onReloadGunAnimationMoveOut(Weapon sender) {
		StopCoroutine("animateGun");
		StartCoroutine("animateGun", _gunHidePosition);
	}
	
	void onReloadGunAnimationMoveIn(Weapon sender) {
		StopCoroutine("animateGun");
		StartCoroutine("animateGun", _gunShowPosition);	
	}
	
	/// <summary>
	/// Puts every bullet row back at local z -1 (forward times 4 times 0.25), then slides only the
	/// current type's row to the origin. Start also calls this for the first display.
	/// </summary>
	void onChangeWeaponAnimation(Weapon sender) {
		//reset prev bullet display position
		Vector3 hidePosition = -Vector3.forward*4*0.25f;
		int maxWeapons = Weapon.MAX_BULLETS.Length;
		for(int prevWeaponType=0; prevWeaponType < maxWeapons; prevWeaponType++ ) {
			Transform previousBulletContainer = _bulletList.transform.GetChild(prevWeaponType);
			previousBulletContainer.localPosition = hidePosition;
		}
		StopCoroutine("animateBullets");
		StartCoroutine("animateBullets", _bulletList.transform.GetChild(_weapon.currentType));
	}
	
	//animate methods
	IEnumerator animateGun(Vector3 pos) {
		while(Vector3.Distance(_gun.localPosition, pos) > 0.01f) {
			_gun.localPosition = Vector3.MoveTowards(_gun.localPosition, pos, 0.3f);
			yield return new WaitForSeconds(0.03f);
		}
	}
	
	/// <summary>
	/// Same stepping toward the local origin; from z -1 it reaches zero in 4 steps.
	/// </summary>
	IEnumerator animateBullets(Transform t) {
		while(Vector3.Distance(t.localPosition, Vector3.zero) > 0.01f) {
			t.localPosition = Vector3.MoveTowards(t.localPosition, Vector3.zero, 0.3f);
			yield return new WaitForSeconds(0.03f);
		}
	}
	
	/// <summary>
	/// Builds one row per weapon type under hud/Display, each holding MAX_BULLETS[type] copies of
	/// the Bullet{type} template 1.5 apart in x, then scales the row to 0.125, so spacing is 0.1875
	/// in parent space.
	/// </summary>
	void createBulletList() {
		_bulletList = new GameObject("bulletList");
		_bulletList.transform.parent = transform.Find("hud/Display");
		_bulletList.transform.localRotation = Quaternion.identity;
		
		for(int weaponTypeId=0; weaponTypeId < Weapon.MAX_BULLETS.Length; weaponTypeId++) {
			GameObject staticBulletsSubContainer = new GameObject("bulletList"+weaponTypeId);
			//HInt: create bullet containers for each possible weapon
			//		e.g. bullet list for revolver, pistol...
			//it's a specialized behaviour of the container
			//(i. e. the container reacts to different kind of events and affects all children accordingly)
			for(int j=0; j < Weapon.MAX_BULLETS[weaponTypeId]; j++) {
				// A Bullet{type} template must exist under hud/Extras/Bullets for each type index.
				Transform bulletContainerTemplate = transform.Find("hud/Extras/Bullets/Bullet"+weaponTypeId);
				Transform icon = (Transform)Instantiate(bulletContainerTemplate);
				icon.name = "Bullet" + weaponTypeId +"_" + j;
				icon.parent = staticBulletsSubContainer.transform;
				icon.localPosition = new Vector3((j)*(1.5f), 0, 0);
				icon.localRotation = Quaternion.identity;
			}
			
			staticBulletsSubContainer.transform.parent = _bulletList.transform;
			staticBulletsSubContainer.transform.localScale = Vector3.one * 0.125f;
			staticBulletsSubContainer.transform.localPosition = Vector3.zero;
			staticBulletsSubContainer.transform.localRotation = Quaternion.identity;
		}

	}

	void Update ()
	{
		//Crosshair
		if(Data.instance != null) {
			// Crosshair shows only with the camera unlocked, switching to the hit variant when the
			// weapon reports a target.
			bool visible = !Data.instance.cameraLocked;
			_visir.renderer.enabled = visible&&!_weapon.wouldHitSomething;
			_visirHit.renderer.enabled = visible&&_weapon.wouldHitSomething;
		}
		//Weapon marker
		if(Weapon.instance!=null && Weapon.instance.currentType != _weaponMarkerPosition) {
			_weaponMarkerPosition = Weapon.instance.currentType;
			Vector3 p = _weaponIcons[_weaponMarkerPosition].localPosition;
			p.y = _weaponIconMarker.localPosition.y;
			Go.to(_weaponIconMarker, Weapon.instance.weaponChangeTime, new TweenConfig().localPosition(p));
		}
		if(Weapon.instance!=null) {
			int max =_weaponIcons.Length;
			for(int i=0; i < max; i++) {
				// Icon index i is cast to Weapon.Type, so icon order must match the enum values.
				_weaponIcons[i].renderer.enabled = Weapon.instance.availableWeapons.Contains((Weapon.Type)i);
			}
		}
		
		//SHOW/HIDE THE CONREOLLER TOGGLE
		if(isTouchMovementControllerActive() != _controller.gameObject.activeSelf) {
			_controller.gameObject.SetActive(isTouchMovementControllerActive());
		}
		
		//SHOW/HIDE WEAPON
		if(RalrerioHelper.isRalrerioMode == _gun.gameObject.activeSelf) {
			_gun.gameObject.SetActive(!RalrerioHelper.isRalrerioMode);
		}
		
		useCompass();
		useController();
		useEnergyBar();

		// A change in Data.score restarts the merge timer and adds the difference to scoreAdd;
		// after scoreMergeTimeout seconds without change the total folds into scoreMain. With
		// scoreMain 100 and Data.score 150, scoreAdd becomes 50, shown as +50, and later scoreMain
		// becomes 150 with scoreAdd 0.
		var scoreCurrent = scoreMain + scoreAdd;
		bool isScoreChange = false;
		if(Data.instance.score != scoreCurrent) {
			Debug.Log("SCORE CHANGED");
			scoreLastChangeTime = Time.time;
			scoreAdd += (Data.instance.score - scoreCurrent);
			isScoreChange = true;
		} else if(Time.time - scoreLastChangeTime > scoreMergeTimeout) {
			scoreMain = Data.instance.score;
			scoreAdd = 0;
			isScoreChange = true;
		}
		if(isScoreChange) {
			refreshScore();
		}

		if(Data.instance.combo > 0) {
			comboMesh.text = "COMBO: " + Data.instance.combo;
		} else {
			comboMesh.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Places one token per living zombie within _compassViewRadius, reusing container children by
	/// index and instantiating only when more are needed; surplus tokens are parked 1000 units
	/// away, not destroyed.
	/// </summary>
	void useCompass() {
		int i = 0;
		foreach(Zombie zombie in Zombie.activeZombies) {
			Vector3 zombiePos = zombie.transform.position;
			Vector3 zombieRadar = zombiePos-player.transform.position;
			float dist = zombieRadar.magnitude;
			if(dist > _compassViewRadius) {
				continue;
			}
			if(zombie.state == Zombie.State.DEAD) {
				continue;
			}
			Transform t;
			//generate a token if needed
			if(i >= _zombieContainer.GetChildCount()) {
				t = (Transform)Instantiate(_zombieToken);
				t.name = "ZombieToken" + i;
				t.parent = _zombieContainer;
				t.localRotation = Quaternion.identity;
			} else {
				t = _zombieContainer.GetChild(i);
			}
			zombieRadar.x = -zombieRadar.x;
			// Distance scales linearly to the rim: 40 units away with radius 80 and graphic radius
			// 0.7 lands 0.35 from the center.
			t.localPosition = (zombieRadar.normalized) *_compassGraphicRadius*(dist/_compassViewRadius);
			
			i++;
		}
		//move tokens away that represent invisible nodes
		for(int j = i; j<_zombieContainer.GetChildCount();j++) {
			_zombieContainer.GetChild(j).localPosition = Vector3.one * 1000;
		}
		
		// Rotating the container turns all tokens with the player at once.
		_zombieContainer.localRotation = player.transform.localRotation;
	}
	
	/// <summary>
	/// While dragging, origin minus current is divided by a quarter screen height, doubled and
	/// clamped to ±1 per axis, then scaled into Navigation.rotate; at 1080 high a 135 px drag
	/// already gives 1.0. Otherwise the controller graphic returns to local zero.
	/// </summary>
	void useController() {
		if(Data.instance.cameraLocked) {
			_isDraggingController = false;
		}
		if(_isDraggingController) {
			Vector3 finalDraggingPosition = Vector3.zero;
			
			Vector2 dragging2D = _controllerPosTouchStart - _controllerPos2D;
			dragging2D = dragging2D/_screenQuarter;
			dragging2D *= 2;
			dragging2D.x = Mathf.Clamp(dragging2D.x, -1, 1);
			dragging2D.y = Mathf.Clamp(dragging2D.y, -1, 1);
			
			
			finalDraggingPosition.x = dragging2D.x;
			finalDraggingPosition.z = dragging2D.y;
			_navigation.rotate(new Vector3(finalDraggingPosition.x*rotateSpeedXFactor, 0, finalDraggingPosition.z*rotateSpeedYFactor));
			
			// Subtracting from the camera's GetScreenHeight undoes the flip from
			// screenCoordsFromTouch before ScreenToWorldPoint; the graphic keeps its own z.
			Vector3 world = hudCamera.ScreenToWorldPoint(new Vector3(_controllerPos2D.x, hudCamera.GetScreenHeight() - _controllerPos2D.y, hudCamera.nearClipPlane));
			world.z = _controller.position.z;
			
			_controller.position = world;
		} else {
			_controller.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Bar x scale is health over MAX_HEALTH clamped to 0..1; at zero or below the display moves
	/// 500 units off on every axis and the splatters come to local zero.
	/// </summary>
	void useEnergyBar() {
		if(_player.health > 0) {
			Vector3 energyScale = _energyBar.localScale;
			energyScale.x = Mathf.Clamp01(_player.health/Player.MAX_HEALTH);
			_energyBar.localScale = energyScale;
		} else {
			transform.Find("hud/Display").localPosition = Vector3.one*(-500);
			transform.Find("hud/Extras/Splatters").localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Flips y: a touch at y 100 on a 1080-high screen becomes 980.
	/// </summary>
	Vector2 screenCoordsFromTouch(TouchInput.Touch t) {
		Vector2 p = t.position;
		return new Vector2(p.x, Screen.height-(p.y));
	}
	
	/// <summary>
	/// Pushes the corner anchors to x = ±4 × aspect ratio, ±7.11 at 16:9, left positive and right
	/// negative, then places the bullet list 2.6 in x and 0.5 in z past DownRight. Start calls it
	/// after createBulletList, which it depends on.
	/// </summary>
	void alignDisplay() {
		float ratio = (float)Screen.width / Screen.height;
		float cornerOffsetX = ratio * 4;
		
		Vector3 p = transform.Find("hud/Display/UpLeft").localPosition;p.x = cornerOffsetX;
		transform.Find("hud/Display/UpLeft").localPosition = p;
		
		p = transform.Find("hud/Display/UpRight").localPosition;p.x = -cornerOffsetX;
		transform.Find("hud/Display/UpRight").localPosition = p;

		p = transform.Find("hud/Display/DownLeft").localPosition;p.x = cornerOffsetX;
		transform.Find("hud/Display/DownLeft").localPosition = p;

		p = transform.Find("hud/Display/DownRight").localPosition;p.x = -cornerOffsetX;
		transform.Find("hud/Display/DownRight").localPosition = p;

		p = transform.Find("hud/Display/DownRight").localPosition;
		p.x+=2.6f;
		p.z+=0.5f;
		_bulletList.transform.localPosition = p;
		
		// Taken once, while the gun is shown: a later call may come while it is slid out.
		if(_gunShowPosition.Equals(_gunHidePosition)) {
			_gunShowPosition = _gun.localPosition;
			_gunHidePosition = _gun.localPosition;
			_gunHidePosition.x -= BLENDER_HUD_SIZE;
		}

	}

	public const int INPUT_GAME = 0;
	public const int INPUT_MENU = 1;
	/// <summary>
	/// Local x distance the gun slides when hidden.
	/// </summary>
	public const float BLENDER_HUD_SIZE = 4;

	//Hud events should be handled by Touch script not here
	void OnTouchClick(InputLayer.Hit hit) {
		if(Weapon.instance != null) {
			//check if any weapon icon was clicked
			int maxWeapons = _weaponIcons.Length;
			for(int i = 0; i < maxWeapons; i++) {
				if(_weaponIcons[i].gameObject == hit.gameObject && _weaponIcons[i].renderer.enabled) {
					//already selected weapon
					if(_weaponMarkerPosition == i) {
						Weapon.instance.reloadStart();
					} else {
						Weapon.instance.changeTo(i);
					}
				}
			}
		}
	}


	private void refreshScore() {
		scoreText.text = "SCORE: " + scoreMain;
		// The pending gain appears only while nonzero.
		scoreAddText.text = scoreAdd != 0 ? string.Format("+{0}", scoreAdd) : string.Empty;
	}
}
