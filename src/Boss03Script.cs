/*
 * Runs a boss that blinks its eyes at random, toggles its mouth open and closed on two timers, and
 * glides back and forth between the left and right points. Opening the mouth spits a ball from
 * each puke point toward the matrix, and closing it drops every matrix ball that is not in a mouth
 * slot of row 0. Each popped colour shakes the boss, and once the matrix is empty hurt removes
 * life and resets the ceiling matrix. The shake's end starts a three-second blink, and the blink's
 * end rebuilds the matrix.
 */
using UnityEngine;

public class Boss03Script : BossScript
{
	private GameSetup gameSetup;

	public GameObject interior;
	public GameObject laterales;
	public GameObject mandibulas;

	private GameStateScript gameState;

	// ojos
	public Sprite[] ojos;
	private float blinkTime = 2;
	private float blinkTimeBias = 1;
	private float nextBlinkTime = 0;

	// boca
	private float timeBetweenOpen = 10;
	private float openTime = 7.5f;
	private float nextOpenMouthTime = 0;

	// matriz
	public MatrixScript matrix;
	public MatrixScript ceilMatrix;

	// parpadeo de invulnerabilidad
	public GameObject bossEntity;
	private bool isInvulnerable = false;

	// abierto/cerrado
	public bool hasOpenMouth;
	public int damageValue;

	// movimiento
	public Transform left;
	public Transform right;
	private Transform target;
	public float speed;

	// puking
	public Transform[] pukePoints;
	public int[] mouthIndexes;
	private PoolManager poolManager;

	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

		// ballSize is minBallSize scaled by minMatrixWidth over the actual matrix width, so a
		// wider matrix gets smaller balls.
		gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;

		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();

		// Starts with the mouth closed, so the first opening comes after timeBetweenOpen (10 s).
		closeMouth();
		// The next blink lands 2 to 3 seconds from now: blinkTime plus a random extra of up to
		// blinkTimeBias.
		nextBlinkTime = Time.time + blinkTime + Random.Range(0.0f, blinkTimeBias);
		nextOpenMouthTime = Time.time + timeBetweenOpen;

		target = left;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isBossDead || !isActive) return;
		
		// si es hora de parpadear lo hace
		if (Time.time > nextBlinkTime) {
			blinkRandomly();
			
			nextBlinkTime = Time.time + blinkTime + Random.Range(0.0f, blinkTimeBias);
		}

		// si es hora de abrir la boca lo hace
		if (Time.time > nextOpenMouthTime) {

			// Each time the timer expires the mouth toggles: it then stays shut for 10 s
			// (timeBetweenOpen) or open for 7.5 s (openTime).
			if (hasOpenMouth)
			{
				nextOpenMouthTime = Time.time + timeBetweenOpen;
				closeMouth();
			}
			else
			{
				nextOpenMouthTime = Time.time + openTime;
				openMouth();
			}
		}

		// movimiento del jefe
		if (Vector3.Distance(bossEntity.transform.position, target.position) > 1.0f)
		{
			// Lerp by deltaTime*speed covers a fixed fraction of the remaining gap each frame, so
			// the boss eases in as it nears the target. Its own z is kept so the drawing depth
			// does not change.
			Vector3 offsetPos = Vector3.Lerp(bossEntity.transform.position, target.position, Time.deltaTime * speed);
			bossEntity.transform.position = new Vector3(offsetPos.x, offsetPos.y, bossEntity.transform.position.z);
		}
		else
		{
			// cambia de objetivo 
			if (target == left)
			{
				// Once within 1 unit of one end point, the target swaps to the other, making the
				// boss sweep from side to side.
				target = right;
			}
			else
			{
				target = left;
			}
		}
	}
	
	/** Pestañea al azar */
	private void blinkRandomly()
	{
		// With int arguments Random.Range excludes the upper bound, so any eye from index 0 to
		// Length-1 can be picked.
		ojos[Random.Range(0, ojos.Length)].Play("Blink", "Idle", 0);
	}
	
	/** Abre la boca del jefe */
	private void openMouth()
	{
		interior.GetComponent<Sprite>().Play("Open", "IdleOpen", 0);
		laterales.GetComponent<Sprite>().Play("Open", "IdleOpen", 0);
		mandibulas.GetComponent<Sprite>().Play("Open", "IdleOpen", 0);

		// abrir el mouth
		hasOpenMouth = true;

		// vomitar balas
		pukeBalls();
    }
	
	/** Cierra la boca del jefe */
	private void closeMouth()
	{
		interior.GetComponent<Sprite>().Play("Close", "IdleClosed", 0);
		laterales.GetComponent<Sprite>().Play("Close", "IdleClosed", 0);
		mandibulas.GetComponent<Sprite>().Play("Close", "IdleClosed", 0);

		// eliminar las burbujas que se hayan quedado metidas en los huecos de la dentadura
		if (matrix.isInitialized)
		{
			// Skipped until the matrix reports it is initialized, since closeMouth also runs from
			// Start.
			System.Collections.Generic.List<GameObject> matrixBallList = matrix.getMatrixBallList();
			
			foreach (GameObject ball in matrixBallList)
				
			{
				BallScript b = ball.GetComponent<BallScript>();

				// A ball is kept only if it sits in row 0 at one of the mouthIndexes columns. For
				// example, with mouthIndexes {3,4}, a ball at (3,0) stays, while balls at (3,1) or
				// (5,0) are dropped.
				bool pop = true;

				for (int i=0; i<mouthIndexes.Length; i++)
				{
					if ((b.ix == mouthIndexes[i]) && (b.iy == 0))
					{
						pop = false;
					}
				}

				if (pop)
				{
					matrix.dropBall(ball);
				}
			}
		}

		// el jefe está cerrado
		hasOpenMouth = false;
	}

	private void hurt(float damage)
	{
		isInvulnerable = true;
		
		// hurt animation
		bossEntity.GetComponent<HitMovementScript>().init(1.0f);
		
		// life manage	
		life.addLife(-damage);
		
		// hurt audio
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/460_jefe311Dano") as AudioClip, false);
		
		// check if dead
		if (life.life <= 0)
		{
			isBossDead = true;
			
			gameState.SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		}

		// The ceiling balls are cleared and rebuilt only while the boss is still alive.
		if (!isBossDead) {
			ceilMatrix.dropAllBalls();
			ceilMatrix.initMatrix();
		}
	}

	/// <summary>
	/// Every popped colour reports a relocation and shakes the boss for 0.75 s, but damage lands
	/// only once the matrix is completely empty.
	/// </summary>
	public void PoppedBallColor()
	{
		gameState.ballRelocated(null);

		bossEntity.GetComponent<HitMovementScript>().init(0.75f);

		if (matrix.isEmpty())
		{
			hurt(damageValue);
		}
	}

	public void OnHitMovementFinished()
	{
		// A blink follows the shake only while the matrix is still empty and the boss is alive, so
		// shakes from ordinary pops start no blink.
		if (matrix.isEmpty() && !isBossDead) {
			bossEntity.GetComponent<BlinkScript>().init(3.0f);
		}
	}
	
	public void OnBlinkFinished()
	{
		isInvulnerable = false;
		
		// Refills the matrix once the blink ends, ready for the next round.
		matrix.initMatrix();
	}

	private void pukeBalls()
	{
		for (int i=0; i<pukePoints.Length; i++)
		{
			pukeBall(pukePoints[i].position, pukePoints[i].up);
		}
	}

	private void pukeBall(Vector3 position, Vector3 direction)
	{
		// init ball
		BallScript ball = poolManager.getBall();
		// Each spat ball takes a random colour from the matrix colour list, is sized like the
		// matrix balls and is fired along the puke point's up vector at speed 0.025.
		BallScript.BallColor ballColor = GameManagerScript.GetRandomList(matrix.randomBallColorList);
		ball.GetComponent<BallScript>().initBall(ballColor, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
		ball.transform.position = position;
		ball.GetComponent<BallScript>().shootToMatrix(direction, 0.025f);
	}
}
