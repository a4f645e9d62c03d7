using UnityEngine;

public class LaserBeamModuleScript : MonoBehaviour {
	private GameStateScript gameState;
	
	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "Ball"){
			BallScript ball = other.GetComponent<BallScript>();
			// Only moving balls are knocked down. GameState is told with the ball's matrix before
			// drop is called.
			if(ball.isMoving){
				gameState.ballRelocated(ball.matrix);
				ball.drop();
			}
		}
	}
}
