/*
 * Holds and fires the player's cannon ball. setNewBall builds a ball from the preview's values,
 * rerolls the preview and enables shooting. shootBall launches the ball, gives up the reference
 * and disables shooting and hold. TimerFinished fires automatically along a given direction. Game
 * state is kept informed with messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonScript : MonoBehaviour {
	
	private GameManagerScript gameManager;
	public GameObject gameState;
	
	private GameSetup gameSetup;
	
	public bool canShoot = false;
	private bool hasToShoot;
	private Vector2 direction;
	
	public Transform ballPoint;
	public GameObject preview;
	public GameObject hold;
	
	/// <summary>
	/// The loaded ball that has not been fired yet. It is null after a shot until the next
	/// createBall.
	/// </summary>
	public GameObject ball;
	
	public List<BallScript.BallColor> ballColorList;
	
	public BallScript.BallColor ballColor;
	public BallScript.BallType ballType;
	public int comboMultiplier;
	public bool isComboKeeper;
	public int timeValue;
	
	public Sprite cannonSprite;
	
	public AlienScript alien;
	
	private PoolManager poolManager;
	
	// Use this for initialization
	void Start () {
		
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameState = GameObject.FindGameObjectWithTag("GameState");
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
	}
	
	public void shootBall(Vector2 direction) {
		
		AudioManager.SetAudioPlay (AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/80_bolaLanzada") as AudioClip, false);
		
		alien.playAnimation("Lanzar", "Idle", 0);
		
		cannonSprite.Play("Shoot", "Idle", 0);
		
		// Moves the ball from z -0.65 while loaded to -0.55 as it leaves.
		ball.transform.position = new Vector3(ballPoint.transform.position.x, ballPoint.transform.position.y, -0.55f);
		ball.GetComponent<BallScript>().shoot(direction);
		
		if(ball.GetComponent<BallScript>().type == BallScript.BallType.DRILL_BALL) {
			ball.GetComponent<Sprite>().Play("Close", false, false, 0);
		}
		
		// Drops the reference so that the next createBall does not destroy the ball now in flight.
		ball = null;
		canShoot = false;
		
		hold.GetComponent<HoldScript>().enabled = false;
		
		gameState.SendMessage("ShootBall", direction, SendMessageOptions.DontRequireReceiver);
		SendMessage("HasShotBall", direction, SendMessageOptions.DontRequireReceiver);
	}
	
	public BallInfo setNewBall() {
		
		// The ball is built from the preview before the preview rerolls. In the other order, the
		// colour shown in the preview would be skipped.
		BallInfo ballInfo = createBall();
		
		preview.GetComponent<PreviewScript>().setRandomPreviewColorAndType();
		
		canShoot = true;
		
		hold.GetComponent<HoldScript>().enabled = true;
		
		return ballInfo;
	}
	
	public void createBall(BallScript.BallColor color, BallScript.BallType type, int cMultiplier, bool comboKeeper, int tValue) {
		//Create new ball to moves
		
		if(ball != null) {
			ball.GetComponent<BallScript>().destroyBall();
		}
		
		gameState.SendMessage("CannonBall", color, SendMessageOptions.DontRequireReceiver);
		
		gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;
		
		ball = poolManager.getBall().gameObject;
		
		ball.transform.position = new Vector3(ballPoint.transform.position.x, ballPoint.transform.position.y, -0.65f);
		ball.GetComponent<BallScript>().initBall(color, type, cMultiplier, comboKeeper, tValue);
		
		ball.transform.localScale = new Vector3 (gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		
		this.ballColor = color;
		this.ballType = type;
		this.comboMultiplier = cMultiplier;
		this.isComboKeeper = comboKeeper;
		this.timeValue = tValue;
		
		// Sent to the components on the cannon's own object; a CannonTimerScript there restarts
		// its countdown for each new ball.
		SendMessage("CannonEnabled", SendMessageOptions.DontRequireReceiver);
		
		// Regular balls trail a texture named after their colour number, and special balls one
		// named after their type number.
		if(ball.GetComponent<BallScript>().type == BallScript.BallType.REGULAR_BALL) {
			ball.GetComponent<SpriteTrailScript>().init("ball_"+(int)ball.GetComponent<BallScript>().color);
		} else {
			ball.GetComponent<SpriteTrailScript>().init("Special/special_"+(int)ball.GetComponent<BallScript>().type);
		}
		
		ball.GetComponent<Sprite>().Play("Idle", false, false, 0);
	}
	
	public BallInfo createBall() {
		createBall(preview.GetComponent<PreviewScript>().ballColor, preview.GetComponent<PreviewScript>().ballType, preview.GetComponent<PreviewScript>().comboMultiplier, preview.GetComponent<PreviewScript>().isComboKeeper, preview.GetComponent<PreviewScript>().timeValue);
		
		// Reads the same preview values that built the ball, so the returned info matches the
		// loaded ball as long as setNewBall has not rerolled the preview yet.
		return new BallInfo(preview.GetComponent<PreviewScript>().ballColor, preview.GetComponent<PreviewScript>().ballType, preview.GetComponent<PreviewScript>().comboMultiplier, preview.GetComponent<PreviewScript>().isComboKeeper, preview.GetComponent<PreviewScript>().timeValue);
	}
	
	public void TimerFinished(Vector2 direction) {
		shootBall(direction);
		// Fires first, then reports the skipped turn.
		gameState.SendMessage("ShotSkipped", SendMessageOptions.DontRequireReceiver);
	}
}
