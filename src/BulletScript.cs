using UnityEngine;

public class BulletScript : MonoBehaviour {
	private Vector2 direction;
	public float speed;
	
	// Use this for initialization
	void Start () {
		GetComponent<Sprite>().Play("Idle");
	}
	
	// Update is called once per frame
	void Update () {
		transform.position += new Vector3(direction.x*speed*Time.deltaTime,direction.y*speed*Time.deltaTime,0);
	}
	
	/// <summary>
	/// The vector is used as given, so its length scales the speed. Until this is called, direction
	/// is zero and the bullet stays put.
	/// </summary>
	public void init(Vector2 d){
		direction = d;
	}
}
