/*
 * Spawns minions on a randomized timer while the spawner patrols a looping path of control points.
 * Each spawn picks one of three prefabs by weighted roll, places it at the spawner and registers
 * it with GameStateScript. Update checks isStopped, then the cap and timer, then steps toward the
 * current control point, advancing and wrapping once within half a unit.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Class implementing a simple enemy spawner.
 */
public class SpaceTrekMinionSpawnerScript : MonoBehaviour {

	//the enemy which will be spawned
	public GameObject minion01;
	public GameObject minion02;
	public GameObject minion03;
	
	//the time between enemy spawns
	public float initTime;
	public float spawnTime;
	public int maxSpawnEnemies;
	private int numSpawnedEnemies;
	private float nextSpawnTime;
	private GameStateScript gameState;
	
	//Physics
	public List<Transform> controlPointList;
	private Transform nextControlPoint;
	public float randomBias;
	
	public string prefabName;
	public bool isStopped;
	
	/// <summary>
	/// The three values act as cumulative thresholds on a roll from 0 to 1. minion03 gets whatever
	/// chance lies above minion01Prob + minion02Prob.
	/// </summary>
	public float minion01Prob = 1.0f;
	public float minion02Prob;
	public float minion03Prob;
	
	void Start() {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		nextSpawnTime = Time.time + initTime;
		numSpawnedEnemies = 0;
		if (controlPointList.Count > 0){
			nextControlPoint = controlPointList[0];
		}
		
	}
	
	void Update () {
		if (isStopped){return;}
		//Spawn enemies
		if ((numSpawnedEnemies < maxSpawnEnemies) || (maxSpawnEnemies == 0)){ 
			if (Time.time > nextSpawnTime) {
				
				spawn();
				// The interval is jittered by up to randomBias either way. With spawnTime 4 and
				// randomBias 0.5, the next spawn comes 2 to 6 seconds later.
				nextSpawnTime = Time.time + spawnTime*Random.Range(1.0f - randomBias, 1.0f + randomBias);
				
			}
		}
		
		//Model movement
		if (controlPointList.Count > 0){
			Vector3 direction = nextControlPoint.position - transform.position;
			if (direction.magnitude < 0.5f){
				transform.position = nextControlPoint.position ;
				
				int nextControlPointIndex = controlPointList.IndexOf(nextControlPoint);
				if (nextControlPointIndex < controlPointList.Count - 1){
					nextControlPointIndex++;
				} else {
					nextControlPointIndex = 0;
				}
				nextControlPoint = controlPointList[nextControlPointIndex];
			} else {
				direction.Normalize();
				transform.position += direction*Time.deltaTime*10.0f;
			}
		}
		
		
		
	}
	
	private void spawn()
	{
		GameObject tempEnemy;
		 
		float rand = Random.Range(0f, 1f);
		// Example with minion01Prob 0.5 and minion02Prob 0.3: a roll below 0.5 gives minion01, a
		// roll from 0.5 to 0.8 gives minion02, and anything higher gives minion03.
		if (rand < minion01Prob){
			
			tempEnemy = Instantiate(minion01) as GameObject;
		} else if (rand < minion01Prob + minion02Prob){
			tempEnemy = Instantiate(minion02) as GameObject;
		} else {
			
			tempEnemy = Instantiate(minion03) as GameObject;
		}
		
		// The minion takes the spawner's exact position, z included.
		tempEnemy.transform.position = transform.position;
		// This relies on Start having found the GameState object.
		gameState.addAttachPoint(tempEnemy);
		numSpawnedEnemies++;
	}
	
	/// <summary>
	/// A cap of zero means unlimited spawning, so this then never returns true.
	/// </summary>
	public bool hasFinished(){
		return maxSpawnEnemies != 0 && numSpawnedEnemies >= maxSpawnEnemies;
	}
	
}
