/*
 * Handles the pause menu each frame by polling the Pressed flags of its buttons. Resume unpauses
 * the game, while retry, exit and full-game store a target scene in GameSetup and switch to
 * LoadingScene. Each handler clears its flag, resets the button to its off texture, and removes
 * the banner when the game is not unlocked.
 */
using UnityEngine;

public class GUIPauseScript : MonoBehaviour {

	private GameSetup gameSetup;

	private GameStateScript gameState;
	
	public Button3D resumeButton;
	
	public Button3D retryButton;
	
	public Button3D exitButton;

	public Button3D fullGameButton;

	public string modeSceneName; // write at editor

	public string exitSceneName; // write at editor

	// Use this for initialization
	void Start () {
		 gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		 gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
	}
	
	// Update is called once per frame
	void Update () {
		// Pressed is cleared by hand in each branch; otherwise the same press would be handled
		// again on the next frame.
		if (resumeButton.Pressed) {
			// Set new context
			gameState.setPause(false);
			resumeButton.Pressed = false;
			resumeButton.isActive = true;
			resumeButton.renderer.material.mainTexture = resumeButton.off;

			if (!gameSetup.GetComponent<Settings>().isGameUnlocked) {
				FlurryAndroid.destroyBanner();
			}
			
		}
		if (retryButton.Pressed) {
			// Set new context
			gameSetup.sceneToLoadName = modeSceneName;
			Application.LoadLevel("LoadingScene");
			retryButton.Pressed = false;
			retryButton.isActive = true;
			retryButton.renderer.material.mainTexture = retryButton.off;

			if (!gameSetup.GetComponent<Settings>().isGameUnlocked) {
				FlurryAndroid.destroyBanner();
			}
			
		}
		if (exitButton.Pressed) {
			// Set new context
			gameSetup.sceneToLoadName = exitSceneName;
			Application.LoadLevel("LoadingScene");
			exitButton.Pressed = false;
			exitButton.isActive = true;
			exitButton.renderer.material.mainTexture = exitButton.off;
			// exit without unlocking new levels
			gameSetup.hasToUnlockLevels = gameSetup.hasToUnlockPrevGame;

			if (!gameSetup.GetComponent<Settings>().isGameUnlocked) {
				FlurryAndroid.destroyBanner();
			}
			
		}
		// fullGameButton may be left unassigned, so it alone is null-checked.
		if (fullGameButton != null && fullGameButton.Pressed) {
			// Set new context
			gameSetup.sceneToLoadName = "ThanksPurchaseScreen";
			Application.LoadLevel("LoadingScene");
			fullGameButton.Pressed = false;
			fullGameButton.isActive = true;
			fullGameButton.renderer.material.mainTexture = fullGameButton.off;

			if (!gameSetup.GetComponent<Settings>().isGameUnlocked) {
				FlurryAndroid.destroyBanner();
			}
		}
	}
}
