/*
 * Plays the full-screen intro movie, which input can cancel, then waits one second and loads the
 * bubble splash scene.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Handheld.PlayFullScreenMovie ("Video/CalvoTia_1280_portrait.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill );
    	
    	StartCoroutine(LoadLoginScreen());
	}

	IEnumerator LoadLoginScreen()
	{
		yield return new WaitForSeconds(1f);
		
		Application.LoadLevel("BubbleSplashScreen");
	}
}
