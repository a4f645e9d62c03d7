/*
 * Runs the end-of-level results screen. A caller passes the finished level's numbers to init,
 * which fills the 3D text fields, lights the earned stars and the pet, picks which exit button
 * shows, and stores hasWonLevel and totalScoreValue for later. Update then polls the buttons every
 * frame. Retry reloads the current mode, exit picks a destination from the world and level held in
 * the shared GameSetup, and share opens a prefilled feed-dialog URL. Every scene change sets
 * GameSetup.sceneToLoadName and then loads "LoadingScene".
 */
using UnityEngine;
using System.Collections;

public class GUILevelCompleteScript : MonoBehaviour {
	private GameSetup gameSetup;
	private GameStateScript gameState;
	
	public string currentModeSceneName;
	public string exitSceneName;
	public Button3D retryButton;
	public Button3D exitTickButton;
	public Button3D exitCrossButton;
	public GameObject shareBox;
    public bool showSubmitScore = true;
	public Button3D shareButton;
	public Text3D maxCombo;
	public Text3D poppedBalls;
	public Text3D droppedBalls;
	public Text3D timeBonus;
	public Text3D totalScore;
	/// <summary>
	/// Set by init and read only when the share text is built.
	/// </summary>
	private int totalScoreValue;
	/// <summary>
	/// Set by init; the exit routing checks it so that a lost boss level never goes to the
	/// boss-defeated or space map scenes.
	/// </summary>
	public bool hasWonLevel;
	public GameObject[] stars;
	public GameObject pet;

	// Use this for initialization
	void Start () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
	}
	
	// Update is called once per frame
	void Update () {
		if(retryButton.Pressed) {
			// The loading scene reads sceneToLoadName, so it has to be written before LoadLevel.
			gameSetup.sceneToLoadName = currentModeSceneName;
			Application.LoadLevel("LoadingScene");
		}
		if(exitTickButton.Pressed || exitCrossButton.Pressed) {
			AudioManager.stopAllSFX();
			AudioManager.stopAllMusic();
			// A nonempty exitSceneName skips all of the routing by world and level below.
			if(exitSceneName != string.Empty) {
				gameSetup.sceneToLoadName = exitSceneName;
				Application.LoadLevel("LoadingScene");
			} else {
				// World and two-digit level are joined with no separator. For example, world 2 level 11
				// gives "211" and world 10 level 9 gives "1009".
				string currentLevel = string.Empty+gameSetup.currentWorld+gameSetup.currentLevel.ToString("00");
				// This runs before the boss cases, so on a locked game level "211" goes to the
				// purchase screen even when its boss was beaten.
				if(currentLevel == "211" && !gameSetup.GetComponent<Settings>().isGameUnlocked) {
					gameSetup.sceneToLoadName = "ThanksPurchaseScreen";
					Application.LoadLevel("LoadingScene");
				} else 
				if(gameState.isBossLevel && hasWonLevel && (currentLevel == "511" || currentLevel == "711" || currentLevel == "811" || currentLevel == "911" ||
					currentLevel == "1009" || currentLevel == "1010" || currentLevel == "1011")) {
					gameSetup.sceneToLoadName = "BossDefeatedScene";
					Application.LoadLevel("LoadingScene");
				} else 
				if(gameState.isBossLevel && hasWonLevel && (currentLevel == "111" || currentLevel == "211" || currentLevel == "311" || currentLevel == "411" || currentLevel == "611")) {
					// Zero-based world index for the space map; for example, world 3 gives 2.
					// WorldBackScript.Awake sets it back to -1.
					gameSetup.tiltTargetIndex = gameSetup.currentWorld-1;
					gameSetup.sceneToLoadName = "SpaceMap";
					Application.LoadLevel("LoadingScene");
				} else {
					// Default route back to the current world's map scene, for example "World4".
					gameSetup.sceneToLoadName = "World"+gameSetup.currentWorld;
					Application.LoadLevel("LoadingScene");
				}
			}
			// The ad banner is removed when leaving, but only if the game is not unlocked.
			if(!gameSetup.GetComponent<Settings>().isGameUnlocked) {
				FlurryAndroid.destroyBanner();
			}
		}
		if(shareButton.Pressed) {
			string url = string.Empty;
			// Dashed and unpadded, unlike the key above; for example, world 2 level 5 gives "2-5".
			string levelText = gameSetup.currentWorld+"-"+gameSetup.currentLevel;
			// The text follows the device language; any language other than Spanish or French gets
			// the English text. The score and levelText are inserted as they are.
			if(Application.systemLanguage.ToString() == "Spanish") {
				url = "https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http://www.facebook.com/ExampleGamePage&picture=http://www.gamemaker.example/img/juegos/space/space.png&name=%C2%A1Tengo%20una%20nueva%20puntuaci%C3%B3n%20en%20Klopex%20Galactic%20Bubble!&caption=%C2%A1Sup%C3%A9rame%20si%20puedes!&description=He%20conseguido%20"+totalScoreValue+"%20puntos%20en%20el%20nivel%20"+levelText+"%20de%20Klopex.&redirect_uri=http://www.facebook.com/ExampleGamePage";
			} else if(Application.systemLanguage.ToString() == "French") {
				url = "https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http://www.facebook.com/ExampleGamePage&picture=http://www.gamemaker.example/img/juegos/space/space.png&name=%20J'ai%20obtenu%20un%20nouveau%20score%20dans%20Klopex%20Galactic%20Bubble!&caption=D%C3%A9passes-moi%20si%20tu%20peux!&description=J'ai%20"+totalScoreValue+"%20points%20au%20niveau%20"+levelText+"%20de%20Klopex.&redirect_uri=http://www.facebook.com/ExampleGamePage";
			} else {
				url = "https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http://www.facebook.com/ExampleGamePage&picture=http://www.gamemaker.example/img/juegos/space/space.png&name=%20I%20just%20got%20a%20new%20score%20playing%20Klopex%20Galactic%20Bubble!&caption=Beat%20me%20if%20you%20can!&description=I%20achieved%20"+totalScoreValue+"%20points%20at%20"+levelText+"%20level%20of%20Klopex!&redirect_uri=http://www.facebook.com/ExampleGamePage";
			}
			Application.OpenURL(url);
		}
	}
	
	public void init(int maxComboValue, int poppedBallsValue, int droppedBallsValue,
						float timeBonusValue, int numStars, bool hasPet, bool levelHasPet, bool hasWon) {
		// Exactly one of the two exit buttons is active, and Update handles both the same way, so
		// they differ only in how they look.
		if(hasWon) {
			exitTickButton.gameObject.SetActiveRecursively(true);
			exitCrossButton.gameObject.SetActiveRecursively(false);
		} else {
			exitTickButton.gameObject.SetActiveRecursively(false);
			exitCrossButton.gameObject.SetActiveRecursively(true);
		}
		// The share box appears only on a win, and only when showSubmitScore is set.
		shareBox.SetActiveRecursively(showSubmitScore && hasWon);
		hasWonLevel = hasWon;
		// The score is popped plus dropped, scaled by the time bonus and truncated; for example,
		// (1200 + 301) * 1.25 = 1876.25 gives 1876.
		totalScoreValue = poppedBallsValue + droppedBallsValue;
		totalScoreValue = (int) (totalScoreValue *  timeBonusValue);
		maxCombo.setValue(maxComboValue);
		poppedBalls.setValue(poppedBallsValue);
		droppedBalls.setValue(droppedBallsValue);
		// The bonus is shown as the raw float, for example "x1.5".
		timeBonus.text.text = "x"+timeBonusValue;
		totalScore.setValue(totalScoreValue);
		// Stars 0 to numStars-1 get the white texture, a pop and the star sound each; numStars
		// must not exceed stars.Length.
		for(int i = 0; i < numStars; i++) {
			stars[i].renderer.material.SetTexture("_MainTex", Resources.Load("Textures/WorldMap/estrella_blanca") as Texture);
			stars[i].GetComponent<PopScript>().init();
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/380_estrellaFrontEnd") as AudioClip, false);
		}
		// Visibility only tells whether the level has a pet; hasPet then switches it to the active
		// texture after a delay.
		pet.renderer.enabled = levelHasPet;
		if(hasPet) {
			StartCoroutine(ShowPet());
		}
	}
	
	private IEnumerator ShowPet() {
		// Waits so that the pet pops after the stars.
		yield return new WaitForSeconds(0.75f);
		pet.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/GUI/perrillo_active") as Texture);
		pet.GetComponent<PopScript>().init();
	}
}
