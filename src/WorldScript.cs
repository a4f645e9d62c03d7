/*
 * Makes one world on the space map selectable. Start loads the save, decides whether the world is
 * unlocked, and sets its path and texture to match. Update handles clicks in two taps: the first
 * focuses the camera on the world and lights its glow, and a second tap on the same world loads
 * its scene.
 */
using UnityEngine;

public class WorldScript : MonoBehaviour {
	private GameSetup gameSetup;
	
	public int worldIndex;
	public Texture unlockedTexture;
	public Texture lockedTexture;
	public WorldCamera camera;
	
	
	private bool isUnlocked;
	private bool isActive;
	
	public Sprite glow;
	public GameObject path;
	
	private PlatformGUI platformGUI;
	
	
	
	// Use this for initialization
	void Start () {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		gameSetup.GetComponent<SaveAndLoad>().Load();
		
		GameObject mainGUIObject = GameObject.FindGameObjectWithTag("MainGUI");
		if(mainGUIObject==null){
			platformGUI=null;
		}else{
			platformGUI = mainGUIObject.GetComponent<PlatformGUI>();
		}
			
		AudioManager.stopAllSFX();

		isUnlocked = true;
		// World 1 is always unlocked. World n above 1 needs spaceTrekCleared[n-2] cleared and n-1
		// no greater than lastUnlockedWorld; for example, world 3 needs entry 1 cleared and
		// lastUnlockedWorld of at least 2.
		if(worldIndex>1){
			isUnlocked = gameSetup.spaceTrekCleared[worldIndex-2].cleared &&  worldIndex-1<=gameSetup.lastUnlockedWorld;
		}
		path.SetActiveRecursively(isUnlocked);
		isActive = false;

		glow.Play("Idle");
		glow.renderer.enabled = false;

		if(!isUnlocked){
			renderer.material.SetTexture("_MainTex", lockedTexture);
		}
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
		
		if (Input.GetButtonDown ("Fire1") && isUnlocked) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if ( Physics.Raycast(ray, out hit,200)) {
				
				if(hit.collider.gameObject == gameObject){
		
					if(isActive){		
						Application.LoadLevel("World"+worldIndex);
					}else{
						AudioManager.SetAudioPlay(AudioManager.SoundType.SFX,Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,false); 
		
						camera.target = transform;
						isActive=true;
						glow.renderer.enabled = true;
						
	
	
					}
				}else{
					// A click that hits another collider clears this world's focus, so the next
					// tap on it only refocuses. Clicks that hit nothing leave the focus as it is.
					isActive=false;
					glow.renderer.enabled = false;
				}
			}
		}
	}
}
