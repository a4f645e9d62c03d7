/*
 * Options panel for the main menu: toggles the music and SFX flags on the shared Settings and
 * applies them as volume right away. init, which the front-end menu calls when its options entry
 * is opened, takes a snapshot of both flags. Cancel restores and re-applies that snapshot, OK
 * keeps the current values, and both save the settings and send the camera back through
 * mainMenu.goBack. recalculate keeps the button textures and audio volumes in step with the flags.
 */
using UnityEngine;

public class OptionScript : MonoBehaviour {
	
	private GameSetup gameSetup;
	
	public Button3D MusicButton;
	public Button3D SFXButton;
	public Button3D CalibrateButton;
	public Button3D CreditsButton;
	
	public Button3D OKButton;
	public Button3D CancelButton;
	
	public MainMenuFrontEndScript mainMenu;
	
	/// <summary>
	/// Flag values from the last init; Cancel writes these back.
	/// </summary>
	private bool saveMusicOn;
	private bool saveSFXOn;
	
	private PlatformGUI platformGUI;
	
	// Use this for initialization
	void Start () 
	{
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
	    GameObject platformGUIObject = GameObject.FindGameObjectWithTag("MainGUI");
        if(platformGUIObject == null)
        {
        	platformGUI = null;
        }
        else
        {
        	platformGUI = platformGUIObject.GetComponent<PlatformGUI>();
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Same gate as the front-end menu: while the platform GUI is active, the banner is removed
		// and no option button is handled.
		if(Util.isPlatformActive(platformGUI))
		{
			FlurryAndroid.destroyBanner();
			return;
		}
	
		if(!gameSetup.GetComponent<Settings>().isGameUnlocked)
        {
        	FlurryAndroid.showBanner("SINGLE_PLAYER_FRONTEND", FlurryAdPlacement.CENTER);
        }
		
		// Each toggle flips its flag and at once updates the button texture and volume; nothing is
		// saved until OK or Cancel.
		if(MusicButton.Pressed)
		{
			gameSetup.GetComponent<Settings>().MusicOn = !gameSetup.GetComponent<Settings>().MusicOn;
			
			recalculate();
		}
		
		if(SFXButton.Pressed)
		{
			gameSetup.GetComponent<Settings>().SFXOn = !gameSetup.GetComponent<Settings>().SFXOn;
			
			recalculate();
		}
		
		if(CalibrateButton.Pressed)
		{
			Application.LoadLevel("CalibrateScene");
		}
		
		if(CalibrateButton.Pressed)
		{
			Application.LoadLevel("CalibrateScene");
		}
		
		if(OKButton.Pressed)
		{
			Settings.SaveSettings();
			
			mainMenu.goBack();
		}
		
		// Cancel also saves, so the restored values are the ones that persist.
		if(CancelButton.Pressed)
		{
			gameSetup.GetComponent<Settings>().MusicOn = saveMusicOn;
			gameSetup.GetComponent<Settings>().SFXOn = saveSFXOn;
			
			
			if(saveMusicOn)
			{
				AudioManager.SetAudioVolume(AudioManager.SoundType.Music, 1);
			}
			else
			{
				AudioManager.SetAudioVolume(AudioManager.SoundType.Music, 0);
			}
			
			if(saveSFXOn)
			{
				AudioManager.SetAudioVolume(AudioManager.SoundType.SFX, 1);
			}
			else
			{
				AudioManager.SetAudioVolume(AudioManager.SoundType.SFX, 0);
			}
			
			Settings.SaveSettings();
			
			mainMenu.goBack();
		}
	}
	
	/// <summary>
	/// Needs Start to have run first, since it reads gameSetup.
	/// </summary>
	public void init()
	{
		saveMusicOn = gameSetup.GetComponent<Settings>().MusicOn;
		saveSFXOn = gameSetup.GetComponent<Settings>().SFXOn;
		
		recalculate();
	}
	
	/// <summary>
	/// Sets each button's off and on textures to the same image for the flag's state, so pressing
	/// doesn't change its look, then sets that volume to 1 or 0. The flag is written back with the
	/// value it already had.
	/// </summary>
	public void recalculate()
	{
		if(gameSetup.GetComponent<Settings>().MusicOn)
		{
			MusicButton.off = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/music_on") as Texture2D;
			MusicButton.on = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/music_on") as Texture2D;
			
			gameSetup.GetComponent<Settings>().MusicOn = true;
			
			AudioManager.SetAudioVolume(AudioManager.SoundType.Music, 1);
		}
		else
		{
			MusicButton.off = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/music_off") as Texture2D;
			MusicButton.on = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/music_off") as Texture2D;
			
			gameSetup.GetComponent<Settings>().MusicOn = false;
			
			AudioManager.SetAudioVolume(AudioManager.SoundType.Music, 0);
		}
		
		MusicButton.renderer.material.mainTexture = MusicButton.off;
		
		if(gameSetup.GetComponent<Settings>().SFXOn)
		{
			SFXButton.off = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/sfx_on") as Texture2D;
			SFXButton.on = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/sfx_on") as Texture2D;
			
			gameSetup.GetComponent<Settings>().SFXOn = true;
			
			AudioManager.SetAudioVolume(AudioManager.SoundType.SFX, 1);
		}
		else
		{
			SFXButton.off = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/sfx_off") as Texture2D;
			SFXButton.on = Resources.Load("Textures/GUI/estacion_espacial/pantalla_opciones/sfx_off") as Texture2D;
			
			gameSetup.GetComponent<Settings>().SFXOn = false;
			
			AudioManager.SetAudioVolume(AudioManager.SoundType.SFX, 0);
		}
		
		SFXButton.renderer.material.mainTexture = SFXButton.off;
	}
}
