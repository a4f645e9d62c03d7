/*
 * Runs a boss that sinks slowly and is beaten by popping all the screw balls on its attach points.
 * Each screw maps to a red zone. When every zone is lit, the boss takes 50 damage and rises back
 * to its start height, where the matrix is rebuilt. Screws popped while it is invulnerable are
 * queued. OnBlinkFinished replays them, so a hit cannot be counted twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss08Script : BossScript {
	
	private GameStateScript gameState;
	private bool canShoot = true;
	
	private float parpadeoCounter;
	private float invincibleCounter;
	
	private bool isInvincible;
	
	private bool isShooting;
	private float shootCounter;
	public float timeBetweenShootings = 10.0f;
	
	public AttachPointScript attachPoint;
	public MatrixScript matrix;
	private float nextShootingTime;
	
	/// <summary>
	/// Each entry is a matrix index of a screw, and entry i pairs with redZoneList[i], so both
	/// arrays must be the same length and in the same order.
	/// </summary>
	public Vector2[] screwIndexList;
	
	public GameObject[] redZoneList;
	
	public Sprite[] ojos;
	private float oPosY;
	
	public float speed = 0.05f;
	private float nextBlinkTime;
	public float timeBetweenBlinks = 5.0f;
	
	public GameObject bossEntity;
	private bool isInvulnerable;
	
	private bool isGoingToInit;
	
	// Screws popped while it shakes and blinks; they count once it can be hurt again.
	private List<int> screwsPoppedWhileInvulnerable = new List<int>();
	
	// Use this for initialization
	void Start () {
	
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		
		// The start height that the boss rises back to after each hit.
		oPosY = transform.position.y;
		
		nextShootingTime = Time.time + timeBetweenShootings;
		
		for(int i=0; i<redZoneList.Length; i++) {
			redZoneList[i].renderer.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isBossDead || !isActive) {
			return;
		}
		
		// Moves the boss 25 times faster upward than it sinks. With speed 0.05 it sinks 0.05
		// units/s and rises 1.25 units/s. oPosition is fed each frame so
		// SmoothRandomMovementScript wobbles around the new spot.
		if(isGoingToInit) {
			transform.position += new Vector3(0, speed*Time.deltaTime*25, 0);
			bossEntity.GetComponent<SmoothRandomMovementScript>().oPosition = transform.position;
			
			// Within 0.05 of the start height it snaps to it exactly, then rebuilds the matrix for
			// the next round.
			if(Mathf.Abs(oPosY-transform.position.y) < 0.05) {
				transform.position = new Vector3(transform.position.x, oPosY, transform.position.z);
				bossEntity.GetComponent<SmoothRandomMovementScript>().oPosition = transform.position;
				isGoingToInit = false;
				matrix.initMatrix();
			}
		} else {
			
			transform.position += new Vector3(0, -speed*Time.deltaTime, 0);
			bossEntity.GetComponent<SmoothRandomMovementScript>().oPosition = transform.position;
		}
		
	}
	
	void blink() {
		int rand = Random.Range(0, ojos.Length);
		ojos[rand].Play("Blink", "Idle", 0);
	}
	
	void hurt() {
		isInvulnerable = true;
		
		bossEntity.GetComponent<HitMovementScript>().init(1.5f);
		
		life.GetComponent<LifeScript>().addLife(-50);
		
		isGoingToInit = true;
		
		AudioManager.SetAudioPlay (AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/480_jefe511Dano") as AudioClip, false);
		
		if(life.life <= 0) {
			isBossDead = true;
			gameState.SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		}
	}

	public bool isDead() {
		return life.GetComponent<LifeScript>().life <= 0;
	}
	
	public void AttachBallPopped(Vector2 index) {
		for(int i=0; i<screwIndexList.Length; i++) {
			// The index is truncated to whole numbers before comparing. A popped ball that matches
			// no screw does nothing.
			if(screwIndexList[i].x == (int)index.x && screwIndexList[i].y == (int)index.y) {
				
				screwRemoved(i);
				
				return;
			}
		}
	}
	
	public void screwRemoved(int index) {
		
		// A round of screws hurts it once: screws popped while it shakes and blinks wait for OnBlinkFinished.
		if(isInvulnerable) {
			screwsPoppedWhileInvulnerable.Add(index);
			return;
		}
		
		// A screw popped twice only relights the same zone.
		redZoneList[index].renderer.enabled = true;
		
		if(allScrewsRemoved()) {
			hurt();
		} else {
			// A screw that does not finish the set causes only a short 0.5 s shake.
			bossEntity.GetComponent<HitMovementScript>().init(0.5f);
		}
	}
	
	public bool allScrewsRemoved() {
		for(int i=0; i<redZoneList.Length; i++) {
			if(!redZoneList[i].renderer.enabled) {
				return false;
			}
		}
		return true;
	}
	
	public void OnHitMovementFinished() {
		// Only a finished set starts the blink and clears the zones. A short shake from a single
		// screw ends without changing anything.
		if(allScrewsRemoved()) {
			bossEntity.GetComponent<BlinkScript>().init(3.0f);
			
			for(int i=0; i<redZoneList.Length; i++) {
				redZoneList[i].renderer.enabled = false;
			}
		}
	}
	
	public void OnBlinkFinished() {
		isInvulnerable = false;
		
		// The list is swapped out before the replay because a replayed screw can call hurt again.
		// The screws after it are then queued on the new list instead of changing the one being
		// looped over.
		List<int> popped = screwsPoppedWhileInvulnerable;
		screwsPoppedWhileInvulnerable = new List<int>();
		foreach(int index in popped) {
			screwRemoved(index);
		}
	}
}
