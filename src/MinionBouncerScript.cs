/*
 * Deflects balls that touch the minion. On a trigger from a Ball-tagged collider it plays a bounce
 * sound and animation. It then measures the direction from the minion to the ball as an angle
 * clockwise from up and snaps it to one of eight compass directions. That direction is set on the
 * ball.
 */
using UnityEngine;

public class MinionBouncerScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider other) {
		string otherTag = other.gameObject.tag;
		
		if(otherTag == "Ball") {

			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/280_bouncerRebote") as AudioClip);
			
			GetComponent<Sprite>().Play("Bounce", "Idle", 0);

			BallScript ball = other.GetComponent<BallScript>();

			// Only x and y are kept, so depth differences do not affect the bounce.
			Vector2 direction = (other.transform.position - transform.position);
			direction.Normalize();
			
			//ANGLE BETWEEN VECTOR UP AND DIRECTION
			float upAngle = Mathf.Atan2(Vector2.up.x, Vector2.up.y) * Mathf.Rad2Deg;
			float targetangle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
			// upAngle is Atan2(0, 1), which is 0, so the angle is just the ball's bearing
			// clockwise from up in the range -180 to 180. Negative values are moved to 0 to 360: a
			// ball up and to the left at -45 becomes 315.
			float angle = Mathf.DeltaAngle(upAngle, targetangle);
		    if (angle < 0) 
				angle = 360 + angle;

			ball.setDirection(getVector(angle));
			
		}
		
	}

	/// <summary>
	/// Each direction covers a 45 degree sector centred on it. For example, 100 falls in 67.5 to
	/// 112.5 and gives right (1,0), and the final else covers 292.5 to 337.5 as up-left.
	/// </summary>
	private Vector2 getVector(float angle) {

		if(angle >= 337.5 || angle < 22.5) { 
			return(new Vector2(0,1).normalized);
		} else if(angle >= 22.5 && angle < 67.5) { 
			return(new Vector2(1,1).normalized);
		} else if(angle >= 67.5 && angle < 112.5) { 
			return(new Vector2(1,0).normalized);
		} else if(angle >= 112.5 && angle< 157.5) { 
			return(new Vector2(1,-1).normalized);
		} else if(angle >= 157.5 && angle < 202.5) { 
			return(new Vector2(0, -1).normalized);
		} else if(angle >= 202.5 && angle< 247.5) { 
			return(new Vector2(-1,-1).normalized);
		} else if(angle >= 247.5 && angle< 292.5) { 
			return(new Vector2(-1, 0).normalized);
		} else {
			return(new Vector2(-1,1).normalized);
		} 
	}
}
