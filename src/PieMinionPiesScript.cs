/*
 * Sends a moving ball sideways around the pie instead of into it; balls that are not moving pass
 * unaffected.
 */
using UnityEngine;

public class PieMinionPiesScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider other) {
		string otherTag = other.gameObject.tag;
		
		if(otherTag == "Ball") {
			BallScript ball = other.GetComponent<BallScript>();

			if(ball.isMoving) {
				Vector2 dir = (transform.position - other.transform.position);
				// dir points from the ball to the pie, and the negated cross product with forward
				// turns it 90 degrees counterclockwise. For example, dir (1,0) gives (0,1).
				Vector3 cross = -Vector3.Cross(new Vector3(dir.x, dir.y, 0), Vector3.forward);
				ball.setDirection(cross.normalized);
			}
		}	
	}
}
