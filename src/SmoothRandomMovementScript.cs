using UnityEngine;
using System.Collections;

/// <summary>
/// Wanders around its starting point, picking a new random target every randomPositionTime.
/// </summary>
public class SmoothRandomMovementScript : MonoBehaviour
{
	public Vector3 oPosition;
	private Vector3 randomPosition;
	public float xBias = 1.0f;
	public float yBias = 1.0f;
	public float randomPositionTime = 0.5f;
	public float speed = 0.15f;
	
	// Use this for initialization
	void Start ()
	{
		oPosition = transform.position;
		
		// StartCoroutine runs the loop up to its first yield at once, so randomPosition is set
		// before the first Update.
		StartCoroutine("LerpCube");	
	}
	
	// Update is called once per frame
	void Update ()  
	{
		// At speed 0.15 each frame moves only a small fraction of the gap, so targets are rarely
		// reached.
		transform.position = Vector3.Lerp(transform.position, randomPosition, Time.deltaTime * speed);
	}

	/** Corrutina que mueve la caja al azar */
	IEnumerator LerpCube()
	{
		while(true)
		{
			randomPosition = oPosition + new Vector3(Random.Range(xBias, -xBias), Random.Range(yBias, -yBias), 0);
		
			yield return new WaitForSeconds(randomPositionTime);
		}
	}
}
