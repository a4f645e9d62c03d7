/*
 * Runs the buy-the-game screen: a pager over pageArray, plus purchase and restore buttons that
 * start billing calls behind a loading screen. The billing outcome is read each frame from four
 * flags on GameSetup. Each handler shows its message in the result window, hides the loading
 * screen and clears its flag, so the message appears once. A successful purchase or restore also
 * re-checks the store object and restore box against isGameUnlocked.
 */
using UnityEngine;

public class BuyTheGameScript : MonoBehaviour {
	
	private GameSetup gameSetup;
	
	public Button3D LeftButton;
	public Button3D RightButton;
	public Button3D BuyTheGameButton;
	public Button3D BackToMenuButton;
	
	public GameObject loadingScreen;
	public Sprite loadingSprite;
	
	public GameObject RestorePurchaseBox;
	public Button3D RestorePurchaseButton;
	
	
	private int currentPageIndex;	
	
	private PlatformGUI platformGUI;
		
	public GameObject[] pageArray;
	
	public GameObject storeObject;
	public GameObject haveBoughtGameWindow;
	public TextMesh haveBoughtGameText;
	public Button3D haveBoughtGameOKButton;
	
	/// <summary>
	/// When true, the back button leaves this screen for SpaceMap through LoadingScene.
	/// </summary>
	public bool isThankScreen=false;
	
	// Use this for initialization
	void Start () {
		
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		// The index is reset before showCurrentPage so that only the first page renders at start.
		currentPageIndex=0;

		showCurrentPage();
		
		GameObject mainGUIObject = GameObject.FindGameObjectWithTag("MainGUI");
		if(mainGUIObject==null){
			platformGUI=null;
		}else{
			platformGUI = mainGUIObject.GetComponent<PlatformGUI>();
		}
		// The restore box is visible only while the game is still locked.
		RestorePurchaseBox.SetActiveRecursively(!gameSetup.GetComponent<Settings>().isGameUnlocked);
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
		
		// Purchase success: the store and restore boxes hide once isGameUnlocked is true.
		if(gameSetup.justBoughtGame){
			haveBoughtGameText.text="You have bought\nthe game correctly.";
			haveBoughtGameWindow.SetActiveRecursively(true);
			if(storeObject!=null){
				storeObject.SetActiveRecursively(!gameSetup.GetComponent<Settings>().isGameUnlocked);
			}
			loadingSprite.Stop();
			loadingScreen.SetActiveRecursively(false);
			RestorePurchaseBox.SetActiveRecursively(!gameSetup.GetComponent<Settings>().isGameUnlocked);
			gameSetup.justBoughtGame=false;
		}
		// Failure cases only close the loading screen; the store and restore boxes are left as
		// they are.
		if(gameSetup.purchaseFailed){
			haveBoughtGameText.text="We were unable to\nprocess the purchase.";
			haveBoughtGameWindow.SetActiveRecursively(true);
			loadingSprite.Stop();
			loadingScreen.SetActiveRecursively(false);
			gameSetup.purchaseFailed=false;
		}
		if(gameSetup.justRestoredPurchase){
			haveBoughtGameText.text="You have restored\nthe purchase correctly.";
			haveBoughtGameWindow.SetActiveRecursively(true);
			if(storeObject!=null){
				storeObject.SetActiveRecursively(!gameSetup.GetComponent<Settings>().isGameUnlocked);
			}
			loadingSprite.Stop();
			loadingScreen.SetActiveRecursively(false);
			RestorePurchaseBox.SetActiveRecursively(!gameSetup.GetComponent<Settings>().isGameUnlocked);
			gameSetup.justRestoredPurchase=false;
		}
		if(gameSetup.transactionRestoreFailed){
			haveBoughtGameText.text="We were unable to\nrestore the purchase.";
			haveBoughtGameWindow.SetActiveRecursively(true);
			loadingSprite.Stop();
			loadingScreen.SetActiveRecursively(false);
			gameSetup.transactionRestoreFailed=false;
		}
		
		if(LeftButton.Pressed){
			changePage(-1);
			showCurrentPage();
		}
		if(RightButton.Pressed){
			changePage(1);
			showCurrentPage();
		}
		
		// Without a connection no billing call is made, and the result window shows a message
		// instead of the loading screen.
		if(BuyTheGameButton.Pressed){
			if(Util.HasInternet()){
				loadingScreen.SetActiveRecursively(true);
				loadingSprite.Play("Idle");
				// The string is the product identifier passed to the billing call.
				IABAndroid.purchaseProduct("galvivel_galactic_bubble_full_version");
			}else{
				haveBoughtGameText.text="There is no connection\nto internet.";
				haveBoughtGameWindow.SetActiveRecursively(true);
			}
		}
		// OK on the result window is routed through the back button's pressButton.
		if(haveBoughtGameOKButton.Pressed){
			BackToMenuButton.pressButton();
		}
		if(RestorePurchaseButton.Pressed){
			if(Util.HasInternet()){
				loadingScreen.SetActiveRecursively(true);
				loadingSprite.Play("Idle");
				IABAndroid.restoreTransactions();
			}else{
				haveBoughtGameText.text="There is no connection\nto internet.";
				haveBoughtGameWindow.SetActiveRecursively(true);
			}			
		}
		// The back button is only handled here on the thank screen.
		if(isThankScreen && BackToMenuButton.Pressed){
			gameSetup.sceneToLoadName = "SpaceMap";	
			Application.LoadLevel ("LoadingScene");
		}
	}
	
	/// <summary>
	/// Moves by d and clamps to 0..pageArray.Length-1, so Left on the first page and Right on the
	/// last change nothing. With 3 pages, 2 + 1 = 3 becomes 2.
	/// </summary>
	private void changePage(int d){
		currentPageIndex+=d;
		
		if(currentPageIndex<0){
			currentPageIndex=0;
		}else if(currentPageIndex>=pageArray.Length){
			currentPageIndex=pageArray.Length-1;
		}
		
	}
	
	
	private void showCurrentPage(){
		for(int index=0;index<pageArray.Length;index++){
			if(index==currentPageIndex){
				pageArray[index].renderer.enabled=true;
			}else{
				pageArray[index].renderer.enabled=false;
			}
		}
	}
}
