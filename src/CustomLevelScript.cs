/*
 * Lets the player pick a ball count (matrix width) and a color count for a custom game, within
 * GameManagerScript's min and max limits. Both start at their minimums. On Play, both values go
 * into GameSetup, the platform GUI is hidden, story mode is turned off, and the main menu's
 * current mode loads through LoadingScene.
 */
using UnityEngine;

public class CustomLevelScript : MonoBehaviour {
	private GameSetup gameSetup;
	
	private int currentNumBalls;
	private int currentNumColors;
	
	public Button3D BallsLeftButton;
	public Button3D BallsRightButton;
	public Button3D ColorsLeftButton;
	public Button3D ColorsRightButton;
	
	public Button3D PlayButton;
	public Button3D BackButton;
	
	public TextMesh titleText;
	public TextMesh ballsText;
	public TextMesh colorsText;
	
	public MainMenuFrontEndScript mainMenu;
	
	private PlatformGUI platformGUI;
	
	// Use this for initialization
	void Start () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		GameObject mainGUIObject = GameObject.FindGameObjectWithTag("MainGUI");
		if(mainGUIObject==null){
			platformGUI=null;
		}else{
			platformGUI = mainGUIObject.GetComponent<PlatformGUI>();
		}
		
		currentNumBalls=GameManagerScript.minMatrixWidth;
		currentNumColors = GameManagerScript.minMatrixColors;
		ballsText.text = currentNumBalls.ToString();
		colorsText.text = currentNumColors.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		if(Util.isPlatformActive(platformGUI)){
			FlurryAndroid.destroyBanner();
			return;
		}
		if(!gameSetup.GetComponent<Settings>().isGameUnlocked){
			FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND",FlurryAdPlacement.BANNER_BOTTOM);	
		}	
	
		if(BallsRightButton.Pressed){
			changeBalls(1);
		}
		if(BallsLeftButton.Pressed){
			changeBalls(-1);
		}
		if(ColorsRightButton.Pressed){
			changeColors(1);
		}
		if(ColorsLeftButton.Pressed){
			changeColors(-1);
		}
		if(PlayButton.Pressed){
			gameSetup.matrixWidth = currentNumBalls;
			gameSetup.numBallColors = currentNumColors;
			// The platform GUI may be absent, so hiding it is guarded.
			if(platformGUI!=null){
				platformGUI.currentGUIMethod = platformGUI.Hide;
			}
			gameSetup.isStoryMode=false;
			gameSetup.sceneToLoadName = mainMenu.currentModeName;
			Application.LoadLevel ("LoadingScene");
		}
	}
	
	/// <summary>
	/// Steps by d and wraps rather than clamps: going below the minimum jumps to the maximum, and
	/// going above the maximum returns to the minimum. The label is then refreshed.
	/// </summary>
	private void changeBalls(int d){
		currentNumBalls+=d;
		if(currentNumBalls<GameManagerScript.minMatrixWidth){
			currentNumBalls=GameManagerScript.maxMatrixWidth;
		}
		if(currentNumBalls>GameManagerScript.maxMatrixWidth){
			currentNumBalls=GameManagerScript.minMatrixWidth;
		}
		ballsText.text=currentNumBalls.ToString();
	}
	
	/// <summary>
	/// Same wrap-around rule as changeBalls, over the color limits.
	/// </summary>
	private void changeColors(int d){
		currentNumColors+=d;
		if(currentNumColors<GameManagerScript.minMatrixColors){
			currentNumColors=GameManagerScript.maxMatrixColors;
		}
		if(currentNumColors>GameManagerScript.maxMatrixColors){
			currentNumColors=GameManagerScript.minMatrixColors;
		}
		colorsText.text=currentNumColors.ToString();
	}
}
