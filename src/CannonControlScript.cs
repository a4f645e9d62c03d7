/*
 * Aims and fires the cannon when the player clicks on this object while the cannon is ready.
 */
using UnityEngine;

public class CannonControlScript : MonoBehaviour {
	
	public GameObject gameState;
	
	public CannonScript cannonScript;
	
	public Transform cannon;
	public Transform wheel;
	
	// Use this for initialization
	void Start () {
	
		gameState = GameObject.FindGameObjectWithTag("GameState");
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetButtonDown("Fire1") && cannonScript.canShoot)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			
			// The ray checks only colliders on the CannonLayer, up to 200 units away.
			if (Physics.Raycast (ray, out hit, 200, 1 << LayerMask.NameToLayer("CannonLayer")))
			{
				if(hit.collider.gameObject == this.gameObject) {
					
					Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					
					// Subtracting the points and converting to Vector2 drops z, so the aim runs
					// from ballPoint to the clicked point in the x-y plane.
					Vector2 dir = mousePos - cannonScript.ballPoint.transform.position;
					dir.Normalize();
	
					cannonScript.shootBall(dir.normalized);
					
					gameState.SendMessage("Shoot",SendMessageOptions.DontRequireReceiver);
					
					// The signed angle from the cannon's current up to the shot direction turns
					// the cannon and wheel about ballPoint, so the barrel points where the ball
					// went.
					float finalAngle = Util.AngleSigned(cannon.transform.up, dir, Vector3.forward);
						
					
					cannon.transform.RotateAround(cannonScript.ballPoint.transform.position, new Vector3(0, 0, 1), finalAngle);
					wheel.transform.RotateAround(cannonScript.ballPoint.transform.position, new Vector3(0, 0, 1), finalAngle);
				}
			}
		}
		
	}
}
