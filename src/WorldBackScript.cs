/*
 * Prepares a world map scene in Awake: it resets the time scale and the map tilt index, logs the
 * scene entry, shows the ad banner on a locked game, points the platform GUI at its main screen
 * and starts the frontend music. It also keeps eleven flags that act as an input lock.
 * LevelButtonScript clears a flag while a path animates and sets it again in show, and the level
 * buttons and the back button respond only while all eleven are true.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBackScript : MonoBehaviour {
	public int worldIndex;
	private GameSetup gameSetup;
	public bool[] levelUnlocked;
	
	// PlatformGUI
	private PlatformGUI platformGUI;

	// Use this for initialization
	void Awake () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		Time.timeScale = 1.0f;
		gameSetup.tiltTargetIndex = -1;
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("enterScene", "true");
		FlurryAndroid.logEvent("World"+worldIndex+"Scene", eventParams, false);
		if(!gameSetup.GetComponent<Settings>().isGameUnlocked) {
			FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND", FlurryAdPlacement.TOP_BANNER);
		}
		gameSetup.hasToUnlockPrevGame = false;
		GameObject mainGUI = GameObject.FindGameObjectWithTag("MainGUI");
		if(mainGUI == null) {
			platformGUI = null;
		} else {
			platformGUI = mainGUI.GetComponent<PlatformGUI>();
		}
		if(platformGUI != null) {
			platformGUI.expand = false;
			platformGUI.activeMenu = PlatformGUI.MenuOptions.Highscores;
			if(platformGUI.logged) {
				platformGUI.currentGUIMethod = platformGUI.MainScreen;
			}
		}
		// These are built in Awake so they exist before any LevelButtonScript.Start calls
		// setUnlockedLevel; the valid indices are 0 to 10.
		levelUnlocked = new bool[11];
		for(int i = 0; i < 11; i++) {
			levelUnlocked[i] = true;
		}
		AudioManager.stopAllSFX();
		// Music that is already playing continues when coming from another frontend scene.
		if(!AudioManager.isMusicPlaying("FRONTEND")) {
			AudioManager.stopAllMusic();
			AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/FRONTEND") as AudioClip, true);
		}
		gameSetup.calculatePlayerStars();
		if(platformGUI != null) {
			StartCoroutine(platformGUI.SubmitAchievements());
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI() {
		// Set the proper depth for the plane collider
		GUI.depth = 3;
		
		GUI.skin = Resources.Load("GUI/MainSkin") as GUISkin;
		// Exit button
		if(GUI.Button(new Rect(Screen.width*0.75f,Screen.height*0.8f,Screen.height*0.125f,Screen.height*0.1f), "", "SpaceBackButton") && areAllLevelsUnlocked()) {
			gameSetup.sceneToLoadName = "SpaceMap";
			Application.LoadLevel("LoadingScene");
		}
	}
	
	public void setUnlockedLevel(int index, bool unlocked) {
		levelUnlocked[index] = unlocked;
	}

	public bool areAllLevelsUnlocked() {
		for(int i = 0; i < 11; i++) {
			if(!levelUnlocked[i])
				return false;
		}
		return true;
	}
}
