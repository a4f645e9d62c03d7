/*
 * Drives the 3D main menu: a rotating station selects one of four entries, and menu buttons move
 * the main camera between panel positions. Awake and Start set up the shared GameSetup, the audio
 * and the cross-promotion window; Update then polls every Button3D each frame, sets target, and
 * eases the camera toward it. turnStation starts a rotation and blocks input through isTurning
 * until endTurn clears it, which StationScript's OnFinished calls. lastTarget remembers where a
 * mode was picked so the custom level panel's back button can return there, and isLocal picks
 * local or online scene names for the multiplayer modes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenuFrontEndScript : MonoBehaviour {

	public GameSetup gameSetupPrefab;
	public GameSetup gameSetup;

	public Sprite estacion;
	
	public Button3D button;
	
	/// <summary>
	/// True from turnStation until endTurn; while set, Update ignores all buttons and stops moving
	/// the camera.
	/// </summary>
	public bool isTurning;
	
	/// <summary>
	/// Selected station entry, kept in 0..3 by turnStation; it indexes both buttonNames and
	/// buttonTargets.
	/// </summary>
	private int index;
	
	public string[] buttonNames;
	
	/// <summary>
	/// Camera positions for the station entries, read with the same index as buttonNames, so there
	/// must be one for each of the four names.
	/// </summary>
	public Transform[] buttonTargets;
	
	public Transform SPArcadeTarget;
	public Transform SPStoryModeTarget;
	public Transform MPLocalTarget;
	public Transform CustomLevelTarget;
	public Transform MPClassicTarget;
	
	public Transform CreditsTarget;
	public CreditsWindowScript CreditsWindow;
	
	public Transform StoreTarget;
	
	/// <summary>
	/// Where CustomLevelBackButton returns to: the in-flight target, or the resting position, at
	/// the moment a mode was picked.
	/// </summary>
	private Transform lastTarget;
	
	/// <summary>
	/// Position the camera last settled at; set only when a move finishes.
	/// </summary>
	private Transform currentTarget;
	
	/// <summary>
	/// Destination of the current camera move, or null when the camera is at rest.
	/// </summary>
	private Transform target;
	
	public Button3D MainLeftButton;
	public Button3D MainRightButton;
	
	public Button3D SPSurvivalButton;
	public Button3D SPTimeAttackButton;
	public Button3D SPTiltButton;
	public Button3D SPBackButton;
	public Button3D SPArcadeBackButton;
	public Button3D SPStoryBackButton;
	public Button3D SPAchievementBackButton;
	
	public Button3D MPSurvivalButton;
	public Button3D MPTimeAttackButton;
	public Button3D MPClassicButton;
	public Button3D MPTugOfWarButton;
	public Button3D MPBackButton;
	public Button3D MPLocalBackButton;
	
	public Button3D SPArcadeButton;
	public Button3D SPStoryButton;
	
	public Button3D CustomLevelBackButton;
	public Button3D LevelSelectBackButton;
	
	public Button3D MPLocalButton;
	public Button3D MPOnlineButton;
	
	public Button3D CreditsButton;
	public Button3D CreditsBackButton;
	
	public Button3D FollowMeButton;
	
	public Button3D StoreButton;
	public Button3D StoreBackButton;
	public GameObject storeObject;
	
	public GameObject MPLocalModeNotAvailableWindow;
	public TextMesh MPLocalModeNotAvailableText;
	public Button3D MPLocalStoreButton;
	public Button3D MPLocalCloseStoreButton;
	
	public GameObject MPOnlineModeNotAvailableWindow;
	public TextMesh MPOnlineModeNotAvailableText;
	public Button3D MPOnlineStoreButton;
	public Button3D MPOnlineCloseStoreButton;
	
	public string currentModeName;
	
	/// <summary>
	/// Set by the local and online buttons; picks the MP or MP3G scene names for survival and time
	/// attack.
	/// </summary>
	public bool isLocal;
	
	public CustomLevelScript customLevel;
	
	public OptionScript options;
	
	private PlatformGUI platformGUI;
	
	public GameObject crossAdImage;
	public GameObject crossAdWindow;
	
	public Button3D crossAdExitButton;
	
	public GameObject haveBoughtGameWindow;
	
	public Button3D adLinkButton;
	
	/// <summary>
	/// Filled in Start from the ad response; it is only set when an ad was fetched.
	/// </summary>
	private string adLinkURL;
	
	// Use this for initialization
	void Awake () {
		// Starts on the first entry, single player.
		index = 0;
		buttonNames = new string[]{"singleplayer", "multiplayer", "options", "achievements"};
		
		// Reuses a GameSetup tagged in the scene if there is one, else instantiates one from the
		// prefab; everything below reads settings from it.
		if (GameObject.FindGameObjectsWithTag("GameSetup").Length == 0)
		{
			gameSetup = Instantiate(gameSetupPrefab) as GameSetup;
		}
		else
		{
			gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		}
		
		// Logs a scene-entry event with a single enterScene flag.
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("enterScene", "true");
		FlurryAndroid.logEvent("MainMenuScene", parameters, false);
		
		// Restores normal time flow; camera easing and turns here depend on Time.deltaTime, which
		// stays zero while timeScale is 0.
		Time.timeScale = 1.0f;
		
		gameSetup.tiltTargetIndex = -1;
		
	    // platformGUI stays null when no MainGUI-tagged object exists, and the direct uses below
	    // check for that.
	    GameObject platformGUIObject = GameObject.FindGameObjectWithTag("MainGUI");
        if(platformGUIObject == null)
        {
        	platformGUI = null;
        }
        else
        {
        	platformGUI = platformGUIObject.GetComponent<PlatformGUI>();
        }
       
        // Collapses the platform GUI, sets its menu to highscores, shows its main screen only when
        // logged in, and runs the achievement submission as a coroutine on this object.
        if(platformGUI != null)
        {
	        platformGUI.expand = false;
	        platformGUI.activeMenu = PlatformGUI.MenuOptions.Highscores;
	        if(platformGUI.logged)
	        {
		        platformGUI.currentGUIMethod = platformGUI.MainScreen;
	        }
	        StartCoroutine(platformGUI.SubmitAchievements());
	        
		}
        
        MPLocalModeNotAvailableText.text = "This mode is not\navailable. Purchase\nthe full game to\nunlock it.";
        
        MPOnlineModeNotAvailableText.text = "This mode is not\navailable. Purchase\nthe full game to\nunlock it.";
        
        // The store is shown only while the game is still locked; locked games also get the
        // banner, which Update keeps requesting every frame.
        storeObject.SetActiveRecursively(!gameSetup.GetComponent<Settings>().isGameUnlocked);
        
        if(!gameSetup.GetComponent<Settings>().isGameUnlocked)
        {
        	FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND", FlurryAdPlacement.CENTER);
        }
	}
	
	void Start()
	{
		// Applies the saved music and SFX flags as full or zero volume before any audio starts.
		if(gameSetup.GetComponent<Settings>().MusicOn)
		{
			AudioManager.SetAudioVolume(AudioManager.SoundType.Music, 1);
		}
		else
		{
			AudioManager.SetAudioVolume(AudioManager.SoundType.Music, 0);
		}
		
		if(gameSetup.GetComponent<Settings>().SFXOn)
		{
			AudioManager.SetAudioVolume(AudioManager.SoundType.SFX, 1);
		}
		else
		{
			AudioManager.SetAudioVolume(AudioManager.SoundType.SFX, 0);
		}
		
		// Stops in-game sounds and music left from another scene, then starts the frontend track
		// only if it isn't already playing, so it carries on uninterrupted when returning to the
		// menu.
		AudioManager.stopAllSFX();
		AudioManager.stopMusic("INGAME");
		AudioManager.stopMusic("INGAME_DOS");
		AudioManager.stopMusic("SPACE_TREK");
		
		if(!AudioManager.isMusicPlaying("FRONTEND"))
		{
			AudioManager.SetAudioPlay(AudioManager.SoundType.Music, 
			Resources.Load("Audio/Music/FRONTEND") as AudioClip,
			true);
		}
		
		// The cross-promotion window is considered only on the first entry of the session, since
		// isGameInit is set below and not cleared here. When an ad was fetched, its base64 image
		// is decoded into a texture (LoadImage resizes it to the image) and its Android link is
		// kept for adLinkButton.
		if(platformGUI != null && !gameSetup.isGameInit)
		{
			if(platformGUI.gettedAd)
			{
				Texture2D imageTexture = new Texture2D(Screen.width, Screen.height);
				imageTexture.LoadImage(System.Convert.FromBase64String(platformGUI.AdGetResponse.image));
				
				crossAdImage.renderer.material.SetTexture("_MainTex", imageTexture);
				
				
				adLinkURL = platformGUI.AdGetResponse.urlAndroid;
				
				crossAdWindow.SetActiveRecursively(true);
			}
			else
			{
				crossAdWindow.SetActiveRecursively(false);
			}
		}
		
		gameSetup.isGameInit = true;
  	}
	
	// Update is called once per frame
	void Update () {
		
		// While the platform GUI is active, the banner is removed and the whole menu ignores input
		// this frame.
		if(Util.isPlatformActive(platformGUI))
		{
			FlurryAndroid.destroyBanner();
			return;
		}
		
		// Requested again every frame for locked games, so the banner comes back once the platform
		// GUI is no longer active.
		if(!gameSetup.GetComponent<Settings>().isGameUnlocked)
        {
        	FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND", FlurryAdPlacement.CENTER);
        }
		
		// During a station turn nothing below runs: no camera movement and no button handling.
		if(isTurning) 
		{
			return;
		}
		
		if(target != null)
		{
			// Compares the camera's x and y, at z 0, with the target position. Each frame the
			// camera closes deltaTime*2.5 of the remaining gap, about 4% at 60 fps, so it slows as
			// it nears; its z is kept.
			if(Vector3.Distance(new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0), target.position) > 0.1f)
			{
				Vector3 result = Vector3.Lerp(new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y), 
				new Vector2(target.position.x, target.position.y), 
				Time.deltaTime*2.5f);
				
				Camera.main.transform.position = new Vector3(result.x, result.y, Camera.main.transform.position.z);
			}
			else
			{
				// Within 0.1 units the move ends without snapping: the camera stays where it is
				// and the target becomes currentTarget.
				currentTarget = target;
				target = null;
			}
		}
		
		if(adLinkButton.Pressed)
		{
			Application.OpenURL(adLinkURL);
		}
		
		if(crossAdExitButton.Pressed)
		{
			crossAdWindow.SetActiveRecursively(false);
		}
		
		if(MainLeftButton.Pressed)
		{
			turnStation(-1);
		}
		
		if(MainRightButton.Pressed)
		{
			turnStation(1);
		}
		
		// Opens the selected entry; for options it first calls init so Cancel can later restore
		// the current settings.
		if(button.Pressed)
		{
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
			
			if(buttonNames[index] == "options")
			{
				options.init();
			}
			
			goToPosition(buttonTargets[index]);
		}
		
		// Mode buttons store where the camera was heading, or resting, in lastTarget before moving
		// to the custom level panel, so its back button returns to the panel the mode was picked
		// from.
		if(SPSurvivalButton.Pressed)
		{
			customLevel.titleText.text = "SURVIVAL MODE";
			
			currentModeName = "SPSurvivalModeScene";
			
			if(target == null)
   			{
   				lastTarget = currentTarget;
   			}
   			else
   			{
   				lastTarget = target;
   			}
   			
			target = CustomLevelTarget;
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		if(SPTimeAttackButton.Pressed)
		{
			gameSetup.timeAttackInitTime = 40;
			customLevel.titleText.text = "TIME ATTACK MODE";
			
			currentModeName = "SPTimeAttackModeScene";
			
			if(target == null)
   			{
   				lastTarget = currentTarget;
   			}
   			else
   			{
   				lastTarget = target;
   			}
   			
			target = CustomLevelTarget;
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Tilt mode skips the custom level panel: it hides the platform GUI and loads through
		// LoadingScene, with the scene name stored on GameSetup.
		if(SPTiltButton.Pressed)
		{
			if(platformGUI != null)
			{
	      		platformGUI.currentGUIMethod = platformGUI.Hide;
	    	}
			
			gameSetup.isStoryMode = false;
			gameSetup.sceneToLoadName = "TiltModeScene";
			Application.LoadLevel("LoadingScene");
		}
		
		if(SPBackButton.Pressed)
		{
			goBack();
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Arcade and story panels return to buttonTargets[0], the position of the single player
		// entry.
		if(SPArcadeBackButton.Pressed)
		{
			goToPosition(buttonTargets[0]);
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		if(SPArcadeButton.Pressed)
		{
			target =  SPArcadeTarget;
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		if(SPStoryButton.Pressed)
		{
			target =  SPStoryModeTarget;
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		if(SPStoryBackButton.Pressed)
		{
			goToPosition(buttonTargets[0]);
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Multiplayer modes need the unlocked game; otherwise only the not-available window opens
		// and the camera stays put.
		if(MPSurvivalButton.Pressed)
		{
			if(gameSetup.GetComponent<Settings>().isGameUnlocked)
			{
				customLevel.titleText.text = "SURVIVAL MODE";
				
				if(isLocal)
				{
					currentModeName = "MPSurvivalModeScene";
				}
				else
				{
					currentModeName = "MP3GSurvivalModeScene";
				}
				
				if(target == null)
   				{
   					lastTarget = currentTarget;
   				}
   				else
   				{
   					lastTarget = target;
   				}
				
				target = CustomLevelTarget;
				
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
				Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
				false);
			}
			else
			{
				MPLocalModeNotAvailableWindow.SetActiveRecursively(true);
			}
		}
		
		if(MPTimeAttackButton.Pressed)
		{
			if(gameSetup.GetComponent<Settings>().isGameUnlocked)
			{
				gameSetup.timeAttackInitTime = 40;
				customLevel.titleText.text = "TIME ATTACK MODE";
				
				if(isLocal)
				{
					currentModeName = "MPTimeAttackModeScene";
				}
				else
				{
					currentModeName = "MP3GTimeAttackModeScene";
				}
				
				if(target == null)
   				{
   					lastTarget = currentTarget;
   				}
   				else
   				{
   					lastTarget = target;
   				}
				
				target = CustomLevelTarget;
				
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
				Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
				false);
			}
			else
			{
				MPLocalModeNotAvailableWindow.SetActiveRecursively(true);
			}
		}
		
		
		if(MPClassicButton.Pressed)
		{
			target =  MPClassicTarget;
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Tug of war loads straight away like tilt mode, but leaves isStoryMode as it is.
		if(MPTugOfWarButton.Pressed)
		{
			if(platformGUI != null)
			{
	      		platformGUI.currentGUIMethod = platformGUI.Hide;
	    	}
	    	
			gameSetup.sceneToLoadName = "TugOfWarModeScene";
			Application.LoadLevel("LoadingScene");
		}
		
		if(MPBackButton.Pressed)
		{
			goBack();
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Returns to buttonTargets[1], the position of the multiplayer entry.
		if(MPLocalBackButton.Pressed)
		{
			goToPosition(buttonTargets[1]);
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Local play shows tug of war on the shared mode panel; the online handler below hides it
		// again.
		if(MPLocalButton.Pressed)
		{
			isLocal = true;
			
			target = MPLocalTarget;
			
			MPTugOfWarButton.gameObject.SetActiveRecursively(true);
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Online play uses the same mode panel with the online scene names; tug of war is local only.
		if(MPOnlineButton.Pressed)
		{
			isLocal = false;
			
			target = MPLocalTarget;
			
			MPTugOfWarButton.gameObject.SetActiveRecursively(false);
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Returns to where the mode was picked; if no mode button has been pressed yet, lastTarget
		// is null and the camera just stays at rest.
		if(CustomLevelBackButton.Pressed)
		{
			target = lastTarget;
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		if(LevelSelectBackButton.Pressed)
		{
			target = MPLocalTarget;
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// The credits window is activated on the way in and reset on the way back.
		if(CreditsButton.Pressed)
		{
			target =  CreditsTarget;
			
			CreditsWindow.setActive();
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		// Credits return to the position of whichever station entry is selected.
		if(CreditsBackButton.Pressed)
		{
			goToPosition(buttonTargets[index]);
			
			CreditsWindow.reset();
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		if(SPAchievementBackButton.Pressed)
		{
			goBack();
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, 
			Resources.Load("Audio/SFX/330_movimientoPantalla") as AudioClip,
			false);
		}
		
		if(FollowMeButton.Pressed)
		{
			Application.OpenURL("http://www.facebook.com/ExampleGamePage");
		}
		
		// Any of the three store buttons closes the bought window and both not-available windows,
		// resets the two window store buttons to idle, and moves to the store.
		if(StoreButton.Pressed || 
		MPLocalStoreButton.Pressed || 
		MPOnlineStoreButton.Pressed)
		{
			haveBoughtGameWindow.SetActiveRecursively(false);
			
			Debug.Log(StoreTarget.name);
			
			MPLocalStoreButton.setIdle();
			MPOnlineStoreButton.setIdle();
			MPLocalModeNotAvailableWindow.SetActiveRecursively(false);
			MPOnlineModeNotAvailableWindow.SetActiveRecursively(false);
			
			goToPosition(StoreTarget);
		}
		
		// Store back returns to the station's own position, not to lastTarget.
		if(StoreBackButton.Pressed)
		{
			goBack();
		}
		
		// Closing a not-available window resets its button to idle and hides only that window.
		if(MPLocalCloseStoreButton.Pressed)
		{
			MPLocalCloseStoreButton.setIdle();
			MPLocalModeNotAvailableWindow.SetActiveRecursively(false);
		}
		
		if(MPOnlineCloseStoreButton.Pressed)
		{
			Debug.Log("entra");
			
			MPOnlineCloseStoreButton.setIdle();
			MPOnlineModeNotAvailableWindow.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Starts a station rotation by d and updates the centre button for the new entry. A positive d
	/// plays TurnLeft and a negative one TurnRight. index wraps one step past either end: from 3
	/// with d = 1 it becomes 4, then 0; from 0 with d = -1 it becomes -1, then 3. The button stays
	/// hidden until endTurn.
	/// </summary>
	public void turnStation(int d)
	{
		if(d > 0)
		{
			estacion.Play("TurnLeft", false, false, 0);
		}
		else if(d < 0)
		{
			estacion.Play("TurnRight", false, false, 0);
		}
		
		button.renderer.enabled = false;
		
		isTurning = true;
		
		index += d;
		
		if(index >= 4)
		{
			index = 0;
		}
		else if(index < 0)
		{
			index = 3;
		}
		
		// Loads the new entry's textures by name from the station texture folder and shows the off
		// texture straight away.
		button.off = Resources.Load("Textures/GUI/estacion_espacial/" + buttonNames[index]) as Texture2D;
		button.on = Resources.Load("Textures/GUI/estacion_espacial/" + buttonNames[index] + "_off") as Texture2D;
		
		button.renderer.material.mainTexture = button.off;
	}

	/// <summary>
	/// Ends a turn, showing the button again and re-enabling input; StationScript's OnFinished
	/// calls it.
	/// </summary>
	public void endTurn()
	{
		button.renderer.enabled = true;
		
		isTurning = false;
	}
	
	/// <summary>
	/// Only sets the destination; Update moves the camera there.
	/// </summary>
	private void goToPosition(Transform t)
	{
		target = t;
	}
	
	/// <summary>
	/// Sends the camera back to this object's own position, the station's resting view.
	/// </summary>
	public void goBack()
	{
		target = transform;
	}
}
