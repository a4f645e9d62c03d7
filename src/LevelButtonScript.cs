/*
 * A world-map button for one level that holds that level's play settings. Start shows or hides the
 * button from GameSetup.levelInfo and draws the saved stars and the challenge icon. When levels
 * are being unlocked and this is the current level, Start also plays its outgoing paths. A click
 * copies the settings into GameSetup and loads the level's mode scene. While a path animates,
 * WorldBackScript's lock flags block every button and the back button until PathScript reaches its
 * level and calls show.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelButtonScript : MonoBehaviour {
	private GameSetup gameSetup;
	/// <summary>
	/// Both level and world are one-based; levelInfo is indexed [world-1, level-1], so world 2
	/// level 3 reads [1,2].
	/// </summary>
	public int level;
	public int world;
	public string levelName;
	public string levelMode;	
	public List<BallScript.BallType> ballTypeList;
	// Survival
	public int survivalTargetTime;
	public int survivalTargetScore;
	public int survivalTargetCombo;
	// TimeAttack
	public int timeAttackInitTime;
	public int timeAttackTargetTime;
	public int timeAttackTargetScore;
	public int timeAttackTargetCombo;
	// Matrix
	public int matrixNumBalls;
	public int matrixNumColors;
	public List<PathScript> pathList;
	/// <summary>
	/// The path leading into this button; it is shown or hidden together with the button.
	/// </summary>
	public PathScript inPath;
	public BallScript.BallType newBallType;
	
	// PlatformGUI
	public PlatformGUI platformGUI;

	public WorldBackScript worldScene;

	// Use this for initialization
	void Start () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		GameObject mainGUI = GameObject.FindGameObjectWithTag("MainGUI");
		// In scenes without a main GUI this stays null, and Update still passes it to
		// Util.isPlatformActive.
		if(mainGUI == null) {
			platformGUI = null;
		} else {
			platformGUI = mainGUI.GetComponent<PlatformGUI>();
		}
		if(gameSetup.levelInfo[world-1,level-1].unlocked) {
			gameObject.SetActiveRecursively(true);
			if(inPath != null)
				inPath.setVisible(true);
			// Stars are drawn only once the level has a score, using children named "Star1" up to
			// "StarN".
			if(gameSetup.levelInfo[world-1,level-1].score > 0) {
				for(int i = 0; i < gameSetup.levelInfo[world-1,level-1].stars; i++) {
					GameObject star = transform.FindChild("Star"+(i+1)).gameObject;
					star.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/WorldMap/estrella_blanca") as Texture);
				}
			}
			if(gameSetup.levelInfo[world-1,level-1].challenge) {
				GameObject challengeIcon = transform.FindChild("Challenge").gameObject;
				challengeIcon.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/WorldMap/icono_reto") as Texture);
			}
		} else {
			gameObject.SetActiveRecursively(false);
			if(inPath != null)
				inPath.setVisible(false);
		}
		if(gameSetup.hasToUnlockLevels && gameSetup.currentLevel == level) {
			showPathList();
		}
	}

	// Update is called once per frame
	void Update () {
		// While the platform GUI is active, the banner is removed and clicks are ignored.
		if(Util.isPlatformActive(platformGUI)) {
			FlurryAndroid.destroyBanner();
			return;
		}
		if(!gameSetup.GetComponent<Settings>().isGameUnlocked) {
			FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND", FlurryAdPlacement.TOP_BANNER);
		}
		if(Input.GetMouseButtonDown(0)) {
			// A level that is still being unlocked anywhere on the map blocks clicks on every
			// button.
			if(worldScene.areAllLevelsUnlocked()) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, 200f)) {
					// Every button casts the ray on each click, and only the one that was hit
					// acts.
					if(hit.collider.gameObject == gameObject) {
						if(platformGUI != null) {
							platformGUI.currentGUIMethod = platformGUI.Hide;
						}
						gameSetup.isStoryMode = true;
						gameSetup.currentWorld = world;
						gameSetup.currentLevel = level;
						gameSetup.currentLevelName = levelName;
						gameSetup.currentLevelMode = levelMode;
						// Survival
						gameSetup.survivalTargetTime = survivalTargetTime;
						gameSetup.survivalTargetScore = survivalTargetScore;
						gameSetup.survivalTargetCombo = survivalTargetCombo;
						// TimeAttack
						gameSetup.timeAttackInitTime = timeAttackInitTime;
						gameSetup.timeAttackTargetTime = timeAttackTargetTime;
						gameSetup.timeAttackTargetScore = timeAttackTargetScore;
						gameSetup.timeAttackTargetCombo = timeAttackTargetCombo;
						// Matrix
						gameSetup.matrixWidth = matrixNumBalls;
						gameSetup.numBallColors = matrixNumColors;
						// levelMode also serves as the name of the scene to load.
						gameSetup.sceneToLoadName = levelMode;
						Application.LoadLevel("LoadingScene");
					}
				}
			}
		}
	}
	
	public void show() {
		// The unlock is saved before the map's lock flag for this level is cleared.
		gameSetup.levelInfo[world-1,level-1].unlocked = true;
		gameSetup.GetComponent<SaveAndLoad>().Save();
		gameObject.SetActiveRecursively(true);
		worldScene.setUnlockedLevel(level-1, true);
	}
	
	public void showPathList() {
		foreach(PathScript path in pathList) {
			path.show();
			// Marks the destination level locked until its PathScript has shown each dot, one
			// second apart, and then calls that level's show.
			worldScene.setUnlockedLevel(path.level.level-1, false);
		}
	}
}
