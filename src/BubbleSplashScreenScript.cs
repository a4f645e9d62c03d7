/*
 * Runs the splash screen: Start opens the analytics session and logs a StartGame event, and Update
 * polls two 3D buttons each frame. The tap button writes the next scene into
 * gameSetup.sceneToLoadName and then loads LoadingScene. The studio button opens a web page chosen
 * by system language.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubbleSplashScreenScript : MonoBehaviour {
	
	private GameSetup gameSetup;

	public Button3D tapButton;
	public Button3D G4M3Button;
	
	private PlatformGUI platformGUI;

	// Use this for initialization
	void Start () {
	
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		GameObject go = GameObject.FindGameObjectWithTag("MainGUI");

		if(go == null) {
			platformGUI = null;	
		} else {
			platformGUI = go.GetComponent<PlatformGUI>();
		}
		
		string flurryGoogleIdKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		FlurryAndroid.enableAppCircle(flurryGoogleIdKey);	
		
		FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("start", "true");
		FlurryAndroid.logEvent("StartGame", parameters);
	}

	// Update is called once per frame
	void Update () {

		if(tapButton.Pressed) {

			// iPhone builds skip calibration even when isCalibrated is false; other platforms go
			// to CalibrateScene until calibrated.
			if(gameSetup.GetComponent<Settings>().isCalibrated || Application.platform == RuntimePlatform.IPhonePlayer) {
				gameSetup.sceneToLoadName = "MainSceneFrontEnd";
			} else {
				gameSetup.sceneToLoadName = "CalibrateScene";
			}
			
			Application.LoadLevel("LoadingScene");
		}

		if(G4M3Button.Pressed) {
			// The language enum is compared by its name, so only Spanish gets the Spanish page and
			// every other language gets the English one.
			if(Application.systemLanguage.ToString() == "Spanish") {
				Application.OpenURL("http://g4m3studios.example/es/");
			} else {
				Application.OpenURL("http://g4m3studios.example/en/");
			}
		}
	}
}
