using UnityEngine;

public class Minion01Script : MonoBehaviour {
	
	private float speed = 0.5f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Falls 0.5 units per second, independent of frame rate.
		transform.position += new Vector3(0, -Time.deltaTime*speed, 0);
	}
	
	/// <summary>
	/// The minion goes away whenever its matrix is cleared.
	/// </summary>
	public void MatrixCleared() {
		GameObject.Destroy(gameObject);
	}
}
