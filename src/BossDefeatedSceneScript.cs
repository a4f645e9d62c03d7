/*
 * Shows the boss-defeated screen: on start it stops all audio, logs an analytics event and reveals
 * the boss object whose key matches the current world and level. After a short delay it shows the
 * defeated stamp. A click then leaves the scene, and the destination depends on the same key and
 * on whether the game has already been beaten. A key with no boss loads the space map at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossDefeatedSceneScript : MonoBehaviour {

	private GameSetup gameSetup;

	public GameObject boss511;
	public GameObject boss711;
	public GameObject boss811;
	public GameObject boss911;
	public GameObject boss1009;
	public GameObject boss1010;
	public GameObject boss1011;

	public GameObject defeatedStamp;

	// Use this for initialization
	void Start () {
	
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		AudioManager.stopAllSFX();
		AudioManager.stopAllMusic();

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("enterScene", "true");
		FlurryAndroid.logEvent("BossDefeatedScene", parameters);

		// World and two-digit level are joined with no separator: world 5 level 11 gives "511",
		// world 10 level 9 gives "1009".
		string boss = "" + gameSetup.currentWorld + gameSetup.currentLevel.ToString("00");

		switch(boss) {
			case "511": boss511.renderer.enabled = true; break;
			case "711": boss711.renderer.enabled = true; break;
			case "811": boss811.renderer.enabled = true; break;
			case "911": boss911.renderer.enabled = true; break;
			case "1009": boss1009.renderer.enabled = true; break;
			case "1010": boss1010.renderer.enabled = true; break;
			case "1011": boss1011.renderer.enabled = true; break;
			// A world and level with no boss here loads SpaceMap straight away, though Init is
			// still started below.
			default: Application.LoadLevel("SpaceMap"); break;
		}

		StartCoroutine(Init());
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButtonDown(0)) {
			
			string boss = "" + gameSetup.currentWorld + gameSetup.currentLevel.ToString("00");
			bool isCurrentWorldCleared = gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score != 0;
			
			// The first win on "1011" goes to CongratsScreen, which sets isGameBeaten; from then
			// on this branch is skipped and the map loads instead.
			if(boss == "1011" && !gameSetup.GetComponent<Settings>().isGameBeaten) {
				Application.LoadLevel("CongratsScreen");
				return;
			}
			
			// The first two world 10 bosses return to the World10 scene rather than the general
			// map.
			if(boss == "1009" || boss == "1010") {
				Application.LoadLevel("World10");
			} else {
				Application.LoadLevel("SpaceMap");
			}
			
		}
		
	}

	/// <summary>
	/// The 0.75 second wait lets the boss show alone before the stamp is enabled and its animation
	/// started.
	/// </summary>
	IEnumerator Init() {
		yield return new WaitForSeconds(0.75F);
		defeatedStamp.renderer.enabled = true;
		defeatedStamp.GetComponent<StampScript>().init();
	}
}
