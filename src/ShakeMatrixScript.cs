/*
 * Shakes an object sideways around the x it had when shaking began, reversing at 0.05 units either
 * side, and restores that x when shaking ends.
 */
using UnityEngine;

public class ShakeMatrixScript : MonoBehaviour {
	
	public bool isShaking;
	
	private float ox;
	private int dirx;
	
	void Update(){
		if (isShaking){
			transform.position += new Vector3(dirx * Time.deltaTime, 0, 0);
			if (Mathf.Abs(transform.position.x - ox) > 0.05f){
				// Snaps overshoot back to the limit before reversing: with ox 2 moving left, x is
				// held at 1.95.
				transform.position = new Vector3(ox + dirx * 0.05f, transform.position.y, transform.position.z);
				dirx = -dirx;
			}
		}
	}
	
	public void StartShaking(){
		if (isShaking) return;
		
		isShaking = true;
		
		ox = transform.position.x;
		dirx = -1;
	}
	
	public void EndShaking(){
		if (!isShaking) return;
		
		isShaking = false;
		transform.position = new Vector3(ox, transform.position.y, transform.position.z);
	}
}
