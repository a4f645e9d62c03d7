using UnityEngine;

/// <summary>
/// Two motors sit at grid cells; emptying both cells makes the boss vulnerable for restoreTime, and
/// a ball shot at it then deals damageValue.
/// </summary>
public class Boss02Script : BossScript
{
	private GameStateScript gameState;
	
	private float parpadeoCounter = 0;
	private float invincibleCounter = 0;
	private bool isInvincible = false;
	
	// vulnerable time
	private float vulnerableCounter = 0;
	public float vulnerableTime = 0;
	private bool isVulnerable = false;
	
	// motors
	public Vector2 leftMotorIndex;
	public Vector2 rightMotorIndex;
	public GameObject body;
	public GameObject head;
	public GameObject fire;
	private float armAnimationCounter = 0;
	private float armAnimationTime = 5;
	public GameObject leftMotor;
	public GameObject rightMotor;
	public Sprite leftMotorExplosion;
	public Sprite rightMotorExplosion;
	public GameObject leftMotorPoint;
	public GameObject rightMotorPoint;

	// matrix
	public MatrixScript matrix;
	
	// movement
	public GameObject bossEntity;
	public bool hasToRestore = false;
	private float nextRestoreTime = 0;
	private float restoreTime = 5;
	private bool isInvulnerable = false;
	
	// hit
	private bool beenHit = false;
	public int damageValue;

	// Use this for initialization
	void Start ()
	{
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		
		body.GetComponent<Sprite>().Play("Idle", false, false);
		head.GetComponent<Sprite>().Play("Idle", false, false);
		fire.GetComponent<Sprite>().Play("Idle", false, false);		
		// armAnimationCounter holds the absolute time of the next arm swing, every 5 s.
		armAnimationCounter = Time.time + armAnimationTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isBossDead || !isActive) return;
		
		// balanceo de brazos
		if (Time.time > armAnimationCounter) {
			body.GetComponent<Sprite>().Play("Arms", "Idle", 0);
			armAnimationCounter = Time.time + armAnimationTime;
		}
		
		// estado vulnerable
		// limpieza de la matriz y resetear estado de los motores
		if (hasToRestore)
		{
			// If no hit lands within 5 s, the grid and motors reset and vulnerability ends.
			if (Time.time > nextRestoreTime) {
				hasToRestore = false;
				isVulnerable = false;
				
				matrix.initMatrix();
				
				leftMotor.active = true;
				rightMotor.active = true;
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {						
		string type = other.gameObject.tag;

		switch (type)
		{
		case "Ball":		
			BallScript ball = other.gameObject.GetComponent<BallScript>();
			
			if (ball.isMoving)
			{
				// Shots that arrive outside the vulnerable window are left alone here; they are
				// neither dropped nor reported.
				if (isVulnerable && !isInvulnerable)
				{
					hurt();
					ball.drop();
					
					// Set after hurt so the shake it started leads into a blink.
					beenHit = true;
					
					gameState.ballRelocated(null);	
				}
			}
			break;
		default:
			break;
		}
	}

	private void hurt()
	{
		isInvulnerable = true;
		// Only one hit lands per vulnerable window.
		isVulnerable = false;
		
		// hurt animation
		bossEntity.GetComponent<HitMovementScript>().init(1.5f);
		
		// life manage	
		life.GetComponent<LifeScript>().addLife(-damageValue);
		
		// Cancels the timed restore; OnBlinkFinished resets the grid instead, after the 1.5 s
		// shake and the 3 s blink.
		hasToRestore = false;
		
		// hurt audio
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/450_jefe211Dano") as AudioClip, false);
		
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
	
	// cuando abre un color en las posiciones de los motores
	// se llama una vez se hayan desplazado los bloques normalmente
	public void PoppedBallColor()
	{
		// estado de explosion de motor y estado de recuperacion
		if (matrix.isIndexEmpty((int) leftMotorIndex.x, (int) leftMotorIndex.y) && leftMotor.active)
		{
			// Called once for each motor destroyed, so emptying both at once reports twice.
			gameState.ballRelocated(null);		
			
			leftMotor.active = false;
			leftMotorExplosion.Play("Explode", "Idle", 0);
			
			// si ya se han destruido todos los motores, es vulnerable y debe restaurarse
			if (!rightMotor.active)
			{
				isVulnerable = true;
				hasToRestore = true;
				nextRestoreTime = Time.time + restoreTime;
			}

			// beenHit stays false here, so a motor shake ends without a blink.
			bossEntity.GetComponent<HitMovementScript>().init(0.75f);
		}
		
		if (matrix.isIndexEmpty((int) rightMotorIndex.x, (int) rightMotorIndex.y) && rightMotor.active)
		{			
			gameState.ballRelocated(null);		
			
			rightMotor.active = false;
			rightMotorExplosion.Play("Explode", "Idle", 0);

			// si ya se han destruido todos los motores, es vulnerable y debe restaurarse
			if (!leftMotor.active)
			{
				isVulnerable = true;
				hasToRestore = true;
				nextRestoreTime = Time.time + restoreTime;
			}

			bossEntity.GetComponent<HitMovementScript>().init(0.75f);
		}
	}

	public void OnHitMovementFinished()
	{
		// Only a shake started by a real hit leads into a blink.
		if (beenHit) {
			beenHit = false;
			
			bossEntity.GetComponent<BlinkScript>().init(3.0f);
		}
	}
	
	public void OnBlinkFinished()
	{
		isInvulnerable = false;

		matrix.initMatrix();
		
		leftMotor.active = true;
		rightMotor.active = true;
	}
}
