using UnityEngine;

public class CeilContinuosMovementScript : MonoBehaviour {
	
	public float speed = 0.15f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Sinks at a frame-rate-independent speed. At the default 0.15, it drops 1.5 units in ten
		// seconds.
		transform.position += new Vector3(0,-speed*Time.deltaTime,0);
	}
}
