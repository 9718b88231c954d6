/*
 * Drives the main menu. On start it applies saved settings, starts menu audio and fades in from
 * black, then shows the main button container through MainMenuBtnAni. A button press records its
 * index and applies immediate actions, such as options toggles and social UI. Once the container's
 * hide animation ends, the recorded index and the current menu choose the next container to show,
 * or for an unlocked level, fade out and load that level's scene. currentMenuPoint and
 * _currentClickIndex carry state between these two events.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public enum MenuPoint
	{
		MainMenu, Options, ArMode, Credits, LevelSelect, HelpScreen, Stats, Achievements
	}
	
	/// <summary>
	/// Holds a MenuPoint value as an int and indexes _pathMenuBtns, so it must stay within 0 to 7.
	/// </summary>
	public int currentMenuPoint = 0;
	/// <summary>
	/// Container paths in MenuPoint order; the ArMode slot reuses the main menu container.
	/// </summary>
	string[] _pathMenuBtns = new string[] {
		"car/MainCamera/Btns/BtnsMainMenu", 
		"car/MainCamera/Btns/BtnsOptions", 
		"car/MainCamera/Btns/BtnsMainMenu", 
		"car/MainCamera/Btns/BtnsCredits", 
		"car/MainCamera/Btns/BtnsLevelSelect", 
		"car/MainCamera/Btns/BtnsHelp",
		"car/MainCamera/Btns/BtnsStats",
		"car/MainCamera/Btns/BtnsAchievements"
	};
	/// <summary>
	/// Index of the last pressed button in the container's name-sorted order; set on press and read
	/// later when the hide animation ends and in startGame.
	/// </summary>
	int _currentClickIndex;
	
	void Start()
	{
		Data.instance.showTunnelAtLevelExit = false;
		AudioManager.instance.playSound("car_start");
		// Fog and quality both follow the SFX preference: on gives fog and "Good", off gives no
		// fog and "Fast".
		RenderSettings.fog = UserPrefs.getBool(UserPrefs.Field.SFX);
		QualitySettingsHelper.SetQualityByName(UserPrefs.getBool(UserPrefs.Field.SFX) ? "Good" : "Fast");
		Time.timeScale = 1f;
		AudioManager.instance.playMusic("menu_music");
		
		//fade from black
		BlackFade.run(false, aniStart);
	}
	
	void aniStart()
	{
		// Runs as the fade-in callback, so the buttons start animating only once the screen is
		// visible.
		GetComponent<MainMenuBtnAni>().show(transform.Find(_pathMenuBtns[currentMenuPoint]).transform);
	}
	
	#region MENU BUTTONS
	
	void OnEnable()
	{
		// Removing a freshly created delegate in OnDisable works because delegates for the same
		// method and target compare equal.
		GetComponent<MainMenuBtnAni>().onEventMenuBtnPressed += new MainMenuBtnAni.EventMenuBtn(onMenuBtnPressed);
		GetComponent<MainMenuBtnAni>().onEventMenuBtnAniShowEnded += new MainMenuBtnAni.EventMenuBtn(onMenuBtnAniShowEnded);
		GetComponent<MainMenuBtnAni>().onEventMenuBtnAniHiddeEnded += new MainMenuBtnAni.EventMenuBtn(onMenuBtnAniHiddeEnded);
	}
	
	void OnDisable()
	{
		GetComponent<MainMenuBtnAni>().onEventMenuBtnPressed -= new MainMenuBtnAni.EventMenuBtn(onMenuBtnPressed);
		GetComponent<MainMenuBtnAni>().onEventMenuBtnAniShowEnded -= new MainMenuBtnAni.EventMenuBtn(onMenuBtnAniShowEnded);
		GetComponent<MainMenuBtnAni>().onEventMenuBtnAniHiddeEnded -= new MainMenuBtnAni.EventMenuBtn(onMenuBtnAniHiddeEnded);
	}
	
	void onMenuBtnPressed(GameObject g, int index)
	{
		Debug.Log("onMenuBtnPressed " + index + " / " + currentMenuPoint);
		AudioManager.instance.playSound("click");

		_currentClickIndex = index;

		//show game center ui
		if(currentMenuPoint == (int)MenuPoint.Achievements)
		{
			if(_currentClickIndex == 13)
			{
				//leaderboards
				SocialWrapper.showLeaderboardUI();
			}
			if(_currentClickIndex == 14)
			{
				//achievements
				SocialWrapper.showAchievementsUI();
			}
		}
		//toggle sound/music etc in options
		else if(currentMenuPoint == (int)MenuPoint.Options)
		{
			switch(_currentClickIndex)
			{
				case 0:
					bool giroscopeIsOn = UserPrefs.getBool(UserPrefs.Field.GIROSCOPE);
					// The label shows the state after the toggle: if the gyroscope was on, the
					// label becomes "giroscope off" and the stored value flips to false.
					g.transform.Find("text").GetComponent<TextMesh>().text = (giroscopeIsOn ? "giroscope off" : "giroscope on");
					UserPrefs.setValue(UserPrefs.Field.GIROSCOPE, !giroscopeIsOn);
					break;
				case 1:
					bool musicIsOn = UserPrefs.getBool(UserPrefs.Field.MUSIC);
					g.transform.Find("text").GetComponent<TextMesh>().text = (musicIsOn ? "music off" : "music on");
					UserPrefs.setValue(UserPrefs.Field.MUSIC, !musicIsOn);
					break;
				case 2:
					bool soundFxIsOn = UserPrefs.getBool(UserPrefs.Field.SOUNDFX);
					g.transform.Find("text").GetComponent<TextMesh>().text = (soundFxIsOn ? "soundFX off" : "soundFX on");
					UserPrefs.setValue(UserPrefs.Field.SOUNDFX, !soundFxIsOn);
					break;
				case 3:
					bool sfxIsOn = UserPrefs.getBool(UserPrefs.Field.SFX);
					g.transform.Find("text").GetComponent<TextMesh>().text = (sfxIsOn ? "sfx no" : "sfx yes");
					UserPrefs.setValue(UserPrefs.Field.SFX, !sfxIsOn);
					
					// Fog and quality are reapplied at once, the same way Start applies them.
					RenderSettings.fog = UserPrefs.getBool(UserPrefs.Field.SFX);
					QualitySettingsHelper.SetQualityByName(UserPrefs.getBool(UserPrefs.Field.SFX) ? "Good" : "Fast");
					break;
				case 4:
					// Resets both the preferences and the stored game data.
					UserPrefs.setupDefault();
					Data.reset();
					break;
			}
		}
	}
	
	void onMenuBtnAniShowEnded(GameObject g, int index)
	{
	}
	
	//separate btn container animation
	void onMenuBtnAniHiddeEnded(GameObject g, int index)
	{
		switch(currentMenuPoint)
		{
			case (int)MenuPoint.MainMenu:
				// Main menu buttons 0 to 5 lead to level select, options, help, credits, stats and
				// achievements.
				switch(_currentClickIndex)
				{
					case 0:
						showMenu(MenuPoint.LevelSelect);
						break;
					case 1:
						UserPrefs.log();

						// Labels are set from the current preferences before the options container
						// appears, so each shows its stored state.
						transform.Find(_pathMenuBtns[(int)MenuPoint.Options] + "/APrefPauseBtn_switch/text").GetComponent<TextMesh>().text = (!UserPrefs.getBool(UserPrefs.Field.GIROSCOPE) ? "giroscope off" : "giroscope on");
						transform.Find(_pathMenuBtns[(int)MenuPoint.Options] + "/BPrefPauseBtn_switch/text").GetComponent<TextMesh>().text = (!UserPrefs.getBool(UserPrefs.Field.MUSIC) ? "music off" : "music on");
						transform.Find(_pathMenuBtns[(int)MenuPoint.Options] + "/CPrefPauseBtn_switch/text").GetComponent<TextMesh>().text = (!UserPrefs.getBool(UserPrefs.Field.SOUNDFX) ? "soundFX off" : "soundFX on");
						transform.Find(_pathMenuBtns[(int)MenuPoint.Options] + "/DPrefPauseBtn_switch/text").GetComponent<TextMesh>().text = (!UserPrefs.getBool(UserPrefs.Field.SFX) ? "sfx no" : "sfx yes");
					
						showMenu(MenuPoint.Options);
						break;
					case 2:
						showMenu(MenuPoint.HelpScreen);
						break;
					case 3:
						showMenu(MenuPoint.Credits);
						break;
					case 4:
						showMenu(MenuPoint.Stats);
						break;
					case 5:
						showMenu(MenuPoint.Achievements);
						break;
				}
				break;
			case (int)MenuPoint.Options:
				showMenu(MenuPoint.MainMenu);
				break;
			case (int)MenuPoint.ArMode:
				break;
			case (int)MenuPoint.HelpScreen:
				showMenu(MenuPoint.MainMenu);
				break;
			case (int)MenuPoint.Credits:
				showMenu(MenuPoint.MainMenu);
				break;
			case (int)MenuPoint.Stats:
				showMenu(MenuPoint.MainMenu);
				break;
			case (int)MenuPoint.Achievements:
				showMenu(MenuPoint.MainMenu);
				break;
			case (int)MenuPoint.LevelSelect:
				// Level buttons are indices 0 to 7, and a locked one does nothing here; index 8 or
				// above returns to the main menu.
				if(_currentClickIndex < 8 && !GetComponent<MainMenuBtnAni>().isLevelSelectBtnLocked(g))
				{
					//hide level select container to show level select scene
					BlackFade.run(true, startGame);
				}
				else if(_currentClickIndex >= 8)//last button is goBack
				{
					showMenu(MenuPoint.MainMenu);
				}
				break;
		}
	}
	
	void showMenu(MenuPoint mp)
	{
		GetComponent<MainMenuBtnAni>().show(transform.Find(_pathMenuBtns[(int)mp]).transform);
		// Set after show, so currentMenuPoint names the container now animating in.
		currentMenuPoint = (int)mp;
	}
	
	void startGame()
	{
		// Button indices are zero-based and scenes are numbered from 1, so index 0 loads "scene1".
		int selectedLevel = _currentClickIndex + 1;
		if(selectedLevel == 1) AudioManager.instance.playSound("car_crash");
		AudioManager.instance.fadeOutMusic(1f);
		// Runs as the fade-out callback, so the scene loads once the screen is fully black.
		SceneLoader.loadLevel("scene" + selectedLevel);
	}
	#endregion
}
