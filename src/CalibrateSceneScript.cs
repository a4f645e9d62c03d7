/*
 * Waits for the player to tilt the device far enough along one axis, then marks the game as
 * calibrated, saves the settings and returns to the front-end scene. Update tracks the extreme
 * accelerometer readings on each frame and starts the EndCalibrating coroutine once either range
 * exceeds _bias.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CalibrateSceneScript : MonoBehaviour {
	
	private GameSetup gameSetup;
	public Sprite ipadSprite;
	public TextMesh textUp;
	public TextMesh textDown;
	public float _bias = 0.75f;
	
	/// <summary>
	/// The extremes start at the float default of zero, so every range includes zero.
	/// </summary>
	private float minx;
	private float miny;
	
	private float maxx;
	private float maxy;

	void Start(){
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("enterScene", "true");
		FlurryAndroid.logEvent("CalibrateScene", parameters, false);
		FlurryAndroid.destroyBanner();


		ipadSprite.Play("Idle");
		textUp.text = "Tilt your device\nleft and right to\ncalibrate";
		textDown.text = string.Empty;
	}
	
	void Update(){
		if(Input.acceleration.x > maxx){
			maxx = Input.acceleration.x;
		}else if (Input.acceleration.x < minx){
			minx = Input.acceleration.x;
		}
		
		if(Input.acceleration.y > maxy){
			maxy = Input.acceleration.y;
		}else if (Input.acceleration.y < miny){
			miny = Input.acceleration.y;
		}
		
		// The range is max minus min. A swing to 0.4 and then to -0.4 gives 0.8, which passes the
		// default bias of 0.75. The x axis is checked before the y axis.
		if((maxx - minx) > _bias)
		{
			StartCoroutine(EndCalibrating(true,false,false));
		}
		else if((maxy - miny) > _bias)
		{
			StartCoroutine(EndCalibrating(false,true,false));
		}
	}
	
	IEnumerator EndCalibrating(bool xaxis, bool yaxis, bool zaxis)
	{
		textUp.text = string.Empty;
		textDown.text = "The device has been\ncalibrated correctly";
		gameSetup.GetComponent<Settings>().isCalibrated = true;
		Settings.SaveSettings();
		
		yield return new WaitForSeconds(1.5f);

		Application.LoadLevel("MainSceneFrontEnd");
	}
}
