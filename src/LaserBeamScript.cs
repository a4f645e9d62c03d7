/*
 * Switches a beam on and off on a timer. While the beam is on, it drops any moving ball that
 * enters its trigger, after reporting that ball's matrix to the game state.
 */
using UnityEngine;

public class LaserBeamScript : MonoBehaviour {
	private GameStateScript gameState;
	
	public Sprite beam;
	public float timeBetweenOffs=5, timeOff=2.5f;
	private float nextOffTime;
	private float nextOnTime;
	private bool isOff;
	
	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		beam.Play("On");
		nextOffTime = Time.time + timeBetweenOffs;
	}
	
	// Update is called once per frame
	void Update () {
		if(isOff){
			if(Time.time > nextOnTime){
				isOff = false;
				beam.Play("On");
				nextOffTime = Time.time + timeBetweenOffs;
			}
		}else{
			// With the defaults the beam stays on for 5 seconds, then off for 2.5, and repeats.
			if(Time.time > nextOffTime){
				isOff = true;
				beam.Play("Off");
				nextOnTime = Time.time + timeOff;
			}
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "Ball" && !isOff){
			BallScript ball = other.GetComponent<BallScript>();
			if(ball.isMoving){
				gameState.ballRelocated(ball.matrix);
				ball.drop();
			}
		}
	}
}
