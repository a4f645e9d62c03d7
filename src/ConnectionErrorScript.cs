/*
 * Logs a ConnectionErrorScene event on entry, shows the error text, and on OK returns to
 * MainSceneFrontEnd through LoadingScene.
 */
using UnityEngine;

public class ConnectionErrorScript : MonoBehaviour {

	private GameSetup gameSetup;
	
	public Button3D OKButton;
	public TextMesh text;
	
	
	// Use this for initialization
	void Start () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
		// The event carries one parameter marking that the scene was entered.
		dict.Add("enterScene", "true");
		FlurryAndroid.logEvent("ConnectionErrorScene", dict, false);
		
		text.text = "There has been\na connection error.\nTry later.";
	}
	
	// Update is called once per frame
	void Update () {
		if(OKButton.Pressed){
			gameSetup.sceneToLoadName="MainSceneFrontEnd";
			Application.LoadLevel ("LoadingScene");
		}
	}
}
