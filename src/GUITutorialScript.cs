using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial shown before a level: one page at a time, the next button moves on, and after the last page the
/// GameState object is asked to CloseTutorial.
/// </summary>
public class GUITutorialScript : MonoBehaviour {

	public Renderer page;

	public Button3D nextButton;

	private List<string> pageList = new List<string>();

	private int currentPage;

	/// <summary>
	/// Runs right after the object is activated, before Start; shows the first page.
	/// </summary>
	public void init (List<string> pages) {
		pageList = pages;
		currentPage = 0;
		showPage();
	}

	void Update () {
		if (nextButton.Pressed) {
			nextButton.Pressed = false;
			currentPage++;
			if (currentPage < pageList.Count) {
				showPage();
			} else {
				GameObject.FindGameObjectWithTag("GameState").SendMessage("CloseTutorial");
			}
		}
	}

	private void showPage () {
		page.material.mainTexture = Resources.Load("Textures/Tutorial/" + pageList[currentPage]) as Texture2D;
	}
}
