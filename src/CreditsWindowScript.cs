/*
 * Scrolls the credits text upward while active and hides any title more than 2.5 units above or
 * below this window. reset stops scrolling and returns the text to local y 0.
 */
using UnityEngine;

public class CreditsWindowScript : MonoBehaviour {
	
	public Button3D BackButton;
	
	public TextMesh[] titles;
	public GameObject texts;
	public MainMenuFrontEndScript mainMenu;
		
	private int currentPage=0;
	
	private bool isActive = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolling stops once the text's local y passes 27, or while setActive has not been
		// called.
		if(texts.transform.localPosition.y>27 || !isActive){
			return;
		}
		// Moves up 0.25 units per second, independent of frame rate.
		texts.transform.position+=new Vector3(0,Time.deltaTime*.25f,0);
		
		//show only the titles near the window//
		for(int index=0;index<titles.Length;index++){
			float offsetY=titles[index].transform.position.y - transform.position.y;
			if(offsetY>2.5f || offsetY <-2.5f){
				titles[index].renderer.enabled = false;
			}else{
				titles[index].renderer.enabled = true;
			}	
		}
	}
	
	public void setActive(){
		isActive = true;
	}
	
	public void reset(){
		isActive = false;
		texts.transform.localPosition = new Vector3(texts.transform.localPosition.x,0,texts.transform.localPosition.z);
	
		for(int index=0;index<titles.Length;index++){
			titles[index].renderer.enabled = false;
		}
	}
}
