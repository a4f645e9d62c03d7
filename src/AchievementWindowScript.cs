/*
 * Shows the achievement list four entries at a time. Start caches GameSetup and the optional
 * PlatformGUI and fills the first page. Update pages by four on button presses and refills the
 * titles and icons.
 */
using UnityEngine;

public class AchievementWindowScript : MonoBehaviour {

	private GameSetup gameSetup;
	
	public Button3D UpButton,DownButton, BackButton;
	
	public TextMesh[] titles;
	public Renderer[] icons;
	
	public MainMenuFrontEndScript mainMenu;
	
	private int currentPage=0;
	
	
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
		
		loadAchievements();
	}
	
	// Update is called once per frame
	void Update () {
		
		// While the platform GUI is showing, the banner is removed and no buttons are read this
		// frame.
		if(Util.isPlatformActive(platformGUI)){
			FlurryAndroid.destroyBanner();
			return;
		}
		if(!gameSetup.GetComponent<Settings>().isGameUnlocked){
			FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND",FlurryAdPlacement.BANNER_BOTTOM);	
		}	
	
		
		if(UpButton.Pressed){
			// Paging up clamps at zero. With 10 achievements the pages run 0, 4, 6, so Up from 6
			// gives 2 and Up again gives 0.
			currentPage-=4;
			if(currentPage<0){
				currentPage=0;
			}
			loadAchievements();
		}
		
		if(DownButton.Pressed){
			currentPage+=4;
			// If the next page would reach the end of the list, it is moved back instead. Example
			// with 10 achievements: 10 - 4 = 6, so entries 6 to 9 are shown.
			if(currentPage+4>=gameSetup.GetComponent<Settings>().AchivementList.Count){
				currentPage=gameSetup.GetComponent<Settings>().AchivementList.Count-4;
			}
			loadAchievements();
		}
	}

	private void loadAchievements(){
		// Fills the four title and icon slots from entries currentPage to currentPage+3. A
		// finished achievement gets the icon named IconName, an unfinished one the same name with
		// an _d suffix.
		for(int index=currentPage;index<currentPage+4;index++){
			Achievement ach = gameSetup.GetComponent<Settings>().AchivementList[index];
			titles[index-currentPage].text=ach.Name;
			Debug.Log("Name: "+ach.IconName);
			if(ach.Done){
					icons[index-currentPage].material.SetTexture("_MainTex",  Resources.Load("Textures/GUI/estacion_espacial/Achievements/iconos_logros/"+ach.IconName) as Texture);
			}else{
					icons[index-currentPage].material.SetTexture("_MainTex",  Resources.Load("Textures/GUI/estacion_espacial/Achievements/iconos_logros/"+ach.IconName+"_d") as Texture);
			}
		}
	}
}
