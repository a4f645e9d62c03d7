/*
 * Counts shots reported through incNumShot and, when the count reaches maxShots, resets it and
 * lowers the CeilObject child by one ball size scaled by spritePlane.
 */
using UnityEngine;

public class CeilDiscreteMovementScript : MonoBehaviour {
	private GameManagerScript gameManager;
	private GameSetup gameSetup;
	public int maxShots = 2;
	public int numShots;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
	}
	
	// Update is called once per frame
	void Update () {
		// An exact equality test: with maxShots 2, the second shot lowers the ceiling on the next
		// frame.
		if(numShots == maxShots){
			numShots = 0;
			transform.FindChild("CeilObject").transform.position -= new Vector3(0,gameSetup.ballSize*GameManagerScript.spritePlane,0);
		}
	}
	
	public void incNumShot(){
		numShots++;
	}
}
