using UnityEngine;

/// <summary>
/// Sits on the station animation object; OnFinished is meant as the animation's end callback.
/// </summary>
public class StationScript : MonoBehaviour {
	
	public MainMenuFrontEndScript menu;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnFinished()
	{
		// Clears isTurning so the menu accepts input again.
		menu.endTurn();
	}
}
