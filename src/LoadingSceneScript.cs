/*
 * Stops all sounds, plays the loading animation and starts loading, asynchronously, the scene
 * named by gameSetup.sceneToLoadName, which must be set beforehand.
 */
using UnityEngine;

public class LoadingSceneScript : MonoBehaviour {

	private GameSetup gameSetup;

	public Sprite loadingSprite;

	void Start(){
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

		AudioManager.stopAllSFX();
		AudioManager.stopAllMusic();

		loadingSprite.Play("Idle");

		Application.LoadLevelAsync(gameSetup.sceneToLoadName);
	}
	
	void Update(){

	}

}
