/*
 * Blocks shots on a boss body: a moving ball entering its trigger is dropped and the game state is
 * notified with ballRelocated(null), while resting balls and other tags are ignored.
 */
using UnityEngine;

public class Boss02BodyScript : MonoBehaviour {

	GameStateScript gameState;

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
