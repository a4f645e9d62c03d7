/*
 * Screen that logs a scene-entry event on Start; its continue button goes through LoadingScene
 * with the front-end main menu set as the scene to load.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThanksPurchaseScreenScript : MonoBehaviour {
	
	private GameSetup gameSetup;
	
	public Button3D continueButton;

	// Use this for initialization
	void Start () {
	
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("enterScene", "true");
		FlurryAndroid.logEvent("ThanksPurchaseScene", parameters, false);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(continueButton.Pressed)
		{
			gameSetup.sceneToLoadName = "MainSceneFrontEnd";
			Application.LoadLevel("LoadingScene");
		}
	}
}
