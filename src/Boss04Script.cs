/*
 * Runs a boss that fires volleys of balls from its cannons and takes damage when a moving ball
 * hits it. Update counts down to each volley and fires one ball per cannon, 1.5 s apart. When the
 * matrix is cleared, matrixCleared disables the attach point and stops shooting, and Update
 * restores both after restoreTime. A hit calls hurt, which cancels any pending restore.
 * OnHitMovementFinished then restores play and OnBlinkFinished ends invulnerability.
 */
using UnityEngine;

public class Boss04Script : BossScript {
	
	private GameStateScript gameState;
	private GameSetup gameSetup;
	private bool canShoot = true;
	
	private bool isShooting;
	private float shootCounter;
	private int numBalls;
	private int maxBalls;
	public float timeBetweenShootings = 10.0f;
	
	public AttachPointScript attachPoint;
	public MatrixScript matrix;
	private float nextShootingTime;
	
	public bool hasToRestore;
	private float restoreTime = 7.5f;
	private float nextRestoreTime;
	
	public Transform[] cannonList;
	public Transform boss;
	
	public GameObject bossEntity;
	private bool isInvulnerable;
	
	
	public Sprite[] explosionArray;
	
	private PoolManager poolManager;
	
	public int damageValue;
	
	// Use this for initialization
	void Start () {
		
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		// Balls shrink as the matrix widens: if matrixWidth is twice minMatrixWidth, ballSize is
		// half of minBallSize.
		gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;
		
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
		
		nextShootingTime = Time.time + timeBetweenShootings;
		
		// A volley fires one ball per cannon, using numBalls as the cannon index, so maxBalls must
		// not exceed cannonList.Length.
		maxBalls = cannonList.Length;
		
		for(int i=0; i<explosionArray.Length; i++) {
			explosionArray[i].Play("Idle", false, false, 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isBossDead || !isActive) {
			return;
		}
		
		if(Time.time > nextShootingTime && !isShooting) {
			throwBalls();
		}
		
		if(isShooting) {
			shootCounter -= Time.deltaTime;
			
			// The counter keeps falling while canShoot is false, so the first shot after a restore
			// fires on the next frame. With three cannons, shots go about 1.5, 3.0 and 4.5 s into
			// the volley, and at about 6.0 s the volley ends and the next one is scheduled.
			if(shootCounter<0 && canShoot) {
				if(numBalls<maxBalls) {
					shootBall();
					shootCounter = 1.5f;
					numBalls++;
				} else {
					numBalls = 0;
					isShooting = false;
					nextShootingTime = Time.time + timeBetweenShootings;
				}
			}
		}
		
		// Runs only if matrixCleared set the restore and no hurt cancelled it in the meantime.
		if(hasToRestore && Time.time > nextRestoreTime) {
			
			hasToRestore = false;
			
			attachPoint.gameObject.SetActiveRecursively(true);
			
			canShoot = true;
			
			matrix.initMatrix();
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Ball") {
		
			// Balls that are not moving and hits taken while invulnerable are ignored, so a hit
			// during the shake or blink is not counted.
			if(other.GetComponent<BallScript>().isMoving && !isInvulnerable) {
				hurt();
				other.GetComponent<BallScript>().destroyBall();
				
				gameState.ballRelocated(null);
			}
		}
	}
	
	void hurt() {
		isInvulnerable = true;
		
		// Cancels a pending restore from matrixCleared, so that OnHitMovementFinished restores
		// play instead.
		hasToRestore = false;
		
		bossEntity.GetComponent<HitMovementScript>().init(1.0f);
		
		life.GetComponent<LifeScript>().addLife(-damageValue);
		
		boss.GetComponent<Sprite>().Play("Hurt", "Idle", 0);
		
		AudioManager.SetAudioPlay (AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/470_jefe411Dano") as AudioClip, false);
		
		// Once life reaches zero, isBossDead makes Update return at once, so the boss stops
		// shooting and restoring.
		if(life.life <= 0) {
			isBossDead = true;
			gameState.SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public bool isDead() {
		Debug.Log("Life:" + life.GetComponent<LifeScript>().life);
		return life.GetComponent<LifeScript>().life <= 0;
	}
	
	void throwBalls() {
		
		isShooting = true;
		
		shootCounter = 1.5f;
		
	}
	
	void shootBall() {
		BallScript ball = poolManager.getBall();
		
		BallScript.BallColor color = GameManagerScript.GetRandomList(matrix.randomBallColorList);
		
		ball.initBall(color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		
		ball.transform.localScale = new Vector3 (gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		
		// numBalls picks the cannon, and Update increments it only after this call, so each shot
		// in a volley comes from the next cannon.
		ball.transform.position = cannonList[numBalls].transform.position;
		
		ball.shootToMatrix(cannonList[numBalls].transform.up, 0.15f);
		
		cannonList[numBalls].GetComponent<Sprite>().Play("Shoot", false, false, 0);
		
		boss.GetComponent<Sprite>().Play("Shoot", "Idle", 0);
	}
	
	public void matrixCleared() {
		attachPoint.gameObject.SetActiveRecursively(false);
		
		canShoot = false;
		
		for(int i=0; i<explosionArray.Length; i++) {
			explosionArray[i].Play("Explode", "Idle", 0);
		}
		
		hasToRestore = true;
		
		nextRestoreTime = Time.time + restoreTime;
	}
	
	public void OnHitMovementFinished() {
		bossEntity.GetComponent<BlinkScript>().init(3.0f);
		
		// A dead boss keeps its attach point disabled and its matrix is not rebuilt.
		if(!isBossDead) {
			attachPoint.gameObject.SetActiveRecursively(true);
			
			canShoot = true;
			
			attachPoint.matrix.GetComponent<MatrixScript>().initMatrix();
		}
	}
	
	public void OnBlinkFinished() {
		isInvulnerable = false;
	}
}
