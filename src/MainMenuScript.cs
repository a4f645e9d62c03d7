/*
 * Immediate-mode text menu that loads saved data on Start and draws four buttons, each loading its
 * scene when clicked.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	
	private GameSetup gameSetup;

	// Use this for initialization
	void Start () {
		
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		gameSetup.GetComponent<SaveAndLoad>().Load();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		// The buttons form a centred column: each spans 35% to 65% of the screen width and is 5%
		// of its height, with tops at 25%, 35%, 45% and 55%.
		if(GUI.Button(new Rect(Screen.width*0.35f, Screen.height*0.25f, Screen.width*0.3f, Screen.height*0.05f), "Single Player Mode"))
		{
			Application.LoadLevel("SinglePlayerScene");
		}
		
		if(GUI.Button(new Rect(Screen.width*0.35f, Screen.height*0.35f, Screen.width*0.3f, Screen.height*0.05f), "Single Player Level Editor"))
		{
			Application.LoadLevel("MainScene");
		}
		
		if(GUI.Button(new Rect(Screen.width*0.35f, Screen.height*0.45f, Screen.width*0.3f, Screen.height*0.05f), "Matrix Editor"))
		{
			Application.LoadLevel("MatrixEditor");
		}
		
		if(GUI.Button(new Rect(Screen.width*0.35f, Screen.height*0.55f, Screen.width*0.3f, Screen.height*0.05f), "Multi Player Mode"))
		{
			Application.LoadLevel("LocalOnlineScene");
		}
		
	}
}
