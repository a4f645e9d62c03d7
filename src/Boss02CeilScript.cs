using UnityEngine;

public class Boss02CeilScript : MonoBehaviour {
	
	public GameObject boss;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Receives the MatrixCleared message. This ceiling does nothing in response.
	/// </summary>
	public void MatrixCleared(){
	}
}
