/*
 * Sets up and drives the space map. Awake loads saved data, logs the visit, and configures the
 * platform GUI. It then picks which world or trek the camera should fly to and swaps the in-game
 * music for the front-end track. Finally it recalculates stars, submits achievements and shows the
 * banner if needed. Update eases the camera toward target until it arrives, then clears target;
 * WorldAsteroidScript sets target again when a node is selected. OnGUI draws a back button to the
 * front end.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldCamera : MonoBehaviour {
	
	private GameSetup gameSetup;
	
	public Transform target;
	
	public Transform[] worldList;
	public Transform[] spaceTrekList;
	
	private PlatformGUI platformGUI;
	
	void Awake() {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

		// Load runs before any gameSetup field is read below, so the target choice uses the saved
		// progress.
		gameSetup.GetComponent<SaveAndLoad>().Load();

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("enterScene", "true");
		FlurryAndroid.logEvent("SpaceMapScene", parameters);

		gameSetup.hasToUnlockPrevGame = false;
		
		GameObject go = GameObject.FindGameObjectWithTag("MainGUI");
		
		if(go == null) {
			platformGUI = null;	
		} else {
			platformGUI = go.GetComponent<PlatformGUI>();
		}
		
		if(platformGUI != null) {
			platformGUI.expand = false;
			platformGUI.activeMenu = PlatformGUI.MenuOptions.Highscores;
			if(platformGUI.logged) {
				platformGUI.currentGUIMethod = platformGUI.MainScreen;
			}
				
		}
		
		// Resetting the time scale keeps Time.deltaTime, and so the camera easing in Update, at
		// normal speed.
		Time.timeScale = 1;
		
		Debug.Log("World: " + gameSetup.lastUnlockedWorld);
		
		// A tiltTargetIndex of -1 means no explicit return target. Index 9 points at the last
		// world, and any other index points at that trek.
		if(gameSetup.tiltTargetIndex != -1) {
			if(gameSetup.tiltTargetIndex == 9) {
				target = worldList[9];
			} else {
				target = spaceTrekList[gameSetup.tiltTargetIndex];
			}
		} else if(gameSetup.lastUnlockedWorld > 0) {
			
			// For example, with lastUnlockedWorld 3, a cleared trek 2 focuses worldList[3], and an
			// uncleared one focuses spaceTrekList[2]. For world 1 the fallback is the first world
			// instead.
			if(gameSetup.spaceTrekCleared[gameSetup.lastUnlockedWorld - 1].cleared) {
				target = worldList[gameSetup.lastUnlockedWorld];
			} else {
				if(gameSetup.lastUnlockedWorld == 1) {
					target = worldList[0];
				} else {
					target = spaceTrekList[gameSetup.lastUnlockedWorld - 1];
				}
			}
		} else {
			target = worldList[0];
		}
		
		// The explicit target is used once, so later visits fall back to the progress-based
		// choice.
		gameSetup.tiltTargetIndex = -1;
		
		AudioManager.stopMusic ("INGAME");
		AudioManager.stopMusic ("INGAME_DOS");
		AudioManager.stopMusic ("SPACE_TREK");
		
		// FRONTEND is only started when it is not already playing, so it carries on uninterrupted
		// from other front-end scenes.
		if (!AudioManager.isMusicPlaying("FRONTEND")) {			
			AudioManager.SetAudioPlay(
										AudioManager.SoundType.Music, 
										Resources.Load("Audio/Music/FRONTEND") as AudioClip,
										true
									);
		}
		
		gameSetup.calculatePlayerStars();
		
		if(platformGUI != null) {
			StartCoroutine(platformGUI.SubmitAchievements());
		}

		if(!gameSetup.GetComponent<Settings>().isGameUnlocked) {
			FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND", FlurryAdPlacement.BannerBottom);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(target != null) {
			// The camera's depth is replaced by 0 before measuring, so only its xy position is
			// compared with the target.
			if(Vector3.Distance(
				                  	new Vector3(Camera.main.transform.position.x,
				                           		Camera.main.transform.position.y,
												0),
				                  	target.position
								) > 0.1f) {
				
				// Each frame moves a fixed fraction of the remaining gap, about 4 percent at 60
				// fps (2.5 / 60), so the motion slows as it nears the target. The camera's z is
				// kept.
				Vector3 newPos = Vector3.Lerp(
					                          new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y),
					                          new Vector2(target.position.x, target.position.y),
					                          Time.deltaTime * 2.5f
					                          );
				Camera.main.transform.position = new Vector3(newPos.x, newPos.y, Camera.main.transform.position.z);
			} else {
				target = null;
			}
		}	
	}
	
	void OnGUI() {
		GUI.depth = 3;
		GUI.skin = Resources.Load("GUI/MainSkin") as GUISkin;
		
		// The button is placed and sized from the screen: on 1280 by 720 it sits at (960, 576) and
		// measures 90 by 72.
		if(GUI.Button(new Rect(Screen.width * .75F, Screen.height * .8F, Screen.height * .125F, Screen.height * .1F), string.Empty, "SpaceBackButton")) {
			gameSetup.sceneToLoadName = "MainSceneFrontEnd";
			Application.LoadLevel("LoadingScene");
		}
	}
}
