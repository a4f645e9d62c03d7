/*
 * Spawns copies of one prefab on a randomized timer while the spawner itself patrols a looping
 * path of control points. Each Update first checks isStopped, then the spawn cap and timer, then
 * moves toward the current control point. Once within half a unit it snaps to that point and
 * targets the next one. hasFinished lets other code ask whether a capped run is over.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Class implementing a simple enemy spawner.
 */
public class AsteroidSpawnerScript : MonoBehaviour {

	//the enemy which will be spawned
	public GameObject spawnEnemy;
	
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
	
	void Start() {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		nextSpawnTime = Time.time + initTime;
		numSpawnedEnemies = 0;
		if (controlPointList.Count > 0){
			nextControlPoint = controlPointList[0];
		}
		
	}
	
	void Update () {
		// When stopped, both spawning and movement are skipped for the frame.
		if (isStopped){return;}
		//Spawn enemies
		if ((numSpawnedEnemies < maxSpawnEnemies) || (maxSpawnEnemies == 0)){ 
			if (Time.time > nextSpawnTime) {
				
				spawn();
				// The interval is jittered. With spawnTime 2 and randomBias 0.25, the next spawn
				// comes 1.5 to 2.5 seconds later.
				nextSpawnTime = Time.time + spawnTime*Random.Range(1.0f - randomBias, 1.0f + randomBias);
				
			}
		}
		
		//Model movement
		if (controlPointList.Count > 0){
			Vector3 direction = nextControlPoint.position - transform.position;
			if (direction.magnitude < 0.5f){
				transform.position = nextControlPoint.position ;
				
				// IndexOf returns the first match, so the point's place in the list decides its
				// successor. After the last point the path wraps to index 0.
				int nextControlPointIndex = controlPointList.IndexOf(nextControlPoint);
				if (nextControlPointIndex < controlPointList.Count - 1){
					nextControlPointIndex++;
				} else {
					nextControlPointIndex = 0;
				}
				nextControlPoint = controlPointList[nextControlPointIndex];
			} else {
				direction.Normalize();
				// Normalizing and scaling by deltaTime gives 10 units per second at any frame
				// rate.
				transform.position += direction*Time.deltaTime*10.0f;
			}
		}
		
		
		
	}
	
	private void spawn()
	{
		//create the enemy
		GameObject tempEnemy = Instantiate(spawnEnemy) as GameObject;
		// Keeps the spawner's x and y but always places the enemy at z -0.25.
		tempEnemy.transform.position = new Vector3(transform.position.x, transform.position.y, -0.25f);
		float scale = Random.Range(0.75f, 1.5f);
		tempEnemy.transform.localScale = new Vector3(scale, scale, scale);
		numSpawnedEnemies++;
	}
	
	public bool hasFinished(){
		// A cap of zero means unlimited spawning, so this then never returns true.
		return maxSpawnEnemies != 0 && numSpawnedEnemies >= maxSpawnEnemies;
	}
	
}
