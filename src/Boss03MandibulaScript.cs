/*
 * Blocks shots with the jaws while the boss's mouth is closed: a moving ball entering the trigger
 * is dropped and reported through ballRelocated(null). While hasOpenMouth is set, balls pass
 * through untouched.
 */
using UnityEngine;

public class Boss03MandibulaScript : MonoBehaviour {

	public GameStateScript gameState;
	public Boss03Script boss;

	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {						
		string type = other.gameObject.tag;
		
		switch (type)
		{
		case "Ball":		
			if (boss.hasOpenMouth) break;

			BallScript ball = other.gameObject.GetComponent<BallScript>();
			
			if (ball.isMoving)
			{
				ball.drop();
				gameState.ballRelocated(null);			
			}
			break;
		default:
			break;
		}
	}
}
