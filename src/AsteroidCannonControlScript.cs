using UnityEngine;

public class AsteroidCannonControlScript : MonoBehaviour {
	
	public float speed;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Moves in the XY plane at speed units per second at full axis input.
		transform.position += new Vector3(Input.GetAxis ("Horizontal")*speed*Time.deltaTime, Input.GetAxis ("Vertical")*speed*Time.deltaTime, 0);
	}
}
