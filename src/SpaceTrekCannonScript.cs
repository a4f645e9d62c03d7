using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceTrekCannonScript : MonoBehaviour {
	private GameManagerScript gameManager;
	public GameStateScript gameState;
	public GameSetup gameSetup;
	public bool canShoot;
	private bool hasToShoot;
	private Vector2 direction;
	public Transform shootPoint;
	private GameObject ball;
	public List<BallScript.BallColor> ballColorList;
	public BallScript.BallColor ballColor;
	public BallScript.BallType ballType;
	private float shootDelay = 0.25f, canShootCounter;
	public float speed;
	public float leftBound;
	public float rightBound;
	
	public Sprite ship;
	public Sprite shipFire;
	public bool isLeaving;
	
	public Sprite explosion;
	
	private PoolManager poolManager;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		
		gameSetup.ballSize = (GameManagerScript.minBallSize*GameManagerScript.minMatrixWidth)/GameManagerScript.minMatrixWidth;
		
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
		createBall();
		canShoot = true;
		
		ship.Play("Idle");
		shipFire.Play("Idle");
	}
	
	// Update is called once per frame
	void Update () {
		if(isLeaving){
			transform.position += new Vector3(0,speed*Time.deltaTime,0);
		}else{
			if(!canShoot){
				canShootCounter-=Time.deltaTime;
				if(canShootCounter < 0){
					setNewBall();
				}
			}
			transform.position += new Vector3(Input.GetAxis("Horizontal")*speed*Time.deltaTime,0,0);
			
			#if UNITY_ANDROID || UNITY_IPHONE
				transform.position += new Vector3((-Input.acceleration.y)*speed*Time.deltaTime,0,0);
			#endif
			
			if(Input.GetAxis("Horizontal") < -0.5){
				ship.Play("Right");
			}else if(Input.GetAxis("Horizontal") > 0.5){
				ship.Play("Left");
			}else{
				ship.Play("Idle");
			}
			
			if(transform.position.x < leftBound){
				transform.position = new Vector3(leftBound,transform.position.y,transform.position.z);
			}
			if(transform.position.x > rightBound){
				transform.position = new Vector3(rightBound,transform.position.y,transform.position.z);
			}
			
			if(Input.GetButtonDown("Fire1") && canShoot){
				shootBall(transform.up);
			}
		}
	}
	
	public void shootBall(Vector2 direction){
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/80_bolaLanzada") as AudioClip);
		
		ball.GetComponent<BallScript>().shoot(direction);
		
		ball.transform.parent = null;
		ball=null;
		canShoot = false;
		canShootCounter = shootDelay;
		gameState.calculateLevelBallColorList();
	}
	
	public void setNewBall(){
		createBall();
		canShoot = true;
	}
	
	public void createBall(BallScript.BallColor color, BallScript.BallType type){
		if(ball != null){
			ball.GetComponent<BallScript>().destroyBall();
		}
		ball = poolManager.getBall().gameObject;
		ball.transform.position = shootPoint.transform.position;
		ball.GetComponent<BallScript>().initBall(color, type, 0, false, 0);
		ball.transform.localScale = new Vector3(gameSetup.ballSize,gameSetup.ballSize,gameSetup.ballSize);
		ball.transform.parent = transform;
		ballColor = color;
		ballType = type;
	}
	public void createBall(){
		if(gameState.GetComponent<GameStateScript>().ballColorList.Count == 0){
			createBall(BallScript.BallColor.EYE_YELLOW,BallScript.BallType.REGULAR_BALL);
		}else{
			createBall(GameManagerScript.GetRandomList<BallScript.BallColor>(gameState.GetComponent<GameStateScript>().ballColorList),BallScript.BallType.REGULAR_BALL);
		}
		ball.GetComponent<SpriteTrailScript>().init("ball_"+(int)ball.GetComponent<BallScript>().color);
	}
	
	
	void OnTriggerEnter(Collider other){
		if(isLeaving){
			return;
		}
		// Contacto con planeta o bala, muere la nave
		if(other.gameObject.tag == "Planet" || other.gameObject.tag == "Bullet"){
			canShoot = false;
			canShootCounter = 100;
			
			if(ball != null){
				ball.GetComponent<BallScript>().destroyBall();
			}
			
			Destroy(other.gameObject);
			
			GetComponent<HitMovementScript>().init(1.5f);
			StartCoroutine("destroyShip");
		}
	}
	
	public void destroyBall(){
		if(ball != null){
			ball.GetComponent<BallScript>().destroyBall();
		}
	}
	
	IEnumerator destroyShip(){
		AudioManager.stopSFX("230_motorCohete");
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/240_escudoCohete") as AudioClip);
		yield return new WaitForSeconds(0.75f);
		
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/260_explosion") as AudioClip);
		explosion.Play("Explode","Idle");
		yield return new WaitForSeconds(0.25f);
		
		gameState.gameOver(null);
		
		Destroy(gameObject);
	}
}
