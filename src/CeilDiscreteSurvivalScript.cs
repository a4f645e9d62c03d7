/*
 * Counts shots. At maxShots it resets the count, has the game state make the attached matrix fall,
 * stops the matrix shaking and plays a descent sound. Shaking starts two shots before the fall.
 */
using UnityEngine;

public class CeilDiscreteSurvivalScript : MonoBehaviour {
	private GameManagerScript gameManager;
	public GameStateScript gameState;
	public int maxShots = 8;
	public int numShots;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
	}
	
	// Update is called once per frame
	void Update () {
		if(numShots == maxShots){
			numShots = 0;
			gameState.SendMessage("MatrixFall",GetComponent<AttachPointScript>().matrix);
			GetComponent<AttachPointScript>().matrix.SendMessage("EndShaking", SendMessageOptions.DontRequireReceiver);
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/360_matrizDesciende") as AudioClip);
		}
	}
	
	public void incNumShot(){
		numShots++;
		// With maxShots 8 the matrix starts shaking on the sixth shot and falls after the eighth.
		if(maxShots-numShots == 2){
			GetComponent<AttachPointScript>().matrix.SendMessage("StartShaking", SendMessageOptions.DontRequireReceiver);
		}
	}
}
