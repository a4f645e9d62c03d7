using UnityEngine;

public class MinionPiesScript : MonoBehaviour {

	public float angSpeed = 100;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// angSpeed is in degrees per second around the z axis.
		transform.Rotate(Vector3.forward, Time.deltaTime * angSpeed);
	}
}
