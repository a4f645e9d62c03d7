/*
 * Plays a stamp effect. init multiplies the current scale by initScale, and Update then lowers the
 * factor by speed per second, restoring the original scale once it drops below 1. With the
 * defaults, going from 5 to 1 at 1.5 per second takes about 2.7 seconds.
 */
using UnityEngine;

public class StampScript : MonoBehaviour {

	private bool isActive = false;
	private float scale = 0;
	private Vector3 oscale;
	private float beat = 0;
	public float initScale = 5.0f;
	public float speed = 1.5f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			scale -= Time.deltaTime * speed;

			transform.localScale = new Vector3(oscale.x * scale, oscale.y * scale, oscale.z * scale);

			if (scale < 1)
			{
				transform.localScale = new Vector3(oscale.x, oscale.y, oscale.z);

				isActive = false;
			}
		}
	}

	public void init()
	{
		isActive = true;
		oscale = transform.localScale;
		scale = initScale;
		transform.localScale = new Vector3(oscale.x * initScale, oscale.y * initScale, oscale.z * initScale);
	}
}
