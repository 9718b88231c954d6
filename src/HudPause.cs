/*
 * Builds and drives the in-game pause menu. Start and each resolution change compute screen-space
 * touch rectangles and register them with AreaTouchManager: the pause button goes on the
 * Hud2.INPUT_GAME layer and six menu buttons go on Hud2.INPUT_MENU. Touching pause calls
 * togglePause(true), which freezes time, makes the menu layer active, shows a black backdrop and
 * clones 3D buttons under a container. Continue and Exit call togglePause(false), which reverses
 * this and removes those buttons. The toggle handlers relabel buttons through the _btn fields
 * filled while pausing and store each choice in UserPrefs.
 */
using UnityEngine;

public class HudPause : MonoBehaviour {
	private float _screenThird;
	private float _screenHalf;
	
	/// <summary>
	/// Screen-space touch rectangles, recomputed by setSizeParameters; each one has a matching
	/// handle below from its registration.
	/// </summary>
	private Rect _areaPauseBtn;
	private Rect _areaContinueBtn;
	private Rect _areaExitBtn;
	private Rect _areaGiroBtn;
	private Rect _areaMusicBtn;
	private Rect _areaSoundEFXBtn;
	private Rect _areaSFXBtn;
	
	/// <summary>
	/// Handles returned by registerScreenSpaceArea; unregisterAreas passes them back, so areas must
	/// be registered again after every unregister, as OnScreenResolutionChanged does.
	/// </summary>
	private int _pauseInputAreaHandle;
	private int _pauseContinueInputAreaHandle;
	private int _pauseExitInputAreaHandle;
	private int _pauseGiroAreaHandle;
	private int _pauseMusicAreaHandle;
	private int _pauseSoundEFXAreaHandle;
	private int _pauseSFXAreaHandle;
	
	/// <summary>
	/// Prefab cloned by createBtn for each menu button; it needs a child named "text" with a
	/// TextMesh.
	/// </summary>
	public GameObject pauseBtn;
	
	/// <summary>
	/// Parent of every menu button, so togglePause(false) can clear them all with one
	/// removeAllChildren call.
	/// </summary>
	private GameObject _contentContainer;
	
	public Navigation navigation;
	
	/// <summary>
	/// Set only in togglePause(true); the label updates in the menu handlers read them.
	/// </summary>
	private GameObject _btnGiro;
	private GameObject _btnMusic;
	private GameObject _btnSoundEFX;
	private GameObject _btnSFX;
	
	[SerializeField]
	private Camera hudCamera;
	
	void Start () {
		_contentContainer			 = new GameObject ("ContentContainer");
		_contentContainer.transform.parent = transform;
		_contentContainer.transform.localPosition = new Vector3 (0, 0, -0.5f);
		
		// Puts the container on the HUD camera's layer; createBtn does the same for each clone,
		// because a clone's children otherwise keep the prefab's layers.
		_contentContainer.visitGameObjectsDeep (o => o.layer = hudCamera.gameObject.layer);
		
		setSizeParameters ();
		setupPauseTouchHandling ();
	}

	private void OnScreenResolutionChanged() {
		// Old areas are unregistered before new ones are registered, so rectangles from the
		// previous resolution do not stay live.
		unregisterAreas ();
		setSizeParameters ();
		setupPauseTouchHandling ();
	}

	private void setSizeParameters () {
		_screenThird	= Screen.height * 0.33f;
		_screenHalf		= Screen.height * 0.5f;
		
		// The pause area sits at the right edge, half the screen height wide and a third tall; at
		// 1920x1080 this gives x 1380, width 540 and height 356.4.
		_areaPauseBtn	= new Rect(Screen.width - _screenHalf, 0, _screenHalf, _screenThird);
		
		// Screen.height is an int, so this is integer division: 1080 gives 67, not 67.5, which
		// makes rowSpacing 134.
		var _screenSixteenth 	= Screen.height / 16;
		var _screenHalfWidth 	= Screen.width * 0.5f;
		var _screenQuarterWidth = Screen.width * 0.25f;
		var rowSpacing = _screenSixteenth * 2;
		
		// Areas use rows 1, 2 and 4 to 7 and leave row 3 empty, matching the world y values 3, 2,
		// 0, -1, -2 and -3 that togglePause gives the buttons; at 1080 the Continue area starts at
		// y 134 and the SFX area at 938, each 67 tall and half the screen wide, starting a quarter
		// of the way in.
		_areaContinueBtn 	= new Rect(_screenQuarterWidth, rowSpacing, 	 _screenHalfWidth, _screenSixteenth);
		_areaExitBtn 		= new Rect(_screenQuarterWidth, rowSpacing * 2, _screenHalfWidth, _screenSixteenth);
		_areaGiroBtn 		= new Rect(_screenQuarterWidth, rowSpacing * 4, _screenHalfWidth, _screenSixteenth);
		_areaMusicBtn 		= new Rect(_screenQuarterWidth, rowSpacing * 5, _screenHalfWidth, _screenSixteenth);
		_areaSoundEFXBtn 	= new Rect(_screenQuarterWidth, rowSpacing * 6, _screenHalfWidth, _screenSixteenth);
		_areaSFXBtn 		= new Rect(_screenQuarterWidth, rowSpacing * 7, _screenHalfWidth, _screenSixteenth);
	}

	private void setupPauseTouchHandling () {
		// This is the only area on the game layer, so it is the only live one until
		// togglePause(true) makes the menu layer active.
		_pauseInputAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(Hud2.INPUT_GAME, _areaPauseBtn,
		(touch) => {
			togglePause(true);
		});
		
		_pauseContinueInputAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(Hud2.INPUT_MENU, _areaContinueBtn,
		(touch) => {
			togglePause(false);
		});
		
		_pauseExitInputAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(Hud2.INPUT_MENU, _areaExitBtn,
		(touch) => {
			// Unpauses first, which restores time scale, game input and the HUD; the main menu
			// loads once the fade calls back.
			togglePause(false);
			BlackFade.run(true, () => {
				SceneLoader.loadLevel("mainmenu");
			});
		});
		
		_pauseGiroAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(Hud2.INPUT_MENU, _areaGiroBtn,
		(touch) => {
			// Flips the input mode, then labels and stores the new state: keyboard mode shows
			// "giroscope off" and stores false.
			navigation.toggleKeyboard(!navigation.isKeyboard);
			string toggleOn  = "giroscope on";
			string toggleOff = "giroscope off";
			
			_btnGiro.transform.Find("text").GetComponent<TextMesh>().text = navigation.isKeyboard ? toggleOff : toggleOn;
			UserPrefs.setValue(UserPrefs.Field.GIROSCOPE, !navigation.isKeyboard);
		});

		_pauseMusicAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(Hud2.INPUT_MENU, _areaMusicBtn,
		(touch) => {
			AudioManager.instance.enableMusic(!AudioManager.instance.useMusic);
			string toggleOn  = "music on";
			string toggleOff = "music off";
			
			_btnMusic.transform.Find("text").GetComponent<TextMesh>().text = AudioManager.instance.useMusic ? toggleOn : toggleOff;
			UserPrefs.setValue(UserPrefs.Field.MUSIC, AudioManager.instance.useMusic);
		});

		_pauseSoundEFXAreaHandle = AreaTouchManager.instance.registerScreenSpaceArea(Hud2.INPUT_MENU, _areaSoundEFXBtn,
		(touch) => {
			AudioManager.instance.enableSoundEFX(!AudioManager.instance.useSoundEFX);
			string toggleOn  = "soundEFX on";
			string toggleOff = "soundEFX off";
			
			_btnSoundEFX.transform.Find("text").GetComponent<TextMesh>().text = AudioManager.instance.useSoundEFX ? toggleOn : toggleOff;
			UserPrefs.setValue(UserPrefs.Field.SOUNDFX, AudioManager.instance.useSoundEFX);
		});

		_pauseSFXAreaHandle		  = AreaTouchManager.instance.registerScreenSpaceArea(Hud2.INPUT_MENU, _areaSFXBtn,
		(touch) => {
			// The stored value is inverted first, so the label uses the old value reversed while
			// fog and quality read the new one; if current was true, the label becomes "sfx no",
			// fog turns off and quality is set to "Fast".
			bool current 	 = UserPrefs.getBool(UserPrefs.Field.SFX);

			UserPrefs.setValue(UserPrefs.Field.SFX, !current);
			
			string toggleNo  = "sfx no";
			string toggleYes = "sfx yes";
			
			_btnSFX.transform.Find("text").GetComponent<TextMesh>().text = current ? toggleNo : toggleYes;
			
			RenderSettings.fog = UserPrefs.getBool(UserPrefs.Field.SFX);
			QualitySettingsHelper.SetQualityByName(UserPrefs.getBool(UserPrefs.Field.SFX) ? "Good" : "Fast");
		});
	}
	
	private void togglePause (bool enabled) {
		if(enabled) {
			// Pausing sets the time scale to 0 and sends input to the menu layer; unpausing does
			// the reverse.
			Time.timeScale = 0;
			AreaTouchManager.instance.setActiveLayer(Hud2.INPUT_MENU);
			
			// Moving the Display to -500 on every axis takes it out of view instead of
			// deactivating it; unpausing puts it back at zero.
			transform.Find("hud/Display").localPosition = Vector3.one * -500;
			
			var blackAreaTransform = transform.Find("hud/Extras/Black");
			blackAreaTransform.localPosition = new Vector3(0.0f, -0.35f, 0.0f);
				
			// The cast to float keeps the ratio from being truncated; 1920x1080 gives 1.78 and an
			// x scale of about 7.11 for the backdrop.
			float currentAspectRatio = (float) Screen.width / Screen.height;

			float scaleCorrect = currentAspectRatio * 4;
			blackAreaTransform.localScale = new Vector3(scaleCorrect, 1, 4);
			
			createBtn("Continue", new Vector3(0, 3, -0.25f));
			createBtn("Exit", new Vector3(0, 2, -0.25f));
			
			string toggleOn  = "giroscope on";
			string toggleOff = "giroscope off";
			_btnGiro = createBtn(navigation.isKeyboard ? toggleOff : toggleOn, new Vector3(0, 0, -0.25f));
			
			toggleOn  = "music on";
			toggleOff = "music off";
			_btnMusic = createBtn(AudioManager.instance.useMusic ? toggleOn : toggleOff, new Vector3(0, -1, -0.25f));
			
			toggleOn  = "soundEFX on";
			toggleOff = "soundEFX off";
			_btnSoundEFX = createBtn(AudioManager.instance.useSoundEFX ? toggleOn : toggleOff, new Vector3(0, -2, -0.25f));
			
			string toggleNo  = "sfx no";
			string toggleYes = "sfx yes";
			// Shows "sfx yes" when the stored SFX flag is true, matching the labels the touch
			// handler writes.
			_btnSFX = createBtn(UserPrefs.getBool(UserPrefs.Field.SFX) ? toggleYes : toggleNo, new Vector3(0, -3, -0.25f));
			
		} else {
			AreaTouchManager.instance.setActiveLayer(Hud2.INPUT_GAME);
			Time.timeScale = 1;
			
			transform.Find("hud/Display").localPosition = Vector3.zero;
			
			var blackAreaTransform = transform.Find("hud/Extras/Black");
			blackAreaTransform.localPosition = Vector3.one * -500;
			
			// Removes every button created while paused; the _btn fields keep their old references
			// until the next pause recreates the buttons.
			_contentContainer.removeAllChildren();
		}
	}

	/// <summary>
	/// Clones pauseBtn under the container at a local position, sets its label, and moves the whole
	/// clone onto the HUD camera's layer so that camera draws it.
	/// </summary>
	private GameObject createBtn(string title, Vector3 pos) {
		var go					  = (GameObject) Instantiate(pauseBtn);
		
		go.transform.parent 	  = _contentContainer.transform;
		go.transform.localPosition = pos;

		go.transform.Find("text").GetComponent<TextMesh>().text = title;
		
		go.visitGameObjectsDeep (o => o.layer = hudCamera.gameObject.layer);
		return go;
	}

	private void OnDestroy() {
		unregisterAreas ();
	}

	private void unregisterAreas () {
		// Skipped when the manager instance is null, so OnDestroy does not fail once it is gone.
		if (AreaTouchManager.instance != null) {
			AreaTouchManager.instance.unregisterArea(_pauseInputAreaHandle);
			AreaTouchManager.instance.unregisterArea(_pauseContinueInputAreaHandle);
			AreaTouchManager.instance.unregisterArea(_pauseExitInputAreaHandle);
			AreaTouchManager.instance.unregisterArea(_pauseGiroAreaHandle);
			AreaTouchManager.instance.unregisterArea(_pauseMusicAreaHandle);
			AreaTouchManager.instance.unregisterArea(_pauseSoundEFXAreaHandle);
			AreaTouchManager.instance.unregisterArea(_pauseSFXAreaHandle);
		}
	}
}
