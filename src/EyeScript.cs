/*
 * Animates an eye that falls off screen. drop chooses one half of the texture by ball color and
 * launches the eye with a random upward speed. Update applies gravity until the eye drops below y
 * -15, then hides it, parks it far away and flags the instance as dead.
 */
using UnityEngine;

public class EyeScript : MonoBehaviour {

	private bool isFalling;
	private Vector2 speed;
	private float gravity = 15F;
	
	/// <summary>
	/// Starts true, so a new instance counts as dead until it has been used.
	/// </summary>
	public bool isInstanceDead = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isFalling) {

			speed += new Vector2(0, -gravity * Time.deltaTime);

			transform.position += new Vector3(speed.x, speed.y, 0) * Time.deltaTime;

			if(transform.position.y < -15) {
				isInstanceDead = true;
				renderer.enabled = false;
				transform.position = new Vector3(-1000, -1000, -1000);
			}
		}
	}

	public void drop(BallScript.BallColor color) {

		// Eye colors and BALL_NONE use the left half of the texture (offset 0), and all other
		// colors use the right half (offset 0.5).
		if(color == BallScript.BallColor.EYE_BLACK ||
		color == BallScript.BallColor.EYE_BLUE ||
		color == BallScript.BallColor.EYE_GREEN ||
		color == BallScript.BallColor.EYE_PURPLE ||
		color == BallScript.BallColor.EYE_RED ||
		color == BallScript.BallColor.BALL_NONE) {
			renderer.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
		} else {
			renderer.material.SetTextureOffset("_MainTex", new Vector2(.5F, 0) ); 
		}

		isFalling = true;
		// The eye rises first: with a y speed of 5 and gravity of 15 it peaks after a third of a
		// second, then falls while drifting right.
		speed = new Vector2(Random.Range(.25f, .75f), Random.Range(2.5f, 5));
	}
	
}
