using UnityEngine;

public class SpecialBallScript : MonoBehaviour {
	
	public GameObject cannon;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1")){
			Ray touchCoords = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(touchCoords,out hit,200)){
				// Loads the tapped ball's colour and type into the cannon with multiplier 1 and no
				// keeper or time bonus.
				if(hit.collider.tag == "SpecialBall"){ // Si presiona sobre la bolita
					cannon.GetComponent<CannonScript>().createBall(hit.collider.gameObject.GetComponent<BallInfoScript>().color,hit.collider.gameObject.GetComponent<BallInfoScript>().type,1, false, 0);
				}
			}
		}
	}
}
