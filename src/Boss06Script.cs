/*
 * Runs a boss that glides back and forth between two points, spits a ball from its mouth on a
 * timer, and changes its weak colour on another timer. Popping a ball of the current colour
 * damages it through PoppedBallColor. A hit starts a shake. OnHitMovementFinished then starts a 3
 * s blink, and OnBlinkFinished ends invulnerability. Clearing the matrix only rebuilds it and does
 * no damage.
 */
using UnityEngine;


public class Boss06Script : BossScript {
	
	private float nextChangeTime;
	public float timeBetweenChanges = 20.0f;
	
	private float nextPukingTime;
	public float timeBetweenPukings = 10.0f;
	
	private GameStateScript gameState;
	private GameSetup gameSetup;
	
	public GameObject brain;
	public GameObject eye;
	public GameObject bubbles;
	public GameObject mouth;
	public GameObject rays;
	
	public Transform left;
	public Transform right;
	private Transform target;
	
	public float speed;
	
	/// <summary>
	/// The colour that hurts the boss, chosen by changeBallColor and shown on the eye texture.
	/// </summary>
	private BallScript.BallColor currentColor;
	
	public MatrixScript matrix;
	
	public Transform bossEntity;
	
	private bool isInvulnerable;
	
	private PoolManager poolManager;
	
	public int damageValue;
	
	// Use this for initialization
	void Start () {
	
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
		
		brain.GetComponent<Sprite>().Play("Idle", false, false, 0);
		bubbles.GetComponent<Sprite>().Play("Idle", false, false, 0);
		mouth.GetComponent<Sprite>().Play("Idle", false, false, 0);
		rays.GetComponent<Sprite>().Play("Idle", false, false, 0);
		
		// The boss heads for left first; Update swaps target each time it arrives.
		target = left;
		
		nextPukingTime = Time.time + timeBetweenPukings;
		nextChangeTime = Time.time + timeBetweenChanges;
		
		// Picks the first weak colour at once, rather than waiting timeBetweenChanges.
		changeBallColor();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isBossDead || !isActive) {
			return;
		}
		
		if(Time.time > nextPukingTime) {
			
			// A puke that falls due while the mouth plays Hurt is skipped, not delayed. The timer
			// is reset either way, so the next try comes a full interval later.
			if(mouth.GetComponent<Sprite>().currentAnimation != "Hurt") {
				pukeBall();
			}
			nextPukingTime = Time.time + timeBetweenPukings;
		}
		
		if(Time.time > nextChangeTime) {
			changeBallColor();
			nextChangeTime = Time.time + timeBetweenChanges;
		}
		
		// Each frame covers the fraction deltaTime*speed of the remaining gap, so the boss slows
		// as it nears the target. With speed 2 and a 0.02 s frame it closes 4% of the gap. Within
		// 1.0 unit the target flips. The z position is kept.
		if(Vector3.Distance(bossEntity.transform.position, target.position) > 1.0f) {
			Vector3 targetPos = Vector3.Lerp (bossEntity.transform.position, target.position, Time.deltaTime*speed);
			bossEntity.transform.position = new Vector3(targetPos.x, targetPos.y, bossEntity.transform.position.z);
		} else {
			if(target == left) {
				target = right;
			} else {
				target = left;
			}
		}
	}
	
	void hurt(int damage) {
		isInvulnerable = true;
		
		bossEntity.GetComponent<HitMovementScript>().init(1.0f);
		
		life.GetComponent<LifeScript>().addLife(-damage);
		
		AudioManager.SetAudioPlay (AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/490_jefe611Dano") as AudioClip, false);
		
		// Death sets isBossDead, so Update returns at once and all puking, colour changes and
		// movement stop.
		if(life.life <= 0) {
			isBossDead = true;
			gameState.SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public bool isDead() {
		return life.GetComponent<LifeScript>().life <= 0;
	}
	
	public void pukeBall() {
		Vector2 initBallPos = mouth.transform.position + new Vector3(Random.Range(1, -1), Random.Range(1, -1), 0);
		
		BallScript ball;
		ball = poolManager.getBall();
		
		BallScript.BallColor color = GameManagerScript.GetRandomList(matrix.randomBallColorList);
		
		ball.GetComponent<BallScript>().initBall(color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		
		ball.transform.localScale = new Vector3 (gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		
		// Places the ball at the mouth at z -0.1, whatever position the initBallPos calculation
		// gives.
		ball.transform.position = new Vector3(mouth.transform.position.x, mouth.transform.position.y, -0.1f);
		
		ball.GetComponent<BallScript>().shootToMatrix(Vector2.zero, 0.15f);
		
		mouth.GetComponent<Sprite>().Play("Puke", "Idle", 10);
	}
	
	public void PoppedBallColor(BallScript.BallColor color) {
		
		// Each call with the current colour deals damageValue, unless the boss is still hurt or
		// blinking.
		if(color == currentColor && !isInvulnerable) {
			hurt(damageValue);
		}
	}
	
	public void MatrixCleared() {
		matrix.initMatrix();
	}
	
	public void changeBallColor() {
		currentColor = GameManagerScript.GetRandomList(matrix.GetComponent<MatrixScript>().randomBallColorList);
		
		// The eye texture path uses the colour's enum number, so it depends on textures named
		// ball_ followed by that number.
		eye.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Balls/Editor/ball_"+(int)currentColor) as Texture);
	}
	
	public void OnHitMovementFinished() {
		bossEntity.GetComponent<BlinkScript>().init(3.0f);
	}
	
	public void OnBlinkFinished() {
		isInvulnerable = false;
	}
}
