using UnityEngine;

/// <summary>
/// Component with empty Start and Update; it performs no work.
/// </summary>
public class LevelManagerScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
