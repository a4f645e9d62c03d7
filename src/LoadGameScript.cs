/*
 * Drives the save-slot screen. init loads each slot through SaveAndLoad; a slot with data is
 * labelled with its furthest unlocked world and level, otherwise it offers a new-game button.
 * Update starts a new game in a slot, resumes one into SpaceMap, or asks for confirmation before
 * deleting. While the confirmation window is open, the slot and back buttons are disabled.
 */
using UnityEngine;

public class LoadGameScript : MonoBehaviour {

	private GameSetup gameSetup;
	
	public TextMesh[] gameText;
	
	public GameObject[] DeleteGameButtons;
	public GameObject[] NewGameButtons;
	public GameObject[] IconButtons;
	public GameObject[] LoadGameButtons;
	
	/// <summary>
	/// Furthest unlocked world index per slot, filled by init and copied into GameSetup when a slot
	/// is resumed.
	/// </summary>
	private int[] lastWorldList;
	
	public Button3D BackButton;
	
	public GameObject areYouSureWindow;
	public TextMesh areYouSureText;
	public Button3D noButton;
	public Button3D siButton;
	
	/// <summary>
	/// Slot chosen for deletion, kept between the delete press and the yes press.
	/// </summary>
	private int deleteIndex;
	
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

		// One entry a slot; the button arrays must hold numSlots entries too.
		lastWorldList = new int[gameSetup.numSlots];
		areYouSureText.text="Are you sure you\nwant to delete\nthis game file?";
		init();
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
		
		for(int index=0;index<gameSetup.numSlots;index++){
			if(NewGameButtons[index].GetComponent<Button3D>().Pressed){
				if(platformGUI!=null){
					platformGUI.currentGUIMethod = platformGUI.Hide;
				}
				gameSetup.currentGameSlot = index;
				// A new game starts at world 1 (index 0) in the chosen slot before the opening comic.
				gameSetup.lastUnlockedWorld=0;
				gameSetup.hasToUnlockLevels=false;
				gameSetup.GetComponent<SaveAndLoad>().Load();
				gameSetup.sceneToLoadName = "ComicScene";
				Application.LoadLevel ("LoadingScene");
			}
			if(IconButtons[index].GetComponent<Button3D>().Pressed){
				gameSetup.currentGameSlot = index;
				gameSetup.lastUnlockedWorld=lastWorldList[index];
				gameSetup.hasToUnlockLevels=false;
				gameSetup.GetComponent<SaveAndLoad>().Load();
				// Resuming loads SpaceMap directly rather than through LoadingScene.
				Application.LoadLevel ("SpaceMap");
			}
			if(DeleteGameButtons[index].GetComponent<Button3D>().Pressed){
				deleteIndex = index;
				setAreYouSureWindowActive(true);
			}
		}
		
		if(siButton.Pressed){
			// After deleting, init re-reads every slot so the deleted one shows a new-game button
			// again.
			gameSetup.GetComponent<SaveAndLoad>().DeleteFile(deleteIndex);
			setAreYouSureWindowActive(false);
			init();
		}
		if(noButton.Pressed){
			setAreYouSureWindowActive(false);
		}
	}

	public void init(){
		for(int n = 0; n < gameSetup.numSlots; n++){
			// init changes currentGameSlot while loading each slot and leaves it set to the last
			// slot.
			gameSetup.currentGameSlot=n;
			if(gameSetup.GetComponent<SaveAndLoad>().Load()){
				
				int maxWorldIndex=0;
				int maxLevelIndex=0;
				
				
				for(int index1=0;index1<gameSetup.levelInfo.GetLength(0);index1++){
					for(int index2=0;index2<gameSetup.levelInfo.GetLength(1);index2++){
						if(gameSetup.levelInfo[index1,index2].unlocked){
							// The <= keeps the highest unlocked world and, within it, the last
							// unlocked level in index order. Unlocked (0,0..9) plus (1,0) and
							// (1,2) give the label 2-3; a slot with nothing unlocked shows 1-1.
							if(maxWorldIndex<=index1){
								maxWorldIndex=index1;
								maxLevelIndex=index2;
							}	
						}
					}	
				}
				
				NewGameButtons[n].active=false;
				LoadGameButtons[n].SetActiveRecursively(true);
				DeleteGameButtons[n].active=true;
				
				
				lastWorldList[n]=maxWorldIndex;
				gameText[n].text = (maxWorldIndex+1)+"-"+(maxLevelIndex+1);
				
			}else{
				lastWorldList[n]=0;
				NewGameButtons[n].active=true;
				LoadGameButtons[n].SetActiveRecursively(false);
				DeleteGameButtons[n].active=false;
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the confirmation window and sets every slot button and the back button to the
	/// opposite state. The yes and no buttons are reset to idle each time.
	/// </summary>
	private void setAreYouSureWindowActive(bool active){
		for(int index=0;index<gameSetup.numSlots;index++){
			NewGameButtons[index].GetComponent<Button3D>().isActive=!active;
			IconButtons[index].GetComponent<Button3D>().isActive=!active;
			
			DeleteGameButtons[index].GetComponent<Button3D>().isActive=!active;
		}
		
		siButton.setIdle();
		noButton.setIdle();
		BackButton.isActive=!active;
		
		areYouSureWindow.SetActiveRecursively(active);
		
	}
}
