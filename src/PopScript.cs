/*
 * Plays a pop-in effect. init records the current scale and shrinks the object to minScale, and
 * Update then grows the factor by speed per second. The object swells past full size up to
 * maxScale, then snaps back to its original scale and stops.
 */
using UnityEngine;

public class PopScript : MonoBehaviour {

	private bool isActive = false;
	private float scale = 0;
	private Vector3 oscale;
	public float minScale = 0.05f;
	public float maxScale = 1.5f;
	public float speed = 5.0f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			scale += Time.deltaTime * speed;

			transform.localScale = new Vector3(oscale.x * scale, oscale.y * scale, oscale.z * scale);

			if (scale > maxScale)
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
		scale = minScale;
		transform.localScale = new Vector3(oscale.x * scale, oscale.y * scale, oscale.z * scale);
	}
}
