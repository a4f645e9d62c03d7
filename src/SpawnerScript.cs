/*
 * Spawns enemies at randomized intervals while the spawner itself loops along a path of control
 * points. Start finds the tagged game state, sets the first spawn time and aims at the first
 * control point. Each Update spawns when the timer has passed and the count limit allows, then
 * moves toward the current point. Each spawned enemy gets its matrix built from an XML asset, the
 * spawner's speed and a list of allowed ball colors, and is registered with the game state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SpawnerScript : MonoBehaviour
{
	public GameObject spawnEnemy;
	public float initTime;
	public float spawnTime;
	public int maxSpawnEnemies;
	public int numSpawnedEnemies;
	public string[] matrixNameArray;
	private float nextSpawnTime;
	private GameStateScript gameState;
	public List<Transform> controlPointList;
	private Transform nextControlPoint;
	public float speed;
	public float randomBias;
	public string prefabName;
	public bool isStopped = false;
	public int numColors;

	void Start ()
	{
		gameState = GameObject.FindGameObjectWithTag ("GameState").GetComponent<GameStateScript>();
		nextSpawnTime = Time.time + initTime;
		numSpawnedEnemies = 0;

		// With an empty list nextControlPoint stays null, which is harmless because Update checks
		// the count again before moving.
		if (controlPointList.Count > 0) {
			nextControlPoint = controlPointList[0];
		}
	}
	
	void Update ()
	{
		if (isStopped == true) 
			return;

		// A maxSpawnEnemies of zero means no limit.
		if (numSpawnedEnemies < maxSpawnEnemies
			|| maxSpawnEnemies == 0) {

			if (Time.time > nextSpawnTime) {
				spawn ();

				// With randomBias 0.2 and spawnTime 3, the next spawn comes 2.4 to 3.6 seconds
				// later.
				nextSpawnTime = Time.time + spawnTime * UnityEngine.Random.Range(1.0f - randomBias, 1.0f + randomBias);
			}
		}

		if (controlPointList.Count > 0) {
			Vector3 direction = nextControlPoint.position - transform.position;

			// Within half a unit the spawner snaps onto the point and aims at the next one,
			// wrapping from the last back to the first.
			if (direction.magnitude < 0.5f) {
				transform.position = nextControlPoint.position;

				int index = controlPointList.IndexOf(nextControlPoint);

				if (index < (controlPointList.Count - 1)) {
					index++;
				}
				else {
					index = 0;
				}

				nextControlPoint = controlPointList[index];
			} 
			else {
				direction.Normalize();

				// Movement uses a fixed 10 units per second, not the speed field.
				this.transform.position += direction * Time.deltaTime * 10.0f;
			}
		}
	}

	private void spawn()
	{
		GameObject instanceEnemy = Instantiate(spawnEnemy) as GameObject;
		instanceEnemy.transform.position = this.transform.position;
		// Only the first matrix name is ever loaded, and the XML must be assigned before
		// initMatrix reads it.
		instanceEnemy.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().XmlMatrixData = Resources.Load("Data/Matrices/"+matrixNameArray[0]) as TextAsset;
		instanceEnemy.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().initMatrix();
		instanceEnemy.GetComponent<MinionNaveScript>().speed = speed;

		//create color vector
		List<BallScript.BallColor> colorList = new List<BallScript.BallColor>();
		// Colors are the first numColors enum values, so numColors 3 allows colors 0, 1 and 2.
		for (int n = 0; n < numColors; n ++) {
			Debug.Log((BallScript.BallColor)n);
			colorList.Add((BallScript.BallColor)n);
		}
		instanceEnemy.GetComponent<MinionNaveScript>().GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().randomBallColorList = colorList;
		gameState.addAttachPoint(instanceEnemy);
		
		numSpawnedEnemies++;
	}

	/// <summary>
	/// Never true when maxSpawnEnemies is zero, since the spawner then has no limit.
	/// </summary>
	public bool hasFinished()
	{
		return (maxSpawnEnemies != 0 && numSpawnedEnemies >= maxSpawnEnemies);
	}
}
