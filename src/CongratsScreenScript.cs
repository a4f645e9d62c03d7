using UnityEngine;

public class CongratsScreenScript : MonoBehaviour {

	private GameObject gameSetup;

	// Use this for initialization
	void Start () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup");
		// The flag is saved as soon as this screen opens, so later wins over boss 1011 return to
		// the map.
		gameSetup.GetComponent<Settings>().isGameBeaten = true;

		Settings.SaveSettings();
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetMouseButtonDown(0)) {
			Application.LoadLevel("MainSceneFrontEnd");
		}

	}
}
