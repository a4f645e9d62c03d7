/*
 * Shows the frame rate of the latest frame, one over its delta time, in a label at the screen's
 * lower left.
 */
using UnityEngine;

public class FPSCounterScript : MonoBehaviour {

	float fpsCounter;


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		fpsCounter = 1.0f/Time.deltaTime;
	}
	
	void OnGUI()
	{
		GUI.Label(new Rect(0,Screen.height*0.85f,Screen.width*0.5f,Screen.height*0.15f),"FPS: " + fpsCounter);
	}
}
