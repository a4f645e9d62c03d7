/*
 * Runs a boss that moves between two points and, every timeBetweenPukings seconds, spits a
 * random-coloured ball from its mouth unless the mouth is playing its hurt animation. It takes
 * damage only through PoppedBallColor: popping an EYE_YELLOW colour while vulnerable costs 20
 * life, plays the hurt mouth animation and shakes the boss. The shake's end starts a three-second
 * blink, and the blink's end makes the boss vulnerable again. When life reaches zero,
 * LevelComplete is sent to the game state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss07Script : BossScript
{
	private GameStateScript gameState;
	private GameSetup gameSetup;

	private float parpadeoCounter = 0;
	
	// attack
	private bool canShoot = true;
	private bool isShooting = false;
	private float shootCounter = 0;
	private int numBalls = 0;
	private int maxBalls = 0;

	public AttachPointScript attachPoint;
	public MatrixScript matrix;

	// balls puking
	private float nextPukingTime = 0;
	public float timeBetweenPukings = 10.0f;

	// body
	public GameObject body;
	public GameObject mouth;
	private bool isPuking = false;

	// movement
	public Transform left;
	public Transform right;
	private Transform target;
	public float speed;

	public GameObject bossEntity;

	public List<BallScript.BallColor> ballColorList;
	private bool isInvulnerable = false;
	private PoolManager poolManager;

	// Use this for initialization
	void Start () 
	{
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();

		nextPukingTime = Time.time + timeBetweenPukings;
		body.GetComponent<Sprite>().Play("Idle", false, false, 0);
		mouth.GetComponent<Sprite>().Play("Idle", "", 5);

		target = left;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isBossDead || !isActive) return;

		if (Time.time > nextPukingTime) {
            // A spit that is due is skipped while the hurt animation plays, but the timer still
            // restarts, so the next attempt is a full interval away.
            if(mouth.GetComponent<Sprite>().currentAnimation != "Hurt")
            {
                pukeBall();
            }
			nextPukingTime = Time.time + timeBetweenPukings;
		}

		// movimiento del jefe
		if (Vector3.Distance(bossEntity.transform.position, target.position) > 1.0f)
		{
			// Eases toward the current end point by a fraction of the gap each frame, keeping z,
			// and swaps to the other point once within 1 unit.
			Vector3 offsetPos = Vector3.Lerp(bossEntity.transform.position, target.position, Time.deltaTime * speed);
			bossEntity.transform.position = new Vector3(offsetPos.x, offsetPos.y, bossEntity.transform.position.z);
		}
		else
		{
			if (target == left)
			{
				target = right;
			}
			else
			{
				target = left;
			}
		}
	}

	private void hurt(float damage)
	{
		// Set first, so further EYE_YELLOW pops are ignored until OnBlinkFinished clears it.
		isInvulnerable = true;
			
		// hurt animation
		bossEntity.GetComponent<HitMovementScript>().init(1.0f);
			
		// life manage	
		life.addLife(-damage);

		mouth.GetComponent<Sprite>().Play("Hurt", "Idle", 5);
		
		// hurt audio
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/440_jefe111Dano") as AudioClip, false);

		// check if dead
		if (life.life <= 0)
		{
			isBossDead = true;
			
			gameState.SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		}
	}

	public override bool isDead()
	{
		return (life.GetComponent<LifeScript>().life <= 0);
	}

	public void MatrixCleared()
	{
		// Rebuilds the matrix whenever it reports being cleared.
		matrix.initMatrix();
	}

	public void pukeBall()
	{
		Vector2 direction = mouth.transform.position + new Vector3(Random.Range(1, -1), Random.Range(1, -1), 0);

		// init ball
		BallScript ball = poolManager.getBall();
		BallScript.BallColor ballColor = GameManagerScript.GetRandomList(matrix.randomBallColorList);
		ball.initBall(ballColor, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		// The ball appears at the mouth with z -0.1 and is launched with a zero direction at speed
		// 0.15.
		ball.transform.position = new Vector3(mouth.transform.position.x, mouth.transform.position.y, -0.1f);
		ball.shootToMatrix(Vector2.zero, 0.15f);

		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/431_vomitoJefe") as AudioClip, false);
		mouth.GetComponent<Sprite>().Play("Puke", "Idle", 10);
	}
	
	public void PoppedBallColor(BallScript.BallColor color)
	{
		if (color == BallScript.BallColor.EYE_YELLOW && !isInvulnerable) 
		{
			hurt(20);
		}
	}

	public void OnHitMovementFinished()
	{
		// Every shake end starts a three-second blink, and the blink's end in turn clears
		// invulnerability.
		bossEntity.GetComponent<BlinkScript>().init(3.0f);
	}
	
	public void OnBlinkFinished()
	{
		isInvulnerable = false;
	}
}
