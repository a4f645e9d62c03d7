/*
 * Plays the intro comic one panel at a time. The frames, texts and text arrays are walked together
 * by currentIndex, so frames and texts need at least as many entries as text. Each tap first
 * finishes the current caption and shows the next arrow. Once a panel is finished, a tap moves to
 * the next panel, and after the last one it loads SpaceMap through LoadingScene. hasEnded is
 * shared by Update, showNextFrame and OnReadingFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComicSceneScript : MonoBehaviour {
	
	private GameSetup gameSetup;

	public GameObject[] frames;
	public ReadableText[] texts;

	private int currentIndex;

	public Sprite next;
	/// <summary>
	/// True once the current caption is fully shown and the arrow is visible; a tap only advances
	/// while this is set.
	/// </summary>
	private bool hasEnded;
	
	private string[] text = new string[] {
		"Evil Dr. Minch is obsessed \nwith gaining control over the \nGalaxy and conquering all \ncultures and life forms!",
		"Using his evil knowledge of \ngenetics and cloning, he has \ncreated the single biggest \nannoying of the plagues!",
		"No one will stand in his way, \nbut there are those that are \nready to stand up for the \nhelpless and hopeless!",
		"Klopex, janitor of Dr. Minch´s \nis tired of this ruthless \ntyranny and will not succumb \nto a life of servitude!",
		"Our mighty and greenish hero \nhas discovered that by matching \nthe shapes and colors of the \ninvasion army, they will turn into \nspace dust!",
		"Now Klopex, with the \nassistance of Proffeseur Pate \nand his weird and odd balls, are \nall that stand between \nDr. Minch and freedom! You are \nour only hope! Good luck trooper!"
	};

	// Use this for initialization
	void Start () {
		
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("enterScene", "true");
		FlurryAndroid.logEvent("ComicScene", parameters);

		currentIndex = 0;
		
		texts[currentIndex].init(text[currentIndex]);
		
		next.Play("Idle", false, false, 0);

		FlurryAndroid.destroyBanner();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButtonDown(0)) {
			if(hasEnded) {
				// With six captions, indexes 0 to 4 advance to the next panel, and a finished tap
				// on index 5 leaves the scene.
				if(currentIndex < text.Length - 1) {
					showNextFrame();
				} else {
					gameSetup.sceneToLoadName = "SpaceMap";
					Application.LoadLevel("LoadingScene");
				}
			} else {
				// A tap during reading cuts the caption short instead of advancing, so two taps
				// are needed per panel unless the text ends by itself.
				next.renderer.enabled = true;
				hasEnded = true;
				texts[currentIndex].end();
			}
		}

	}
	
	private void showNextFrame() {
		next.renderer.enabled = false;
		// The old frame is hidden before the increment so that the two SetActiveRecursively calls
		// hit different panels.
		frames[currentIndex].SetActiveRecursively(false);
		currentIndex++;
		frames[currentIndex].SetActiveRecursively(true);
		texts[currentIndex].init(text[currentIndex]);
		hasEnded = false;
	}
	
	/// <summary>
	/// Public hook that marks the panel finished the same way a skipping tap does, without calling
	/// end on the text.
	/// </summary>
	public void OnReadingFinished() {
		next.renderer.enabled = true;
		hasEnded = true;
	}

}
