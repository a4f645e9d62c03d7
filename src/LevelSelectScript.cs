/*
 * Steps through a fixed list of world-level pairs, showing a preview of each level's ball matrix
 * and a world-level label. On Play, it stores the level name in GameSetup and loads a multiplayer
 * classic mode scene chosen by the main menu's isLocal flag, through LoadingScene. Start must
 * create the preview's ball pool before the first matrix is loaded.
 */
using UnityEngine;

public class LevelSelectScript : MonoBehaviour {

	private GameSetup gameSetup;
	
	public GUILevelPreviewScript levelPreview;
	
	/// <summary>
	/// Left at the int default of 0, so the first entry of levelList is shown on start.
	/// </summary>
	private int currentLevelIndex;
	
	public TextMesh levelText;
	
	public Button3D LeftButton;
	public Button3D RightButton;
	
	public Button3D PlayButton;
	public Button3D BackButton;
	
	public MainMenuFrontEndScript mainMenu;
	
	private PlatformGUI platformGUI;

	/// <summary>
	/// Each entry is a world string and a two-digit level string. The two are joined without a
	/// separator into resource names: world 3, level 05 gives matrix_305 and level_305. The label
	/// instead uses a dash, 3-05.
	/// </summary>
	private LevelSelectInfo[] levelList = new LevelSelectInfo[]{
		
		new LevelSelectInfo("1","01"),
		new LevelSelectInfo("1","02"),
		new LevelSelectInfo("1","03"),
		new LevelSelectInfo("1","04"),
		new LevelSelectInfo("1","05"),
		new LevelSelectInfo("1","07"),
		new LevelSelectInfo("1","09"),
		new LevelSelectInfo("2","01"),
		new LevelSelectInfo("2","02"),	
		new LevelSelectInfo("2","03"),
		new LevelSelectInfo("2","04"),
		new LevelSelectInfo("2","05"),
		new LevelSelectInfo("2","06"),
		new LevelSelectInfo("2","10"),
		new LevelSelectInfo("3","01"),
		new LevelSelectInfo("3","02"),
		new LevelSelectInfo("3","03"),
		new LevelSelectInfo("3","05"),
		new LevelSelectInfo("3","07"),
		new LevelSelectInfo("3","09"),
		new LevelSelectInfo("4","01"),
		new LevelSelectInfo("4","03"),
		new LevelSelectInfo("4","06"),
		new LevelSelectInfo("4","08"),
		new LevelSelectInfo("4","09"),
		new LevelSelectInfo("5","02"),
		new LevelSelectInfo("5","03"),
		new LevelSelectInfo("5","04"),
		new LevelSelectInfo("5","05"),
		new LevelSelectInfo("5","07"),
		new LevelSelectInfo("6","01"),
		new LevelSelectInfo("6","02"),
		new LevelSelectInfo("6","03"),
		new LevelSelectInfo("6","04"),
		new LevelSelectInfo("6","06"),
		new LevelSelectInfo("6","09"),
		new LevelSelectInfo("7","01"),
		new LevelSelectInfo("7","02"),
		new LevelSelectInfo("7","03"),
		new LevelSelectInfo("7","04"),
		new LevelSelectInfo("7","05"),
		new LevelSelectInfo("7","06"),
		new LevelSelectInfo("7","08"),
		new LevelSelectInfo("8","02"),
		new LevelSelectInfo("8","03"),
		new LevelSelectInfo("8","05"),
		new LevelSelectInfo("8","07"),
		new LevelSelectInfo("9","01"),
		new LevelSelectInfo("9","02"),
		new LevelSelectInfo("9","04"),
		new LevelSelectInfo("9","08"),
		new LevelSelectInfo("9","09"),
		new LevelSelectInfo("10","01"),
		new LevelSelectInfo("10","02"),
		new LevelSelectInfo("10","07"),
		new LevelSelectInfo("10","08"),
		
		
	};
	
	// Use this for initialization
	void Start () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		GameObject mainGUIObject = GameObject.FindGameObjectWithTag("MainGUI");
		if(mainGUIObject==null){
			platformGUI=null;
		}else{
			platformGUI = mainGUIObject.GetComponent<PlatformGUI>();
		}
		
		
		// init creates the ball pool that loadMatrix places balls from, so it must come first.
		levelPreview.init();
		levelPreview.loadMatrix("matrix_"+levelList[currentLevelIndex].world+levelList[currentLevelIndex].level);
		
		levelText.text = levelList[currentLevelIndex].world+"-"+levelList[currentLevelIndex].level;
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
	
		if(RightButton.Pressed){
			changeLevel(1);
		}
		if(LeftButton.Pressed){
			changeLevel(-1);
		}
		if(PlayButton.Pressed){
			// Uses the same world+level joining as the matrix name; world 10, level 07 gives
			// level_1007.
			gameSetup.currentLevelName="level_"+levelList[currentLevelIndex].world+levelList[currentLevelIndex].level;
			if(platformGUI!=null){
				platformGUI.currentGUIMethod = platformGUI.Hide;
			}
			
			if(mainMenu.isLocal){
				gameSetup.sceneToLoadName="MPClassicModeScene";
			}else{
				gameSetup.sceneToLoadName="MP3GClassicModeScene";
			}
			Application.LoadLevel ("LoadingScene");
		}
	}
	
	/// <summary>
	/// Steps by d and wraps: Left from index 0 goes to the last entry, and Right past the end
	/// returns to 0. The preview and label are then reloaded for the new entry.
	/// </summary>
	private void changeLevel(int d){
		currentLevelIndex+=d;
		if(currentLevelIndex<0){
			currentLevelIndex=levelList.Length-1;
		}else if(currentLevelIndex>=levelList.Length){
			currentLevelIndex=0;
		}
		
		Debug.Log("Level: "+levelList[currentLevelIndex].world+"-"+levelList[currentLevelIndex].level);
		
		levelPreview.loadMatrix("matrix_"+levelList[currentLevelIndex].world+levelList[currentLevelIndex].level);
		
		levelText.text = levelList[currentLevelIndex].world+"-"+levelList[currentLevelIndex].level;
	}
}

/// <summary>
/// One selectable level, kept as the two strings used to build matrix names, level names and the
/// label.
/// </summary>
public class LevelSelectInfo{
	public string world;
	public string level;
	public LevelSelectInfo(string w,string l){
		world=w;
		level=l;
	}
}
