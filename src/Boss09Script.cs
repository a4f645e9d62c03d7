/*
 * Runs a boss that hurls two random-coloured balls, one from each hand point, every
 * timeBetweenThrowings seconds. Hitting its trigger with a moving ball while it is vulnerable
 * costs 20 life, drops every matrix ball and the shot ball, and shakes the boss. When the shake
 * ends, a three-second blink starts if the boss lives, and when the blink ends it becomes
 * vulnerable and the matrix is rebuilt. When life reaches zero, LevelComplete is sent to the game
 * state.
 */
using UnityEngine;

public class Boss09Script : BossScript
{
	GameStateScript gameState;
	GameSetup gameSetup;

	private float parpadeoCounter = 0;
	private float invincibleCounter = 0;
	private bool isInvincible = false;

	public MatrixScript matrix;
	public Transform boss;
	public Sprite head;
	public Sprite legs;
	public Sprite arms;
	public Transform leftPoint;
	public Transform rightPoint;

	// balls throwing
	private float nextThrowingTime = 0;
	public float timeBetweenThrowings = 5.0f;

	public Transform bossEntity;
	private bool isInvulnerable = false;
	private PoolManager poolManager;

	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();

		head.Play("Idle", false, false, 0);
		legs.Play("Idle", false, false, 0);
		arms.Play("Idle", false, false, 0);

		nextThrowingTime = Time.time + timeBetweenThrowings;
	}
	
	// Update is called once per frame
	void Update () {
		if (isBossDead || !isActive) return;

		if (Time.time > nextThrowingTime) {
			throwBalls();
			nextThrowingTime = Time.time + timeBetweenThrowings;
		}
	}

	void OnTriggerEnter(Collider other) {						
		string type = other.gameObject.tag;
		
		switch (type)
		{
		case "Ball":		
			// Returns instead of breaking, so during invulnerability this handler leaves the shot
			// ball untouched.
			if (isInvulnerable) return;

			BallScript ball = other.GetComponent<BallScript>();
			
			if (ball.isMoving)
			{
				// hurt runs before the ball is dropped and sets isInvulnerable, so later balls in
				// the same window are ignored.
				hurt();
				ball.drop();			
				gameState.ballRelocated(null);			
			}
			break;
		default:
			break;
		}
	}

	private void hurt()
	{
		isInvulnerable = true;

		// hurt animation
		bossEntity.GetComponent<HitMovementScript>().init(1.0f);

		// life manage	
		life.GetComponent<LifeScript>().addLife(-20);

		// drop all
		matrix.GetComponent<MatrixScript>().dropAllBalls();

		// hurt audio
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/500_jefe1011Dano") as AudioClip, false);

		// check if dead
		if (life.life <= 0)
		{
			isBossDead = true;
			
			gameState.SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		}
	}

	public bool isDead()
	{
		return (life.GetComponent<LifeScript>().life <= 0);
	}

	private void throwBalls()
	{
		arms.Play("Throw", "Idle", 0);

		// init ball
		BallScript ball = poolManager.getBall();
		// Each ball gets its own random colour from the matrix list and flies along its hand
		// point's up vector at speed 0.05.
		BallScript.BallColor ballColor = GameManagerScript.GetRandomList(matrix.randomBallColorList);
		ball.GetComponent<BallScript>().initBall(ballColor, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		ball.transform.position = leftPoint.position;
		ball.GetComponent<BallScript>().shootToMatrix(leftPoint.up, 0.05f);

		// init ball 2
		ball = poolManager.getBall();
		ballColor = GameManagerScript.GetRandomList(matrix.randomBallColorList);
		ball.GetComponent<BallScript>().initBall(ballColor, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		ball.transform.position = rightPoint.position;
		ball.GetComponent<BallScript>().shootToMatrix(rightPoint.up, 0.05f);
	}

	public void OnHitMovementFinished()
	{
		// A dead boss gets no blink, so its matrix is not rebuilt through OnBlinkFinished here.
		if (!isBossDead) {
			bossEntity.GetComponent<BlinkScript>().init(3.0f);
		}
	}
	
	public void OnBlinkFinished()
	{
		isInvulnerable = false;

		matrix.GetComponent<MatrixScript>().initMatrix();
	}
}
