/*
 * Runs a selectable space-trek node on the world map. Start reads its unlocked state from
 * gameSetup and locks every index from 1 up unless the game is unlocked. It then shows the caution
 * icon or the path to match. In Update, the first click on an unlocked node plays a sound, points
 * the camera at it and lights its glow. A second click stores the trek settings and loads
 * TiltModeScene. A click on another collider clears the selection, while the platform GUI blocks
 * all input.
 */
using UnityEngine;

public class WorldAsteroidScript : MonoBehaviour {

	private GameSetup gameSetup;

	public WorldCamera camera;

	public GameObject cautionIcon;

	private bool isUnlocked;
	private bool isCleared;
	private bool isActive;

	public int spaceTrekIndex;
	public int spaceTrekTime;

	public Sprite glow;
	
	public GameObject path;

	private PlatformGUI platformGUI;

	// Use this for initialization
	void Start () {
		
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		GameObject go = GameObject.FindGameObjectWithTag("MainGUI");

		if(go == null) {
			platformGUI = null;	
		} else {
			platformGUI = go.GetComponent<PlatformGUI>();
		}

		isUnlocked = gameSetup.spaceTrekCleared[spaceTrekIndex].unlocked;
		
		// Index 0 keeps its saved unlocked state, while later treks need the full game.
		if (!gameSetup.GetComponent<Settings>().isGameUnlocked && spaceTrekIndex >= 1)
		{
			isUnlocked = false;
		}
		
		isCleared = gameSetup.spaceTrekCleared[spaceTrekIndex].cleared;

		cautionIcon.renderer.enabled = !isUnlocked;
		
		path.SetActiveRecursively(isUnlocked);
		
		glow.Play("Idle", false, false, 0);
		glow.renderer.enabled = false;

	}
	
	// Update is called once per frame
	void Update () {

		// While the platform GUI is up, the banner is removed and clicks are ignored.
		if(Util.isPlatformActive(platformGUI)) {
			FlurryAndroid.destroyBanner();
			return;
		}

		if(!gameSetup.GetComponent<Settings>().isGameUnlocked) {
			FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND", FlurryAdPlacement.BannerBottom);
		}

		// Locked nodes ignore all clicks, including ones that would clear their own selection.
		if(Input.GetButtonDown("Fire1") && isUnlocked) {

			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			// A ray that hits nothing within 200 units leaves the selection as it was.
			if(Physics.Raycast(ray, out hit, 200)) {
				if(hit.collider.gameObject == this.gameObject) {
					
					if(isActive) {
						
						// These gameSetup fields are set before the scene change so that the tilt
						// scene finds the chosen trek and its time.
						gameSetup.isStoryMode = true;
						
						gameSetup.spaceTrekIndex = spaceTrekIndex;
						gameSetup.spaceTrekTime = spaceTrekTime;

						if(platformGUI != null) {
							platformGUI.currentGUIMethod = platformGUI.Hide;
						}
						
						gameSetup.sceneToLoadName = "TiltModeScene";
						Application.LoadLevel("LoadingScene");

					} else {

						AudioManager.SetAudioPlay( 
						                          AudioManager.SoundType.SFX, 
						                          Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip
						                         );

						camera.target = this.transform;

						isActive = true;
						glow.renderer.enabled = true;
					}

				} else {
					// Each node clears only its own selection, so clicking one node deselects
					// every other unlocked node.
					isActive = false;
					glow.renderer.enabled = false;

				}
			}
		}

	}
}
