using UnityEngine;

public class Boss04CeilScript : MonoBehaviour {

	public Boss04Script boss;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Forwards the grid-cleared message to the boss.
	/// </summary>
	public void MatrixCleared() {				
		boss.matrixCleared ();
	}
}
