/*
 * Fills fixed-size pools of ball, energy ball, score and trail sprite instances in Awake, all
 * inactive. Each getter scans its pool from the start for the first instance whose isInstanceDead
 * flag is set, clears the flag, activates it and returns it. Instances return themselves by
 * setting the flag and deactivating, as DynamicScore does when its float ends.
 */
using UnityEngine;

public class PoolManager : MonoBehaviour {

	public GameObject ballPrefab;
	public GameObject energyBallPrefab;
	public GameObject scorePrefab;
	public GameObject eyePrefab;
	public GameObject trailSpritePrefab;
	
	GameObject[] ballPool;
	GameObject[] energyBallPool;
	GameObject[] scorePool;
	GameObject[] trailSpritePool;
	
	int MAX_ENERGY_BALLS = 100;
	int MAX_BALLS = 500;
	int MAX_SCORES = 50;
	int MAX_EYES = 100;
	int MAX_TRAIL_SPRITE = 50;

	// Use this for initialization
	void Awake () {
		
		ballPool = new GameObject[MAX_BALLS];
		for(int i=0; i<MAX_BALLS; i++)
		{
			GameObject go = Instantiate(ballPrefab) as GameObject;
			
			// The getters rely on each prefab's script starting with isInstanceDead true, as
			// DynamicScore's field does; otherwise no instance could ever be handed out.
			go.SetActiveRecursively(false);
			
			ballPool[i] = go;
		}
		
		energyBallPool = new GameObject[MAX_ENERGY_BALLS];
		for(int i=0; i<MAX_ENERGY_BALLS; i++)
		{
			GameObject go = Instantiate(energyBallPrefab) as GameObject;
			
			go.SetActiveRecursively(false);
			
			energyBallPool[i] = go;
		}
		
		scorePool = new GameObject[MAX_SCORES];
		for(int i=0; i<MAX_SCORES; i++)
		{
			GameObject go = Instantiate(scorePrefab) as GameObject;
			
			go.SetActiveRecursively(false);
			
			scorePool[i] = go;
		}
		
		trailSpritePool = new GameObject[MAX_TRAIL_SPRITE];
		for(int i=0; i<MAX_TRAIL_SPRITE; i++)
		{
			GameObject go = Instantiate(trailSpritePrefab) as GameObject;
			
			go.SetActiveRecursively(false);
			
			trailSpritePool[i] = go;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public BallScript getBall()
	{
		for(int i=0; i<MAX_BALLS; i++)
		{
			BallScript ball = ballPool[i].GetComponent<BallScript>();
			
			if(ball.isInstanceDead)
			{
				ball.isInstanceDead = false;
				ball.gameObject.SetActiveRecursively(true);
				// Unlike the other getters, a ball comes back active with its renderer hidden, so
				// the caller must enable it to show it.
				ball.renderer.enabled = false;
				return ball;
			}
		}
		
		// All 500 balls in use gives null, which every caller must handle; the other getters
		// behave the same.
		return null;
	}
	
	public EnergyBallScript getEnergyBall()
	{
		for(int i=0; i<MAX_ENERGY_BALLS; i++)
		{
			EnergyBallScript ball = energyBallPool[i].GetComponent<EnergyBallScript>();
			
			if(ball.isInstanceDead)
			{
				ball.isInstanceDead = false;
				ball.gameObject.SetActiveRecursively(true);
				return ball;
			}
		}
		
		return null;
	}
	
	public DynamicScore getScore()
	{
		for(int i=0; i<MAX_SCORES; i++)
		{
			DynamicScore score = scorePool[i].GetComponent<DynamicScore>();
			
			if(score.isInstanceDead)
			{
				score.isInstanceDead = false;
				score.gameObject.SetActiveRecursively(true);
				
				return score;
			}
		}
		
		return null;
	}
	
	public TrailSprite getTrailSprite()
	{
		for(int i=0; i<MAX_TRAIL_SPRITE; i++)
		{
			TrailSprite sprite = trailSpritePool[i].GetComponent<TrailSprite>();
			
			if(sprite.isInstanceDead)
			{
				sprite.isInstanceDead = false;
				sprite.gameObject.SetActiveRecursively(true);
				
				return sprite;
			}
		}
			
		
		return null;
	}
}
