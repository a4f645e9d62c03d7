/*
 * Periodically spits balls from a pooled supply. Nothing happens until SetActive(true). After
 * that, each Update past nextPukingTime calls spitBall and schedules the next spit
 * timeBetweenPukings seconds later. spitBall takes a ball from the pool and gives it a random
 * color from the game state's current list. It scales the ball to gameSetup.ballSize, places it at
 * the mouth and shoots it toward the matrix.
 */
using UnityEngine;

public class MinionTrompetaScript : MonoBehaviour {

	private GameSetup gameSetup;

	private float nextPukingTime;
	public float timeBetweenPukings = 5;

	public Transform mouth;
	
	private PoolManager poolManager;

	private GameStateScript gameState;
	
	/// <summary>
	/// Defaults to false, so a new minion stays idle until SetActive is called.
	/// </summary>
	private bool isActive;

	// Use this for initialization
	void Start () {
		
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
		GetComponent<Sprite>().Play("Idle", false, false, 0);

		// The timer starts in Start even while inactive. If activation comes after more than 5
		// seconds, the first spit happens on the first active frame.
		nextPukingTime = Time.time + timeBetweenPukings;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isActive) {
			return;
		}
		if(Time.time > nextPukingTime) {
			
			spitBall();
		
			nextPukingTime = Time.time + timeBetweenPukings;
		}

	}
	
	void spitBall() {

		BallScript ball = poolManager.getBall();
		// The color comes from the game state's list for a null argument, so spat balls follow the
		// colors currently in play.
		BallScript.BallColor color = GameManagerScript.GetRandomList<BallScript.BallColor>(gameState.getBallColorList(null));

		ball.initBall(color, BallScript.BallType.REGULAR_BALL, 1, false, 0);

		ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		// x and y come from the mouth, while z is fixed at -0.1 regardless of the mouth's depth.
		ball.transform.position = new Vector3(mouth.position.x, mouth.position.y, -.1F);

		ball.shootToMatrix(Vector2.zero, .15F);

		GetComponent<Sprite>().Play("Spit", "Idle", 0);

		AudioManager.SetAudioPlay( 
		                          AudioManager.SoundType.SFX, 
		                          Resources.Load("Audio/SFX/300_minionTrompeta") as AudioClip
		                         );

	}

	public void SetActive(bool active) {
		isActive = active;
	}

}
