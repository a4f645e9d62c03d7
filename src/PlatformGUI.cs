/*
 * Draws an in-game overlay with Unity's immediate-mode GUI: a header that slides open to show a
 * leaderboard or an achievement list, a profile editor, an ad banner and modal pop-ups. OnGUI
 * calls whichever screen method currentGUIMethod holds on every GUI pass, and the code changes
 * screens by assigning another method to it. Server work is started on the Scripts component as
 * coroutines that take a handler of this class; the handlers store results in fields such as
 * GASresponse, achieveResponse or nick, and later GUI passes draw from those fields. Pop-ups open
 * through TextBox.NewBox and then poll returnedButton until the TextBox.ReturnButton event fills
 * it. Startup runs Awake, then Start, then auto-login, whose success handler fetches user data,
 * leaderboard names and an ad.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using clientPlatform;
using static clientPlatform.Responses;
using JsonFx;
using JsonFx.Json;
using System.Text.RegularExpressions;

/// <summary>
/// One persistent component: Awake marks it DontDestroyOnLoad, and it finds or adds the TextBox,
/// Loading and Scripts helpers it depends on.
/// </summary>
public class PlatformGUI : MonoBehaviour {
	/// <summary>
	/// Signature of a screen method. currentGUIMethod holds one, and OnGUI invokes it on every
	/// pass, so a screen is a run of immediate-mode calls with no stored widget tree.
	/// </summary>
	public delegate void GUIMethod();

	/// <summary>
	/// Size tiers that SetWorkArea picks from the shorter screen side: 1024 or more is ULTRA, 600
	/// BIG, 480 MED, 320 SMALL and 240 MINI. The tier selects a skin and a texture subfolder.
	/// </summary>
	public enum Resolutions {
		ULTRA,
		BIG,
		MED,
		SMALL,
		MINI
	}

	/// <summary>
	/// Tabs of the expanded header. Menu draws content only for Highscores and Achievements; the
	/// other cases draw nothing.
	/// </summary>
	public enum MenuOptions {
		News,
		Highscores,
		Achievements,
		Challenges,
		Friends,
		Chat
	}

	/// <summary>
	/// Inset in pixels of the filled part of the relative-position bar on each side, so at a full
	/// value the fill is 2 pixels narrower and shorter than the empty bar.
	/// </summary>
	public const int MARGIN = 1;

	/// <summary>
	/// Assigned to GUI.depth in Start.
	/// </summary>
	public int guiDepth = 2;
	/// <summary>
	/// When true, failed responses open an error pop-up; when false, most handlers only log the
	/// error codes as JSON.
	/// </summary>
	public bool debug = true;
	public GUISkin skin;
	public Texture2D g4m3Button;
	public Texture2D achievementImage;
	public Texture2D achievementDone;
	public Texture2D achievementToDo;
	public Texture2D texLeaderboards_w;
	public Texture2D texAchiviements_w;
	public Texture2D texLeaderboards_b;
	public Texture2D texAchiviements_b;
	/// <summary>
	/// Found in the scene or added in Awake. Every server request in this class is started on it as
	/// a coroutine with a handler method of this class as callback.
	/// </summary>
	public Scripts sc;
	/// <summary>
	/// Set once RetrieveUserDataHandler gets a successful response. While it is false, the other
	/// handlers request user data again, and Leaderboards does not act on filter changes.
	/// </summary>
	public bool getted_User;
	/// <summary>
	/// Set by UpdateProfileHandler from server error codes. They switch the profile labels to their
	/// error styles until Reset clears them.
	/// </summary>
	private bool errorNick;
	private bool errorCountry;

	public Texture2D avatar;
	/// <summary>
	/// Result of the last profile or region update request.
	/// </summary>
	public bool updateAccept;
	private string[] countries;
	private string[] regions;
	public Texture2D loadingImage;
	public Texture2D icon;
	public bool SSresponse;
	/// <summary>
	/// Filters of the last ranking request, written by AskLeaderboard. Leaderboards compares the
	/// current button labels with these to detect a change.
	/// </summary>
	public string lastRegionButton;
	public string lastTimeLapseButton;
	public string lastTypeButton;


	/// <summary>
	/// Maximum nick length. A longer nick is cut to 12 characters when shown, and the profile text
	/// field accepts at most 12.
	/// </summary>
	private int nameSize = 12;
	private bool gettedAchieves;
	private bool gettedLeaderboards;
	/// <summary>
	/// True when the server lists at most one leaderboard; it keeps the type pop-up from opening.
	/// </summary>
	private bool onlyTypeLeaderboards;

	/// <summary>
	/// Measured on Repaint in Leaderboards. When paging, the scroll target is set as a fraction of
	/// rectHeight, the content height.
	/// </summary>
	private float viewHeight;
	private float rectHeight;
	public Texture2D welcomeLogo;

	private bool remember;
	public bool logged;
	public float timeLogging;
	public float timeLogging2;
	/// <summary>
	/// Number of header tabs. Each portrait tab button gets 1/menuOptions of the header width, half
	/// of it with 2.
	/// </summary>
	private int menuOptions = 2;
	public MenuOptions activeMenu = MenuOptions.Highscores;

	/// <summary>
	/// Screen drawn by OnGUI; it starts as Hide. lastGUIMethod keeps the screen saved before an
	/// update request, so a failed response can restore it.
	/// </summary>
	public GUIMethod currentGUIMethod;
	public GUIMethod lastGUIMethod;
	/// <summary>
	/// True while the header is open. OnGUI then also consumes leftover mouse events at the end of
	/// the pass.
	/// </summary>
	public bool expand;
	public bool extended;
	/// <summary>
	/// True means the list is drawn; false, after a failed request, makes Menu draw the
	/// connection-error text instead.
	/// </summary>
	public bool askAchievements;
	public bool askLeaderboards;

	/// <summary>
	/// Starts as MINI. SetWorkArea leaves it unchanged when the shorter screen side is under 240
	/// pixels.
	/// </summary>
	public Resolutions actualResolution = Resolutions.MINI;

	/// <summary>
	/// Texture folder. SetWorkArea appends the tier subfolder to originalPath; for example, a
	/// 720-pixel-wide portrait screen gets the "128/" folder.
	/// </summary>
	private string path = "PlatformResources/Textures/GUI/";
	private string originalPath = "PlatformResources/Textures/GUI/";
	/// <summary>
	/// Full-screen rect. Every layout size in the screens is a fraction of it.
	/// </summary>
	private UnityEngine.Rect workArea;
	private Rect buttonRect;
	private Vector4 workAreaVector4;
	/// <summary>
	/// Rects held as Vector4 (x, y, width, height) so Vector4.Lerp can animate them.
	/// actualHeaderSize and updateScreenZone move toward their expanded or retracted targets on
	/// each pass.
	/// </summary>
	private Vector4 headerExpanded;
	private Vector4 headerRetracted;
	private Vector4 actualHeaderSize;
	private Vector4 bottomExpanded;
	private Vector4 bottomRetracted;
	private Vector4 actualBottomSize;
	private Vector4 screenVector4;
	private Vector4 updateScreenZone;
	private Vector4 updateScreenRetracted;

	/// <summary>
	/// Shared reply slot of all pop-ups. Each pop-up coroutine sets it to null, then waits until
	/// TextBox_ReturnButton fills it, so a reply ends the wait of every pop-up coroutine waiting at
	/// that moment.
	/// </summary>
	public string returnedButton;
	
	public Texture2D expandButton;
	public Texture2D retractButton;
	
	/// <summary>
	/// Option lists for the pop-ups. ListBoxType is built from the server's leaderboard names and
	/// becomes null after that request fails.
	/// </summary>
	private string[] ListBoxUsers;
	private string[] ListBoxRegionButton;
	private string[] ListBoxTimeLapse;
	private string[] ListBoxCountry;
	private string[] ListBoxRegion;
	private string[] ListBoxType;
	private string[] ListSettings;
	
	public string guestPhrase;
	/// <summary>
	/// Current labels of the three leaderboard filter buttons. AskLeaderboard maps them back to a
	/// request by comparing them with the text of the GLOBAL, NATIONAL, LOCAL and HISTORICAL keys,
	/// and maps typeButton through leaderNamesKeyDict.
	/// </summary>
	public string regionButton;
	public string typeButton;
	public string timeLapseButton;
	
	private Loading loading;
	
	public string getuserKey = string.Empty;
	public UserGetResponse responseGet = new UserGetResponse();
	
	/// <summary>
	/// Profile as last confirmed by the server.
	/// </summary>
	public string nick = string.Empty;
	public string region = string.Empty;
	public string country = string.Empty;
	public string userKey = string.Empty;
	
	/// <summary>
	/// Editable copies shown in the profile editor. Initialize fills them from the confirmed
	/// values, and Reset empties them.
	/// </summary>
	private string nickU = string.Empty;
	private string countryU = string.Empty;
	private string regionU = string.Empty;
	
	/// <summary>
	/// Match string from the last successful bot request; GetBot empties it before asking again.
	/// </summary>
	public string lastMatch;
	
	/// <summary>
	/// Paging state. FirstPositionAsked is the zero-based rank of the first row of the page being
	/// requested, and FirstPositionShown is that of the page on screen, copied over only when a
	/// ranking response succeeds. StartUUID is the row key the next page starts from, and Reverse
	/// asks for the rows before it.
	/// </summary>
	private int leaderboardFirstPositionAsked;
	private int leaderboardFirstPositionShown;
	private string leaderboardStartUUID;
	private bool leaderboardReverse;
	
	/// <summary>
	/// Maps the localized leaderboard name shown on the type button to the leaderboard key sent
	/// with ranking requests.
	/// </summary>
	private Dictionary<string, string> leaderNamesKeyDict = new Dictionary<string, string>();
	
	/// <summary>
	/// Last successful ranking response. Its row count decides whether the next-page button shows,
	/// and it feeds the relative-position bar.
	/// </summary>
	public ScoreGetRankingResponse GASresponse = new ScoreGetRankingResponse();
	private string puntuacionLeader = string.Empty;
	
	private AchievementGetAllResponse achieveResponse = new AchievementGetAllResponse();
	/// <summary>
	/// Lerp rate factor for the sliding panels; retracting uses twice this value.
	/// </summary>
	private float speed = 3.0f;

	/// <summary>
	/// Button rects captured on Repaint from a layout placeholder and reused in later events, so
	/// each GUI.Button is hit-tested where it was painted.
	/// </summary>
	private UnityEngine.Rect dayRect = new UnityEngine.Rect();
	private UnityEngine.Rect monthRect = new UnityEngine.Rect();
	private UnityEngine.Rect yearRect = new UnityEngine.Rect();
	private UnityEngine.Rect regionButtonRect = new UnityEngine.Rect();
	private UnityEngine.Rect timeLapseRect = new UnityEngine.Rect();
	private UnityEngine.Rect typeButtonRect = new UnityEngine.Rect();
	private UnityEngine.Rect countryRect = new UnityEngine.Rect();
	private UnityEngine.Rect regionRect = new UnityEngine.Rect();

	/// <summary>
	/// Static, so GetLandScape can read it without an instance; SetWorkArea sets it. scrollPosition
	/// is shared by the leaderboard and achievement lists, and a tab change resets it.
	/// </summary>
	private static bool landScape = false;
	private static Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Extra step mixed into the slide lerps as Time.timeScale drops below 1, so panels keep moving
	/// while the game is paused. At timeScale 0, Time.deltaTime is 0 and the lerp factor is 3 ×
	/// 0.0375 = 0.1125 per pass.
	/// </summary>
	public static float deltaTime = 0.0375f;

	/// <summary>
	/// Achievement keys waiting for their notice pop-up. achievementsToSet holds the keys waiting
	/// for SubmitAchievements to send them.
	/// </summary>
	private List<string> messagesToLaunch = new List<string>();
	private List<string> achievementsToSet = new List<string>();

	private Texture2D pixelEmpty;
	private Texture2D pixelFull;

	/// <summary>
	/// Flipped every half second by ChangeButtonNew.
	/// </summary>
	private bool buttonNew = true;

	/// <summary>
	/// Rows asked per ranking page. Only a response of exactly 30 rows shows the next-page button.
	/// </summary>
	private int leaderBoardSize = 30;

	private ScoreGetRankingResponseItem[] shownLeaderboardList = new ScoreGetRankingResponseItem[0];

	/// <summary>
	/// True once an ad image has been decoded. mostrarBanner shows the banner only then.
	/// </summary>
	public bool gettedAd; 
	public AdGetResponse AdGetResponse;
	private static bool firstBanner = false;
	private Texture2D textureBanner;
	private string urlBanner;
	private string adKey;
	/// <summary>
	/// Counts showBanner passes since the last ad arrived.
	/// </summary>
	private int numBanner;
	
	void Awake()
	{
		// Starts hidden; the work area stays empty until another screen method is assigned.
		currentGUIMethod = Hide;
		
		// Text lookup is prepared before anything calls LangText.GetText.
		LangText.SetUp();
		LangText.LoadLanguage(SystemLanguage.English);
		ID.SetUp();
		
		// Helper components are added only if none exists in the scene; one that exists is the one
		// used. The Loading object is made persistent, like this one.
		if(FindSceneObjectsOfType(typeof(TextBox)).Length == 0)
		{
			gameObject.AddComponent<TextBox>();
		}
		GameObject loadingGO;
		if(FindSceneObjectsOfType(typeof(Loading)).Length == 0)
		{
			loadingGO = new GameObject();
			loading = loadingGO.gameObject.AddComponent<Loading>();
			DontDestroyOnLoad(loadingGO);
			loadingGO.name = "Loading";
			Debug.Log(loading.gameObject.name);
		}
		else
		{
			loading = FindSceneObjectsOfType(typeof(Loading))[0] as Loading;
		}
		
		// sc has to be assigned here, before GetCountries and GetRegions below read from it.
		if(FindSceneObjectsOfType(typeof(Scripts)).Length == 0)
		{
			sc = gameObject.AddComponent<Scripts>();
		}
		else
		{
			sc = FindSceneObjectsOfType(typeof(Scripts))[0] as Scripts;
		}
		DontDestroyOnLoad(this);
		
		// The country list is loaded once. The region list starts with the regions for "Spain",
		// and RegionListBox and SelectRegion reload it for the chosen country.
		ListBoxCountry = GetCountries();
		ListBoxRegion = GetRegions("Spain");
		
		ListSettings = new string[2];
	}
	
	void Start()
	{
	// The loading indicator runs while resources load, and EndLoading at the end of Start stops
	// it.
	StartCoroutine(BeginLoading());
		guestPhrase = LangText.GetText("GUEST_MOTTO");
		regionButton = LangText.GetText("GLOBAL");
		timeLapseButton = LangText.GetText("HISTORICAL");
		// Loaded before SetWorkArea runs, so this texture comes from the base folder, not a tier
		// subfolder.
		g4m3Button = Resources.Load(path+"button_bellavo") as Texture2D;
		
		// Sets orientation, tier, texture path and panel rects; the texture loads and the skin
		// choice below depend on it.
		SetWorkArea();
		
		ListBoxRegionButton = new string[3];
		ListBoxRegionButton[0] = LangText.GetText("GLOBAL");
		ListBoxRegionButton[1] = LangText.GetText("NATIONAL");
		ListBoxRegionButton[2] = LangText.GetText("LOCAL");
		
		ListBoxTimeLapse = new string[2];
		ListBoxTimeLapse[0] = LangText.GetText("HISTORICAL");
		ListBoxTimeLapse[1] = LangText.GetText("WEEKLY");
		
		// Pop-up replies reach returnedButton through this event.
		TextBox.ReturnButton += TextBox_ReturnButton;
		
		GUI.depth = guiDepth;
		
		achievementImage = Resources.Load(path+"Trofeo_N") as Texture2D;
		achievementDone = Resources.Load(path+"Tic_on_Achievements") as Texture2D;
		achievementToDo = Resources.Load(path+"Tic_off_Achievements") as Texture2D;
		avatar = Resources.Load(path+"avatar_default") as Texture2D;
		welcomeLogo = Resources.Load(path+"logo_calriria") as Texture2D;
		
		
		texLeaderboards_w = Resources.Load(path + "Icons/leaderboards_w") as Texture2D;
		texLeaderboards_b = Resources.Load(path + "Icons/leaderboards_b") as Texture2D;
		texAchiviements_w = Resources.Load(path + "Icons/challenges_w") as Texture2D;
		texAchiviements_b = Resources.Load(path + "Icons/challenges_n") as Texture2D;
		
		// The skin follows the tier SetWorkArea picked; for example, SMALL loads the _32 skin.
		switch(actualResolution)
		{
			case Resolutions.MINI:
				skin = Resources.Load("PlatformResources/PlatformGUISkin_16") as GUISkin;
				break;
			case Resolutions.SMALL:
				skin = Resources.Load("PlatformResources/PlatformGUISkin_32") as GUISkin;
				break;
			case Resolutions.MED:
				skin = Resources.Load("PlatformResources/PlatformGUISkin_64") as GUISkin;
				break;
			case Resolutions.BIG:
				skin = Resources.Load("PlatformResources/PlatformGUISkin_128") as GUISkin;
				break;
			case Resolutions.ULTRA:
				skin = Resources.Load("PlatformResources/PlatformGUISkin_256") as GUISkin;
				break;
		}
		
		pixelEmpty = Resources.Load(path + "label_off") as Texture2D;
		pixelFull = Resources.Load(path + "label_on") as Texture2D;
		
		StartCoroutine(EndLoading());
		// Auto-login chains the rest of startup: on success its handler fetches user data,
		// leaderboard names and an ad.
		StartCoroutine(TryAutoLogin());
	}
	
	/// <summary>
	/// Returns true when currentVersion is lower than minVersion. Both strings are split on dots,
	/// and the shorter one is padded with "0" parts, so "1" against "1.0.2" compares as 1.0.0. The
	/// first parts compare as 16-bit integers; later parts compare as decimals written "0." + part.
	/// For example, min "1.5" and current "1.3" give 1 equal to 1, then 0.5 &gt; 0.3, so the result
	/// is true. Equal versions return false, and an empty or null current version counts as "0".
	/// </summary>
	private bool isOutdated(string minVersion, string currentVersion)
	{
		if(currentVersion == string.Empty || currentVersion == null)
			currentVersion = "0";

		string[] minArray = minVersion.Split(new Char [] {'.'});
		string [] currentArray = currentVersion.Split(new Char [] {'.'});
		
		if(minArray.Length > currentArray.Length)
		{
			string [] temp = new string[minArray.Length];
			for(int i = 0; i < temp.Length; i++)
			{
				if(i < currentArray.Length)
				{
					temp[i] = currentArray[i];
				}
				else
				{
					temp[i] = "0";
				}
				
			}
			
			currentArray = temp;
		}
		else if(currentArray.Length > minArray.Length)
		{
			string [] temp = new string[currentArray.Length];
			for(int i = 0; i < temp.Length; i++)
			{
				if(i < minArray.Length)
				{
					temp[i] = minArray[i];
				}
				else
				{
					temp[i] = "0";
				}
				
			}
			
			minArray = temp;
		}
		
		for(int i = 0; i < minArray.Length && i < currentArray.Length; i++)
		{
			if(i == 0)
			{
				if(System.Convert.ToInt16(minArray[i]) > System.Convert.ToInt16(currentArray[i]))
					return true;
				else if(System.Convert.ToInt16(minArray[i]) < System.Convert.ToInt16(currentArray[i]))
					return false;
			}
			else
			{
				string minString = "0." + minArray[i];
				string curString = "0." + currentArray[i];
				
				if(float.Parse(minString) > float.Parse(curString))
					return true;
				else if(float.Parse(minString) < float.Parse(curString))
					return false;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Empty screen: OnGUI still opens the work area but draws nothing in it, and skips the header
	/// toggle button while this is current.
	/// </summary>
	public void Hide()
	{
	}

	/// <summary>
	/// Picks the layout for the current orientation. It clears the fetched flags and sets the ask
	/// flags, so the next Menu pass requests the leaderboard or achievements again.
	/// </summary>
	public void MainScreen()
	{
		if(landScape)
		{
			currentGUIMethod = MainScreenLandScape;
		}
		else
		{
			currentGUIMethod = MainScreenPortrait;
		}
		gettedLeaderboards = false;
		gettedAchieves = false;
		askAchievements = true;
		askLeaderboards = true;
	}
	
	/// <summary>
	/// Draws the portrait header on every pass. While expand is true, the header rect eases toward
	/// headerExpanded and shows two tabs, the active list and a link button, with a profile strip
	/// 10% of the screen height above it. Otherwise it eases at double speed toward headerRetracted
	/// and shows only the nick.
	/// </summary>
	public void MainScreenPortrait()
	{
		{
			
			if(expand)
			{
				// Each pass covers a fraction of the remaining distance. At timeScale 1 and 60
				// frames per second the fraction is about 3 × 0.0167 = 0.05, so the motion slows
				// as it nears the target.
				actualHeaderSize = Vector4.Lerp(actualHeaderSize, headerExpanded, speed * (UnityEngine.Time.deltaTime + deltaTime * (1 - Time.timeScale)));
				// The box is placed 2% of the screen height below the animated position and drawn
				// 3% taller.
				Rect headerRect = new Rect(actualHeaderSize.x, actualHeaderSize.y + 0.02f * workArea.height, actualHeaderSize.z, actualHeaderSize.w);
							
				GUILayout.BeginArea(new Rect(headerRect.x, headerRect.y, headerRect.width, headerRect.height * 1.03f), GUI.skin.box);
				GUILayout.BeginHorizontal();
				
				// Texture and style follow the active tab. The width is the header width divided
				// by menuOptions.
				if(GUILayout.Button((activeMenu == MenuOptions.Highscores) ? texLeaderboards_w : texLeaderboards_b, 
									(activeMenu == MenuOptions.Highscores) ? GUI.skin.FindStyle("ActiveLabel") : GUI.skin.FindStyle("InactiveLabel"), 
									GUILayout.Width(actualHeaderSize.z * (1f / menuOptions))))
				{
					// Switching tabs resets the scroll, the measured heights and the fetched flag,
					// so the new list is requested on the next pass.
					askLeaderboards = true;
					scrollPosition = Vector2.zero;
					viewHeight = 0f;
					rectHeight = 0f;
					gettedLeaderboards = false;
					activeMenu = MenuOptions.Highscores;
				}
				if(GUILayout.Button((activeMenu == MenuOptions.Achievements) ? texAchiviements_w : texAchiviements_b, 
									(activeMenu == MenuOptions.Achievements) ? GUI.skin.FindStyle("ActiveLabel") : GUI.skin.FindStyle("InactiveLabel"), 
									GUILayout.Width(actualHeaderSize.z * (1f / menuOptions))))
				{
					askAchievements = true;
					gettedAchieves = false;
					scrollPosition = Vector2.zero;
					viewHeight = 0f;
					rectHeight = 0f;
					activeMenu = MenuOptions.Achievements;
				}
				GUILayout.EndHorizontal();
				
				// Menu draws the active tab's content inside this area.
				Menu();
				
				if(GUILayout.Button(LangText.GetText("MORE_GAMES"), GUI.skin.FindStyle("BottomBar"), GUILayout.ExpandWidth(true), GUILayout.MaxHeight(headerRect.height *.075f)))
				{
					if(Application.platform == RuntimePlatform.IPhonePlayer)
					{
						Application.OpenURL("https://apps.example/artist/example-studios");
					}
					else
					{
						Application.OpenURL("https://store.example/developer?id=Example+Studios");
					}
				}
				// Mouse events the controls above did not use are consumed here, so controls drawn
				// later in this pass ignore them.
				IgnoreEvents();
				GUILayout.EndArea();
				
				float heightHeader = workArea.height * 0.09f;
				GUILayout.BeginArea(new Rect(headerRect.x, headerRect.y - workArea.height * 0.1f, headerRect.width, workArea.height * 0.1f), GUI.skin.FindStyle("Header"));
				GUILayout.BeginHorizontal();
				GUILayout.Label(avatar, GUI.skin.FindStyle("Avatar"), GUILayout.Height(heightHeader), GUILayout.Width(heightHeader));
				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				// A nick of 12 or more characters shows only its first 12.
				GUILayout.Label((nick.Length < nameSize)?(nick):(nick.Substring(0, nameSize)), GUI.skin.FindStyle("LabelHeader"));
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
				
				// Initialize copies the confirmed profile into the edit fields before the editor
				// opens.
				if(GUILayout.Button(string.Empty, GUI.skin.FindStyle("SettingsButton"), GUILayout.Width(heightHeader), GUILayout.Height(heightHeader)))
				{
					Initialize();
					extended = false;
					UpdateProfileScreen();
				}
				
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
			}
			if(!expand)
			{
				// Retracts at twice the expand speed.
				actualHeaderSize = Vector4.Lerp(actualHeaderSize, headerRetracted, speed * 2 * (UnityEngine.Time.deltaTime + deltaTime * (1 - Time.timeScale)));
				Rect headerRect = new Rect(actualHeaderSize.x, actualHeaderSize.y, actualHeaderSize.z, actualHeaderSize.w);
				
				GUILayout.BeginArea(headerRect, GUI.skin.FindStyle("UpperBar"));
				GUILayout.BeginHorizontal();
				GUILayout.Space(actualHeaderSize.z * 0.05f);
				GUILayout.Label((nick.Length < nameSize)?(nick):(nick.Substring(0, nameSize)), GUI.skin.FindStyle("LabelUpperBar"));
				GUILayout.FlexibleSpace();
				GUILayout.Space(actualHeaderSize.z * 0.05f);
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
	}
	
	/// <summary>
	/// Landscape variant of the main screen. The expanded header splits into a left box, holding
	/// the avatar, the edit button and the tab buttons, and a right box with the active list and
	/// the link button.
	/// </summary>
	public void MainScreenLandScape()
	{
		{
			if(expand)
			{
				actualHeaderSize = Vector4.Lerp(actualHeaderSize, headerExpanded, speed * (UnityEngine.Time.deltaTime + deltaTime * (1 - Time.timeScale)));
				Rect headerRect = new Rect(actualHeaderSize.x, actualHeaderSize.y, actualHeaderSize.z, actualHeaderSize.w);
				
				// The left box is 80% of (width − height); for example, a 900 × 600 header gives
				// 0.8 × 300 = 240 pixels.
				float leftBoxSize = 0.8f *(headerRect.width - headerRect.height);
				
				GUILayout.BeginArea(new Rect(headerRect.x, headerRect.y, leftBoxSize, headerRect.height), GUI.skin.FindStyle("LeftBox"));
				GUILayout.BeginVertical();
				GUILayout.BeginHorizontal();
				
				GUILayout.Label(avatar, GUI.skin.FindStyle("AvatarLandScape"), GUILayout.Height(leftBoxSize * 0.5f), GUILayout.Width(leftBoxSize * 0.5f));
				GUILayout.BeginVertical();
				if(GUILayout.Button(LangText.GetText("EDIT"), GUILayout.Width(leftBoxSize * 0.5f), GUILayout.Height(leftBoxSize * 0.3f)))
				{
					Initialize();
					extended = false;
					UpdateProfileScreen();
				}
				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				
				if(GUILayout.Button(LangText.GetText("LEADERBOARD"),
									(activeMenu == MenuOptions.Highscores) ? GUI.skin.FindStyle("ActiveLabel") : GUI.skin.FindStyle("InactiveLabel"), 
									GUILayout.Width(leftBoxSize)))
				{
					askLeaderboards = true;
					scrollPosition = Vector2.zero;
					viewHeight = 0f;
					rectHeight = 0f;
					gettedLeaderboards = false;
					activeMenu = MenuOptions.Highscores;
				}
				if(GUILayout.Button(LangText.GetText("ACHIEVEMENTS"), 
									(activeMenu == MenuOptions.Achievements) ? GUI.skin.FindStyle("ActiveLabel") : GUI.skin.FindStyle("InactiveLabel"), 
									GUILayout.Width(leftBoxSize)))
				{
					askAchievements = true;
					gettedAchieves = false;
					scrollPosition = Vector2.zero;
					viewHeight = 0f;
					rectHeight = 0f;
					activeMenu = MenuOptions.Achievements;
				}
				GUILayout.EndVertical();
				GUILayout.EndArea();
				
				GUILayout.BeginArea(new Rect(headerRect.x + leftBoxSize, headerRect.y, headerRect.width - leftBoxSize, headerRect.height), GUI.skin.box);
				Menu();
				
				if(GUILayout.Button(LangText.GetText("MORE_GAMES"), GUI.skin.FindStyle("BottomBar"), GUILayout.ExpandWidth(true), GUILayout.MaxHeight(headerRect.height *.075f)))
				{
					if(Application.platform == RuntimePlatform.IPhonePlayer)
					{
						Application.OpenURL("https://apps.example/artist/example-studios");
					}
					else
					{
						Application.OpenURL("https://store.example/developer?id=Example+Studios");
					}
				}
				IgnoreEvents();
				GUILayout.EndArea();
				
				GUILayout.BeginArea(new Rect(headerRect.x, headerRect.y - workArea.height * 0.1f, headerRect.width, workArea.height * 0.1f), GUI.skin.FindStyle("Header"));
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.Label((nick.Length < nameSize)?(nick):(nick.Substring(0, nameSize)), GUI.skin.FindStyle("LabelHeaderLandScape"));
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				
				GUILayout.EndArea();
			}
			if(!expand)
			{
				actualHeaderSize = Vector4.Lerp(actualHeaderSize, headerRetracted, speed * 2 * (UnityEngine.Time.deltaTime + deltaTime * (1 - Time.timeScale)));
				Rect headerRect = new Rect(actualHeaderSize.x, actualHeaderSize.y, actualHeaderSize.z, actualHeaderSize.w);
				GUILayout.BeginArea(headerRect, GUI.skin.FindStyle("UpperBar"));
				GUILayout.BeginHorizontal();
				GUILayout.Space(actualHeaderSize.z * 0.05f);
				GUILayout.Label((nick.Length < nameSize)?(nick):(nick.Substring(0, nameSize)), GUI.skin.FindStyle("LabelUpperBar"));
				GUILayout.FlexibleSpace();
				GUILayout.Space(actualHeaderSize.z * 0.05f);
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
	}
	
	public void UpdateProfileScreen()
	{
		// Callers fill the edit fields with Initialize before switching here.
		currentGUIMethod = UpdateProfilePortrait;
	}
	
	/// <summary>
	/// Handles the reply to the profile editor's update. On success it shows the confirmation
	/// pop-up and clears the edit state. On failure it restores the saved screen, flags the nick or
	/// country labels for the matching error codes and shows the errors.
	/// </summary>
	public void UpdateProfileHandler(UserUpdateResponse response)
	{
		updateAccept = response.done();
		if(updateAccept)
		{
			RetrieveUserData();
			
			StartCoroutine(CompleteProfileDone());
			Reset();
		}
		else
		{
			currentGUIMethod = lastGUIMethod;
			for(int i = 0; i < response.errors.Length; i++)
			{
				switch(response.errors[i])
				{
				case Errors.USER_NICK_REQUIRED:
					errorNick = true;
					break;
				case Errors.USER_NICK_REPEATED:
					errorNick = true;
					break;
				case Errors.USER_COUNTRY_INVALID:
					errorCountry = true;
					break;
				case Errors.USER_REGION_INVALID:
					errorCountry = true;
					break;
				}
				
			}
			// Opens one pop-up per error code, and each one waits on the shared returnedButton.
			foreach(int response_error in response.errors)
			{
				StartCoroutine(UserError(new int[] { response_error }));
			}
		}

	}
	
	
	/// <summary>
	/// Profile editor: an avatar box, a form sliding toward screenVector4, and cancel and update
	/// buttons. Edits change only nickU, countryU and regionU; the confirmed profile changes when
	/// the server accepts the update.
	/// </summary>
	public void UpdateProfilePortrait()
	{
		float width = 0f;
		float width2 = 0f;
		updateScreenZone = Vector4.Lerp(updateScreenZone, screenVector4, speed * (UnityEngine.Time.deltaTime + deltaTime * (1 - Time.timeScale)));
		Rect updateRect = new Rect(updateScreenZone.x, updateScreenZone.y, updateScreenZone.z, updateScreenZone.w);
				#region avatar
				Rect avatarRect = new Rect(0.05f * workArea.width, 0.17f * workArea.height, 0.9f * workArea.width, 0.3f * workArea.height);
				GUILayout.BeginArea(avatarRect, GUI.skin.box);
				GUILayout.BeginHorizontal();
				GUILayout.Space(GUI.skin.box.padding.left);
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label(avatar, GUI.skin.FindStyle("Avatar"), GUILayout.Height(avatarRect.width * 0.45f), GUILayout.Width(avatarRect.width * 0.45f));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				IgnoreEvents();
				GUILayout.EndArea();
				
				GUILayout.BeginArea(new Rect(avatarRect.x, 0.07f * workArea.height, avatarRect.width, 0.1f * workArea.height), GUI.skin.FindStyle("Header"));
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.Label(LangText.GetText("EDIT"), GUI.skin.FindStyle("LabelHeader"));
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				IgnoreEvents();
				GUILayout.EndArea();
				
				#endregion
				
				
				GUILayout.BeginArea(updateRect, GUI.skin.box);
				
				// On MINI the right-hand controls get 45% of the width instead of 40%.
				if(actualResolution == Resolutions.MINI)
				{
					width = 0.4f * workArea.width;
					width2 = 0.45f * workArea.width;
				}
				else
				{
					width = 0.4f * workArea.width;
					width2 = 0.4f * workArea.width;
				}
				
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.Label(LangText.GetText("NICK"), (errorNick) ? GUI.skin.FindStyle("LabelDarkError") : GUI.skin.FindStyle("LabelDark"), GUILayout.Width(width2));
				GUILayout.FlexibleSpace();
				// The field takes at most nameSize (12) characters. The regex then drops anything
				// but ASCII letters, digits, underscore and space; for example, "Ana-María!"
				// becomes "AnaMara".
				nickU = GUILayout.TextField (nickU, nameSize, GUILayout.Width(width));
				nickU =  Regex.Replace(nickU, "[^a-zA-Z0-9_ ]", string.Empty);
				GUILayout.EndHorizontal();
				
				GUILayout.BeginHorizontal();
				GUILayout.Label(LangText.GetText("COUNTRY"), (errorCountry) ? GUI.skin.FindStyle("LabelButtonError") : GUI.skin.FindStyle("LabelButton"), GUILayout.Width(0.4f * workArea.width));
				GUILayout.FlexibleSpace();
				// An empty label styled as a button reserves the layout slot. Its rect is captured
				// on Repaint, and the real button is drawn on that rect with GUI.Button.
				GUILayout.Label(string.Empty, GUI.skin.button, GUILayout.Width(width2));
				if(Event.current.type == EventType.Repaint)
				{
					countryRect = GUILayoutUtility.GetLastRect();
				}
				
				// Picking a country also sets regionU to that country's first region (see
				// CountryListBox).
				if(GUI.Button(countryRect, countryU))
				{
					StartCoroutine(CountryListBox(countryRect, countryU));
				}
				GUILayout.EndHorizontal();
			
			
			GUILayout.Space(GUI.skin.toggle.margin.top);
			
			GUILayout.BeginHorizontal();
				GUILayout.Label(LangText.GetText("REGION"), (errorCountry) ? GUI.skin.FindStyle("LabelButtonError") : GUI.skin.FindStyle("LabelButton"), GUILayout.Width(0.4f * workArea.width));
				GUILayout.FlexibleSpace();
				GUILayout.Label(string.Empty, GUI.skin.button, GUILayout.Width(width2));
				if(Event.current.type == EventType.Repaint)
				{
					regionRect = GUILayoutUtility.GetLastRect();
				}
				
				if(GUI.Button(regionRect, regionU))
				{
					// With no country there is no region list, so the country-then-region pop-ups
					// run instead.
					if(countryU != string.Empty)
					{
						StartCoroutine(RegionListBox(regionRect, countryU, regionU));
					}
					else
					{
						StartCoroutine(SelectCountry());
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				GUILayout.Space(GUI.skin.box.padding.right);
				GUILayout.EndHorizontal();
				
				GUILayout.EndVertical();
				
				IgnoreEvents();
				GUILayout.EndArea();
				
				Rect optionsRect = new Rect(0.05f * workArea.width, 0.89f * workArea.height, 0.9f * workArea.width, 0.1f * workArea.height);
				GUILayout.BeginArea(optionsRect, GUI.skin.box);
		GUILayout.BeginHorizontal();
				if(GUILayout.Button(LangText.GetText("CANCEL"), GUILayout.Width(workArea.width * 0.45f), GUILayout.Height(workArea.height * 0.1f)))
				{
					// Cancel discards the edits and error flags, puts the form back at its resting
					// place and returns to the main screen.
					Reset();
					extended = false;
					updateScreenZone = screenVector4;
					MainScreen();
				}
				if(GUILayout.Button(LangText.GetText("UPDATE"), GUILayout.Width(workArea.width * 0.45f), GUILayout.Height(workArea.height * 0.1f)))
				{
				// Saved so UpdateProfileHandler can restore this screen if the update fails.
				lastGUIMethod = currentGUIMethod;
					StartCoroutine(sc.updateUser(nickU, countryU, regionU, UpdateProfileHandler));
				}
				GUILayout.EndHorizontal();
				IgnoreEvents();
		GUILayout.EndArea();
		IgnoreEvents();
	}
	
	/// <summary>
	/// Draws the active tab by starting a coroutine. StartCoroutine runs it synchronously up to its
	/// first yield, so its GUILayout calls land inside this GUI pass. The ask flag of the tab
	/// chooses between the list and the connection-error text.
	/// </summary>
	private void Menu()
	{
		GUILayout.BeginVertical(GUI.skin.FindStyle("GreyBox"));
		GUILayout.Space(2f);
		switch(activeMenu)
		{
		case MenuOptions.News:
			break;
		case MenuOptions.Highscores:
			if(askLeaderboards)
			{
				StartCoroutine(Leaderboards());
			}
			else
			{
				StartCoroutine(ConexionError());	
			}
			break;
		case MenuOptions.Achievements:
			if(askAchievements)
			{
				StartCoroutine(Achievements());
			}
			else
			{
				StartCoroutine(ConexionError());	
			}
			break;
		case MenuOptions.Challenges:
			break;
		case MenuOptions.Friends:
			break;
		}
		GUILayout.Space(2f);
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Test panel: a text field for a score, a button that submits it as a long, and three buttons
	/// that each set an achievement with a fixed key.
	/// </summary>
	IEnumerator Prueba()
	{
		GUILayout.BeginHorizontal();
		puntuacionLeader = GUILayout.TextField(puntuacionLeader, 30, GUILayout.Width(0.3f * workArea.width));
		if(GUILayout.Button ("Actualizar"))
		{
			StartCoroutine(SetScore("e80d85c0-8e25-11e1-b0c4-0800200c9a66", (long.Parse(puntuacionLeader))));
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if(GUILayout.Button ("Achieve1"))
		{
			StartCoroutine(SetAchievement("05b931f0-8e26-11e1-b0c4-0800200c9a66"));
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if(GUILayout.Button ("Achieve2"))
		{
			StartCoroutine(SetAchievement("1352f210-8e26-11e1-b0c4-0800200c9a66"));
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if(GUILayout.Button ("Achieve3"))
		{
			StartCoroutine(SetAchievement("da5e106d-f02a-463c-872f-62e9cd2db3cf"));
		}
		GUILayout.EndHorizontal();
		yield return true;
	}
	
	/// <summary>
	/// Draws the leaderboard tab: filter buttons, the previous- and next-page buttons when they
	/// apply, the ranked rows and the relative-position bar. The first pass after
	/// gettedLeaderboards is cleared sends the request, and the rows come from
	/// shownLeaderboardList, which the response handler fills later.
	/// </summary>
	IEnumerator Leaderboards()
	{
		if(!gettedLeaderboards)
		{
			gettedLeaderboards = true;
			// Until the leaderboard names have arrived, typeButton has no key to look up. The
			// names are fetched first, and this pass ends without drawing the list; their handler
			// lets it be drawn, and the change check below asks for it.
			if(typeButton != string.Empty)
			{
				AskLeaderboard(regionButton, timeLapseButton, typeButton);
			}
			else
			{
				askLeaderboards = false;
				StartCoroutine(RetrieveNamesLeaderboardsData());
				yield break;
			}
		}
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.label, GUILayout.ExpandHeight(true));
		scrollPosition = LangText.DragFunction(scrollPosition);
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			// Each filter button is a quarter of the shorter screen side wide in both
			// orientations.
			GUILayout.Label(string.Empty, GUI.skin.FindStyle("ListButton"), (landScape) ? (GUILayout.Width(0.25f * workArea.height)): (GUILayout.Width(0.25f * workArea.width)));
			if(Event.current.type == EventType.Repaint)
				regionButtonRect = GUILayoutUtility.GetLastRect();
			if(GUI.Button(regionButtonRect, regionButton))
			{
				// With neither a country nor a region saved, the user is first asked to choose a
				// country and a region.
				if(country == string.Empty && region == string.Empty )
				{
					StartCoroutine(SelectCountry());
				}
				else
				{
					StartCoroutine(RegionButtonListBox(regionButtonRect, regionButton));
				}
			}
			
			GUILayout.Label(string.Empty, GUI.skin.FindStyle("ListButton"), (landScape) ? (GUILayout.Width(0.25f * workArea.height)): (GUILayout.Width(0.25f * workArea.width)));
			
			if(Event.current.type == EventType.Repaint)
				timeLapseRect = GUILayoutUtility.GetLastRect();
			if(GUI.Button(timeLapseRect, timeLapseButton))
			{
				StartCoroutine(TimeLapseButtonListBox(timeLapseRect, timeLapseButton));
			}
			GUILayout.Label(string.Empty, GUI.skin.FindStyle("ListButton"), (landScape) ? (GUILayout.Width(0.25f * workArea.height)): (GUILayout.Width(0.25f * workArea.width)));
			
			if(Event.current.type == EventType.Repaint)
				typeButtonRect = GUILayoutUtility.GetLastRect();
			// The type pop-up does not open when the server lists at most one leaderboard.
			if(GUI.Button(typeButtonRect, typeButton) && !onlyTypeLeaderboards)
			{
				StartCoroutine(TypeButtonListBox(typeButtonRect, typeButton));
			}
			GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		// A filter change picked in a pop-up is detected here, and the new ranking is asked from its
		// first page. AskLeaderboard stores the new values as last*, so the request fires only once
		// per change. It waits for the user data: asked while no user exists yet, the ranking would
		// create a second user beside the one RetrieveUserData creates.
		if(getted_User && (!regionButton.Equals(lastRegionButton) || !timeLapseButton.Equals(lastTimeLapseButton) || !typeButton.Equals(lastTypeButton)))
		{
			leaderboardStartUUID = null;
			leaderboardReverse = false;
			leaderboardFirstPositionAsked = 0;
			AskLeaderboard(regionButton, timeLapseButton, typeButton);
		}
		// The previous-page button appears only when the page on screen does not start at rank 1.
		if(leaderboardFirstPositionShown > 0)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(GUILayout.Button(string.Empty, GUI.skin.FindStyle("UpButton"), GUILayout.Width(workArea.width * 0.07f), GUILayout.Height(workArea.width * 0.035f)))
			{
				// With ranks 61–90 on screen (FirstPositionShown 60), this asks for the 30 rows
				// before the first shown row's key, numbered from offset 30. It scrolls near the
				// bottom so the list continues upward; clearing gettedLeaderboards sends the
				// request on the next pass.
				leaderboardStartUUID = shownLeaderboardList[0].key;
				leaderboardReverse = true;
				leaderboardFirstPositionAsked = leaderboardFirstPositionShown - leaderBoardSize;
				scrollPosition = new Vector2(0, rectHeight * 0.9f);
				gettedLeaderboards = false;
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		
		for(int i = 0; i < shownLeaderboardList.Length; i++)
		{
			GUILayout.BeginHorizontal();
			// Rank is page offset + row index + 1; for example, offset 30 and row 0 show 31.
			GUILayout.Label((leaderboardFirstPositionShown + i + 1) + "  ", GUI.skin.FindStyle("LabelLight"));
			GUILayout.FlexibleSpace();
			GUILayout.Label((shownLeaderboardList[i].playerNick.Length < nameSize)?(shownLeaderboardList[i].playerNick):(shownLeaderboardList[i].playerNick.Substring(0, nameSize)), GUI.skin.FindStyle("LabelLight"));
			GUILayout.FlexibleSpace();
			GUILayout.Label(" " + shownLeaderboardList[i].value, GUI.skin.FindStyle("LabelLight"));
			GUILayout.EndHorizontal();
		}
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		// Only a full page of 30 rows shows the next-page button.
		if(GASresponse.rankingScores.Count == leaderBoardSize)
		{
			if(GUILayout.Button(string.Empty, GUI.skin.FindStyle("DownButton"), GUILayout.Width(workArea.width * 0.07f), GUILayout.Height(workArea.width * 0.035f)))
			{
				
				// The next page starts after the last shown row's key; offset 30 becomes 60, and
				// the scroll is set near the top.
				leaderboardStartUUID = shownLeaderboardList[shownLeaderboardList.Length - 1].key;
				
				leaderboardFirstPositionAsked = leaderboardFirstPositionShown + leaderBoardSize;
				leaderboardReverse = false;
				scrollPosition = new Vector2(0, rectHeight * 0.1f);
				gettedLeaderboards = false;
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		// Heights are measured on Repaint events only.
		if(Event.current.type == EventType.Repaint)
		{
			if(GUILayoutUtility.GetLastRect().height != rectHeight)
			{
				rectHeight = GUILayoutUtility.GetLastRect().height;
			}
		}

		GUILayout.EndScrollView();
		
		if(Event.current.type == EventType.Repaint)
		{
			if(GUILayoutUtility.GetLastRect().height != viewHeight)
			{
				viewHeight = GUILayoutUtility.GetLastRect().height;
			}
		}
		

		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Space(GUI.skin.label.margin.left);
		GUILayout.Label("your relative position");
		GUILayout.Space(GUI.skin.label.margin.right);
		GUILayout.EndHorizontal();
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Space(GUI.skin.label.margin.left);
		GUILayout.Label(string.Empty);
		// Placeholder label that reserves the bar's rect; the bar and its text are drawn over it
		// below.
		Rect relPosRect = GUILayoutUtility.GetLastRect();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(2);
		
		GUILayout.EndVertical();
		
		GUI.DrawTexture(relPosRect, pixelEmpty);
		// bestPlayerScoreRelativePosition is used as a percentage. At 75, the fill is 75% of the
		// bar width minus the two margins.
		GUI.DrawTexture(new Rect(relPosRect.x + MARGIN, relPosRect.y + MARGIN, relPosRect.width * (float)GASresponse.bestPlayerScoreRelativePosition / 100f - MARGIN*2, relPosRect.height - MARGIN*2), pixelFull);
		// Truncates 100 − position to two decimals: 87.456 gives 12.544, times 100 is 1254.4, cast
		// to 1254, shown as 12.54.
		double positionRelative = ((int)((100 - GASresponse.bestPlayerScoreRelativePosition) * 100)) / 100.0;
		GUI.Label(relPosRect, "Current standing: top " + positionRelative.ToString() + " %", GUI.skin.FindStyle("LabelHeader"));
		GUILayout.EndVertical();
		
		yield return true;
	}
	
	/// <summary>
	/// Copies a ranking response into shownLeaderboardList. An empty response is shown as a single
	/// placeholder row with empty keys and the text "No Scores".
	/// </summary>
	IEnumerator GetMoreHighScores(ScoreGetRankingResponse response)
	{
		ScoreGetRankingResponseItem[] aux = response.rankingScores.ToArray();
		if(aux.Length == 0)
		{
			ScoreGetRankingResponseItem vacio = new ScoreGetRankingResponseItem();
			vacio.key = string.Empty;
			vacio.playerKey = string.Empty;
			vacio.playerNick = "No Scores";
			ScoreGetRankingResponseItem[] lista_vacia = new ScoreGetRankingResponseItem[1];
			lista_vacia.SetValue(vacio, 0);
			shownLeaderboardList = lista_vacia;
		}
		else
		{
			foreach(ScoreGetRankingResponseItem item in aux)
			{
				try
				{
					shownLeaderboardList = aux;
				}
				catch
				{
					Debug.Log(item.playerNick + " leaderboard " + item.value + " already exist!");
				}
			}
		}
		yield return new WaitForSeconds(0.01f);

	}
	
	/// <summary>
	/// After the delay, if askAchievements is false, it stops the loading indicator, empties the
	/// achievement data and shows a connection-failed pop-up.
	/// </summary>
	private IEnumerator WaitAndCancelAchievements(float seconds)
	{
		yield return new UnityEngine.WaitForSeconds(seconds);
		if(!askAchievements)
		{
			StartCoroutine(EndLoading());
			askAchievements = false;
			achieveResponse = new AchievementGetAllResponse();
			StartCoroutine(UserError(new int[] { Errors.CONNECTION_FAILED }));
		}
	}
	
	/// <summary>
	/// Sends the achievements request once each time gettedAchieves is cleared. The handler fills
	/// achieveResponse and sets askAchievements.
	/// </summary>
	void AskAchievements()
	{
		if(!gettedAchieves)
		{
			gettedAchieves = true;
			
			Debug.Log("llamanod a getAchievements");
			StartCoroutine(BeginLoading());
			StartCoroutine(sc.getAchievements(AskAchievementsHandler));
			// askAchievements is checked 0.1 seconds later.
			StartCoroutine(WaitAndCancelAchievements(.1f));
		}
	}
	
	/// <summary>
	/// Draws the achievements tab. It requests the data if needed, then draws a completed count
	/// and, for each achievement, a done or to-do icon with its name and description looked up as
	/// text keys.
	/// </summary>
	IEnumerator Achievements()
	{
		AskAchievements();
		AchievementGetAllResponseItem[] showedList = achieveResponse.achievements.ToArray();
		GUILayout.Space(0.01f * workArea.height);
		GUILayout.BeginHorizontal(GUI.skin.FindStyle("BarButton"));
		GUILayout.Label(LangText.GetText("COMPLETED"), GUI.skin.FindStyle("LabelAchievement"));
		GUILayout.FlexibleSpace();
		GUILayout.Label(achieveResponse.myAchievements + "/" + achieveResponse.total, GUI.skin.FindStyle("LabelAchievement"));
		GUILayout.EndHorizontal();		
		GUILayout.Space(0.01f * workArea.height);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.label, GUILayout.ExpandHeight(true));
		scrollPosition = LangText.DragFunction(scrollPosition);
		GUILayout.BeginVertical();
		for(int i =0; i< showedList.Length;i++)
		{
			GUILayout.BeginHorizontal(GUI.skin.FindStyle("BarButtonAchievement"));
			GUILayout.Label(string.Empty, GUILayout.Width(0.1f * workArea.height), GUILayout.Height(0.1f * workArea.height));
			// The icon is painted only on Repaint, over the rect just reserved.
			if(Event.current.type == EventType.Repaint)
			{
				GUI.Label(GUILayoutUtility.GetLastRect(), showedList[i].achieved ? achievementDone : achievementToDo,GUI.skin.FindStyle("Avatar"));
			}
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical(GUILayout.Height(0.1f * workArea.height));
			GUILayout.FlexibleSpace();
			GUILayout.Label(LangText.GetText(showedList[i].goalName), GUI.skin.FindStyle("LabelAchievement"));
			GUILayout.Label(LangText.GetText(showedList[i].goalDescription), GUI.skin.FindStyle("LabelAchievement"));				
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();
			GUILayout.Space(0.01f * workArea.height);
		}	
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		yield return true;
	}
	
	IEnumerator ConexionError()
	{
		GUILayout.Label(LangText.GetText("CONNEXION_ERROR"), GUI.skin.FindStyle("LabelLight"));
		GUILayout.FlexibleSpace();
		yield return true;
	}
	
	///////////////////////// HANDLERS //////////////////////
	
	public void SetScoreHandler(ScoreCreateResponse response)
	{
		// On success, user data is fetched if it has not arrived yet. On failure, the current
		// screen is saved in lastGUIMethod and the errors are shown or logged depending on debug.
		if(response.done()) 
		{		
			Debug.Log("bien setScore");
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
		}
		else 
		{
			lastGUIMethod = currentGUIMethod;
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("setScore failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}

	/// <summary>
	/// Same pattern as SetScoreHandler, for achievement writes.
	/// </summary>
	public void SetAchievementHandler(AchievementCreateResponse response)
	{
		if(response.done()) 
		{	
			Debug.Log("bien setAchiebvemment");
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
		}
		else 
		{
			lastGUIMethod = currentGUIMethod;
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("setAchievement failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}
	
	/// <summary>
	/// Same pattern as SetScoreHandler, for bot results.
	/// </summary>
	public void SetBotHandler(BotCreateResponse response)
	{
		if(response.done()) 
		{	
			Debug.Log("bien setBot");
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
		}
		else 
		{
			lastGUIMethod = currentGUIMethod;
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("setBot failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}
	
	/// <summary>
	/// On success the counts are recomputed from the list; for example, 5 achievements with 2
	/// achieved show "2/5". On failure askAchievements becomes false, so Menu shows the
	/// connection-error text until the tab is chosen again.
	/// </summary>
	public void AskAchievementsHandler(AchievementGetAllResponse response)
	{
		StartCoroutine(EndLoading());
		if(response.done())
		{
			askAchievements = true;
			achieveResponse = response;
			achieveResponse.total = achieveResponse.achievements.Count;
			achieveResponse.myAchievements = 0;
			for(int i = 0; i < achieveResponse.achievements.Count; i++)
			{
				if(achieveResponse.achievements[i].achieved)
				{
					achieveResponse.myAchievements++;
				}
			}
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
		}
		else 
		{
			askAchievements = false;
			achieveResponse = new AchievementGetAllResponse();
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("AskAchievements failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}
	
	/// <summary>
	/// On failure askLeaderboards becomes false, so Menu shows the connection-error text until the
	/// tab or a page is chosen again.
	/// </summary>
	public void AskLeaderboardsHandler(ScoreGetRankingResponse response)
	{
		StartCoroutine(EndLoading());
		if(response.done())
		{
			askLeaderboards = true;
			GASresponse = response;
			StartCoroutine(GetMoreHighScores(response));
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
			// The offset is copied only on success, so a failed page request keeps the old
			// numbering.
			leaderboardFirstPositionShown = leaderboardFirstPositionAsked;
		}
		else 
		{
			askLeaderboards = false;
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("AskLeaderboards failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}
	
	/// <summary>
	/// Stores the match string, which callers of GetBot read from lastMatch.
	/// </summary>
	public void AskBotHandler(BotGetResponse response)
	{
		if(response.done()) 
		{
			lastMatch = response.match;
			Debug.Log(lastMatch);
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
		}
		else 
		{
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("AskBot failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}
	
	/// <summary>
	/// On success it marks the user as fetched and copies nick, country and region. A null country
	/// or region becomes an empty string, a null nick keeps the old one, and the edit fields are
	/// refreshed from the result. On failure responseGet becomes null.
	/// </summary>
	public void RetrieveUserDataHandler(UserGetResponse response)
	{
		if(response.done()) 
		{
			responseGet = response;
			getted_User = true;
			
			if(responseGet.nick != null)
			{
				nick = responseGet.nick;
			}
			if(responseGet.country != null)
			{
				country = responseGet.country;
			}
			if(responseGet.country == null)
			{
				country = string.Empty;
			}
			if(responseGet.region != null)
			{
				region = responseGet.region;
			}
			if(responseGet.region == null)
			{
				region = string.Empty;
			}
			
			nickU = nick;
			countryU = country;
			regionU = region;
		}
		else 
		{
			responseGet = null;
			
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
		}
	}
	
	/// <summary>
	/// Compares the server's minimal version with the fixed running version "0.2". For example,
	/// minimalVersion "0.3" gives 0 equal to 0, then 0.3 &gt; 0.2, so the pop-up opens with
	/// response.getterAndroid as its link.
	/// </summary>
	public void GetGameHandler(GameGetResponse response)
	{
		Debug.Log("CONFIGURACION: " + response.configuration);
		if(response.done()) 
		{
			if(response.minimalVersion != null && response.minimalVersion != string.Empty && isOutdated(response.minimalVersion, "0.2"))
			{
				StartCoroutine(pirateVersionPopUp(response.getterAndroid));
			}
		}
		else 
		{
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("GetGame failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}

	/// <summary>
	/// Builds the type list from the server's leaderboards, records name-to-key pairs, selects the
	/// first leaderboard and lets its ranking be requested. On failure, ListBoxType becomes null.
	/// </summary>
	private void RetrieveNamesLeaderboardsDataHandler(LeaderboardGetNamesResponse response)
	{
		if(response.done())
		{
			Debug.Log("RetrieveNamesLeaderboardsDataHandler bueno");
			LeaderboardGetNamesResponseItem[] leaderboards = response.leaderboards.ToArray();
			
			if(leaderboards.Length <= 1)
			{
				onlyTypeLeaderboards = true;
			}
			Debug.LogWarning("length de nameleader:" + leaderboards.Length);
			ListBoxType = new string[leaderboards.Length];
			for(int i = 0; i < leaderboards.Length; i++)
			{
				ListBoxType[i] = LangText.GetText(leaderboards[i].name);
				// Keys are the localized names, because AskLeaderboard looks them up by the label
				// on the button. A name asked for again replaces its entry; of two names that
				// localize to the same text, the later one's key is kept.
				leaderNamesKeyDict[LangText.GetText(leaderboards[i].name)] = leaderboards[i].key;
			}
			// The first leaderboard is the one shown, and the list is asked for once the user data
			// is in; with no leaderboard at all, typeButton stays empty.
			if(ListBoxType.Length > 0)
			{
				typeButton = ListBoxType[0];
				askLeaderboards = true;
			}
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
		}
		else
		{
			// If any code in the list is SERVER_FAILED or CONNECTION_FAILED, no pop-up is shown
			// for any of the codes.
			bool mostrarPop = true;
			foreach(int response_error in response.errors) 
			{ 
				Debug.Log(response_error.ToString());
				if(response_error == Errors.SERVER_FAILED ||response_error == Errors.CONNECTION_FAILED)
				{
					mostrarPop = false;
				}
			}
			if(mostrarPop)
			{
				if(debug)
				{
					StartCoroutine(UserError(response.errors));
				}
				else
				{
					Debug.Log("RetrieveNamesLeaderboards failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
				}
			}
			
			
			ListBoxType = null;
		}
	}

	/// <summary>
	/// Commits the staged country and region once the server accepts them.
	/// </summary>
	public void SelectRegionHandler(UserUpdateResponse response)
	{
		updateAccept = response.done();
		if(updateAccept)
		{
			country = countryU;
			region = regionU;
			if(!getted_User)
			{
				StartCoroutine(RetrieveUserData());
			}
		}
		else
		{
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("SelectRegion failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}
	
	public void TryAutoLoginResponse(LoginResponse response)
	{
		// On success, gettedAd is cleared before a new ad is requested, so mostrarBanner falls
		// back to the main menu until the ad arrives.
		logged = response.done();
		if(logged)
		{
			Debug.Log("el autologin funfiono!!!");
			StartCoroutine(RetrieveUserData());
			StartCoroutine(RetrieveNamesLeaderboardsData());
			gettedAd = false;
			StartCoroutine(sc.getAd("648x540", getAdHandler));
		}
		else
		{
			if(debug)
			{
				StartCoroutine(UserError(response.errors));
			}
			else
			{
				Debug.Log("tryautologin failed, errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
			}
		}
	}
	
	/// <summary>
	/// Decodes the base64 image into a texture; Texture2D.LoadImage replaces the screen-sized
	/// placeholder with the image's own size. numBanner restarts at 0 for the display timeout. On
	/// failure the main menu opens and getAd returns null.
	/// </summary>
	public void getAdHandler(AdGetResponse response)
	{
		if(response.done())
		{
			urlBanner = response.urlAndroid;
			numBanner = 0;
			adKey = response.key;
			textureBanner = new Texture2D(Screen.width, Screen.height);
			textureBanner.LoadImage(System.Convert.FromBase64String(response.image));
			gettedAd = true;
			AdGetResponse = response;
		}
		else
		{
			Debug.Log("getAd failed errors:" + JsonFx.Json.JsonWriter.Serialize(response.errors));
			GoToMainMenu();
			AdGetResponse = null;
		}
	}
	
	public void mostrarBanner()
	{
		// Without a decoded ad, goes straight to the main menu.
		if(gettedAd)
		{
			currentGUIMethod = showBanner;
		}
		else
		{
			GoToMainMenu();
		}
		
	}
	
	public AdGetResponse getAd()
	{
		return AdGetResponse;
	}
	
	public void clickAd(string key)
	{
		// Reports the click with adKey from the last ad response.
		StartCoroutine(sc.clickAd(adKey, clickAdHandler));
	}
	
	public void clickAdHandler(AdHitCreateClickResponse response)
	{
		if(response.done())
		{
			Debug.Log("clickBanner success!!!");
		}
		else
		{
			Debug.Log("clickBanner failed!!! errors: " + JsonFx.Json.JsonWriter.Serialize(response.errors));
		}
	}

	/// <summary>
	/// Full-screen banner. The top quarter is a skip button, and the whole banner is a click target
	/// that reports the click and opens urlBanner. numBanner counts OnGUI passes, so after 600 × 50
	/// = 30000 passes the main menu returns.
	/// </summary>
	public void showBanner()
	{
		numBanner++;
		UnityEngine.Rect textureBannerRect = new UnityEngine.Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(textureBannerRect, textureBanner);
		if(GUI.Button(new Rect(0,0,Screen.width, Screen.height / 4f), "skip"))
		{
			GoToMainMenu();
		}
		if(GUI.Button(textureBannerRect, string.Empty, "label"))
		{
			StartCoroutine(sc.clickAd(adKey, clickAdHandler));
			Application.OpenURL(urlBanner);
		}
		
		if(numBanner > 600 * 50)
		{
			GoToMainMenu();
		}
	}
	
	public static bool GetLandScape()
	{
		return landScape;
	}
	//Establecemos el área interior de la GUI
	public void SetWorkArea()
	{
		// Portrait when height/width > 1. The tier comes from the shorter side (width in portrait,
		// height in landscape); for example, 720 × 1280 is portrait with width 720, so BIG and the
		// "128/" folder. buttonRect is the header toggle, centered at the top, 0.34 of the shorter
		// side wide and 0.17 tall.
		if(((float)Screen.height / Screen.width) > 1)
		{
			landScape = false;
			buttonRect = new Rect(Screen.width * 0.33f, 0, Screen.width * 0.34f, Screen.width * 0.17f);
			if(Screen.width >= 1024)
			{
				actualResolution = Resolutions.ULTRA;
			}
			else if(Screen.width >= 600)
			{
				actualResolution = Resolutions.BIG;
			}
			else if(Screen.width >= 480)
			{
				actualResolution = Resolutions.MED;
			}
			else if(Screen.width >= 320)
			{
				actualResolution = Resolutions.SMALL;
			}
			else if(Screen.width >= 240)
			{
				actualResolution = Resolutions.MINI;
			}
		}
		else
		{
			landScape = true;
			buttonRect = new Rect(Screen.width / 2 - Screen.height * 0.17f, 0, Screen.height * 0.34f, Screen.height * 0.17f);
			if(Screen.height >= 1024)
			{
				actualResolution = Resolutions.ULTRA;
			}
			else if(Screen.height >= 600)
			{
				actualResolution = Resolutions.BIG;
			}
			else if(Screen.height >= 480)
			{
				actualResolution = Resolutions.MED;
			}
			else if(Screen.height >= 320)
			{
				actualResolution = Resolutions.SMALL;
			}
			else if(Screen.height >= 240)
			{
				actualResolution = Resolutions.MINI;
			}
		}
		
		switch(actualResolution)
		{
			case Resolutions.ULTRA:
				path = originalPath + "256/";
				break;
			case Resolutions.BIG:
				path = originalPath + "128/";
				Debug.Log(path);
				break;
			case Resolutions.MED:
				path = originalPath + "64/";
				Debug.Log(path);
				break;
			case Resolutions.SMALL:
				path = originalPath + "32/";
				Debug.Log(path);
				break;
			case Resolutions.MINI:
				// MINI uses the same texture folder as SMALL.
				path = originalPath + "32/";
				Debug.Log(path);
				break;
		}
		
		workArea = new Rect(0, 0, Screen.width, Screen.height);
		
		if(landScape)
		{
			// Panel targets are fractions of the screen. The retracted form keeps the same size
			// but sits one screen width to the left, off screen.
			screenVector4 = new Vector4(0.05f * workArea.width, 0.45f * workArea.height, 0.9f * workArea.width, 0.4f * workArea.height);
			updateScreenRetracted = new Vector4(0.05f * workArea.width - Screen.width, 0.45f * workArea.height, 0.9f * workArea.width, 0.4f * workArea.height);
			headerExpanded = new Vector4(0.05f * workArea.width, 0.2f * workArea.height, 0.9f * workArea.width, 0.75f * workArea.height);
		}
		else
		{
			screenVector4 = new Vector4(0.05f * workArea.width, 0.47f * workArea.height, 0.9f * workArea.width, 0.42f * workArea.height);
			updateScreenRetracted = new Vector4(0.05f * workArea.width - Screen.width, 0.47f * workArea.height, 0.9f * workArea.width, 0.42f * workArea.height);
			headerExpanded = new Vector4(0.05f * workArea.width, 0.15f * workArea.height, 0.9f * workArea.width, 0.8f * workArea.height);
		}
		
		
		updateScreenZone = screenVector4;
		
		// The retracted header spans 98% of the width at half the toggle button's height; on a
		// 720-wide portrait screen that is 0.17 × 720 / 2 = 61.2 pixels.
		headerRetracted = new Vector4(0.01f * workArea.width, 0f, 0.98f * workArea.width, buttonRect.height / 2);
		actualHeaderSize = headerRetracted;
	}
	
	/// <summary>
	/// Copies the country list into a new array, stores it in ListBoxCountry and returns that same
	/// array.
	/// </summary>
	string[] GetCountries()
	{
		string[] countries_v = sc.getCountries();
		ListBoxCountry = new string [countries_v.Length];
		for(int i = 0; i <  countries_v.Length; i++)
		{
			ListBoxCountry[i] = countries_v[i];
		}
		return ListBoxCountry;
	}
	
	/// <summary>
	/// Same as GetCountries for the regions of one country; it also replaces ListBoxRegion.
	/// </summary>
	string[] GetRegions(string country)
	{
		string[] regions_v = sc.getRegions(country);
		ListBoxRegion = new string [regions_v.Length];
		for(int i = 0; i <  regions_v.Length; i++)
		{
			ListBoxRegion[i] = regions_v[i];
		}
		return ListBoxRegion;
	}
	
	/// <summary>
	/// Converts a pixel rect into screen percentages (left, top, right, bottom), the form the
	/// pop-up sizes use. On 720 × 1280, x 72, y 320, width 288 and height 64 give (10, 25, 50, 30).
	/// </summary>
	private Vector4 GetListRect(UnityEngine.Rect rect)
	{
		return new Vector4((rect.x / Screen.width * 100), (rect.y * 100 / Screen.height), ((rect.x + rect.width) * 100 / Screen.width), ((rect.y + rect.height) * 100 / Screen.height));
	}
		
	/// <summary>
	/// Closes the header, shows the main screen and asks for game data, whose handler runs the
	/// minimal-version check.
	/// </summary>
	private void GoToMainMenu()
	{
		expand = false;
		MainScreen();
		StartCoroutine(sc.getGame(GetGameHandler));
	}
	
	/// <summary>
	/// Marks mouse down, drag and up events as used wherever they happened; controls drawn after
	/// this point in the same event then see them as used.
	/// </summary>
	private void IgnoreEvents()
	{
		switch (Event.current.type)
		{
		case EventType.MouseDown:
		case EventType.MouseDrag:
		case EventType.MouseUp:
			Event.current.Use();
			break;
		}
	}
	
	/// <summary>
	/// Clears the edit fields and error flags after an update or a cancel. It also clears
	/// gettedAchieves, so achievements are requested again on the next pass.
	/// </summary>
	private void Reset()
	{
		nickU = string.Empty;
		countryU = string.Empty;
		regionU = string.Empty;
		updateAccept = false;
		gettedAchieves = false;
		errorNick = false;
		errorCountry = false;
	}
	
	/// <summary>
	/// Loads the edit fields from the confirmed profile before the editor opens.
	/// </summary>
	private void Initialize()
	{
		nickU = nick;
		countryU = country;
		regionU = region;
		updateAccept = false;
	}
	
	#region Function to retrieve all the game data
	
	IEnumerator RetrieveNamesLeaderboardsData()
	{
		// Waits for the request coroutine to finish; the handler receives the result.
		yield return StartCoroutine(sc.getNamesLeaderboard(RetrieveNamesLeaderboardsDataHandler));
	}
	
	IEnumerator RetrieveUserData()
	{
		yield return StartCoroutine(sc.getInfoUser(RetrieveUserDataHandler));
	}
	#endregion RetrieveGameData
	#region Set and get data functions
	
	/// <summary>
	/// Starts the ranking request that matches the filter labels: the region label picks global,
	/// local or national, and the time label picks historical, with any other label giving weekly.
	/// typeFilter must be a key of leaderNamesKeyDict, or the dictionary lookup throws
	/// KeyNotFoundException. A region label matching none of the three sends no request but still
	/// records the filters.
	/// </summary>
	void AskLeaderboard(string regionFilter, string timeFilter, string typeFilter)
	{
		Debug.Log(typeFilter);
		StartCoroutine(BeginLoading());
		if(regionFilter.Equals(LangText.GetText("GLOBAL")))
		{
			if(timeFilter.Equals(LangText.GetText("HISTORICAL")))
			{
				StartCoroutine(sc.getGlobalHistoricalRanking(leaderNamesKeyDict[typeFilter], leaderboardStartUUID, leaderBoardSize, leaderboardReverse, AskLeaderboardsHandler));
			}
			else
			{
				StartCoroutine(sc.getGlobalWeeklyRanking(leaderNamesKeyDict[typeFilter], leaderboardStartUUID, leaderBoardSize, leaderboardReverse, AskLeaderboardsHandler));
			}
		}
		else if(regionFilter.Equals(LangText.GetText("LOCAL")))
		{
			if(timeFilter.Equals(LangText.GetText("HISTORICAL")))
			{
				StartCoroutine(sc.getLocalHistoricalRanking(leaderNamesKeyDict[typeFilter], leaderboardStartUUID, leaderBoardSize, leaderboardReverse, AskLeaderboardsHandler));
			}
			else
			{
				StartCoroutine(sc.getLocalWeeklyRanking(leaderNamesKeyDict[typeFilter], leaderboardStartUUID, leaderBoardSize, leaderboardReverse, AskLeaderboardsHandler));
			}
		}
		else if(regionFilter.Equals(LangText.GetText("NATIONAL")))
		{
			if(timeFilter.Equals(LangText.GetText("HISTORICAL")))
			{
				StartCoroutine(sc.getNationalHistoricalRanking(leaderNamesKeyDict[typeFilter], leaderboardStartUUID, leaderBoardSize, leaderboardReverse, AskLeaderboardsHandler));
			}
			else
			{
				StartCoroutine(sc.getNationalWeeklyRanking(leaderNamesKeyDict[typeFilter], leaderboardStartUUID, leaderBoardSize, leaderboardReverse, AskLeaderboardsHandler));
			}
		}
		// Recording the filters keeps Leaderboards from seeing the same change again on the next
		// pass.
		lastRegionButton = regionFilter;
		lastTimeLapseButton = timeFilter;
		lastTypeButton = typeFilter;
	}
	
	void AskBot(string type, long skill)
	{
		StartCoroutine(sc.getBot(type, skill, true, AskBotHandler));
	}

    public IEnumerator TryAutoLogin()
    {
		Debug.Log("tryAutoLogin");
		yield return StartCoroutine(sc.loginDefault(TryAutoLoginResponse));
	}
	
	/// <summary>
	/// Starts the Loading component's indicator. AskLeaderboard and AskAchievements start it, and
	/// their handlers stop it through EndLoading.
	/// </summary>
	private IEnumerator BeginLoading()
	{
		StartCoroutine(loading.StartLoading());
		yield return null;
	}
	
	private IEnumerator EndLoading()
	{
		Debug.Log("debug loading" + loading);
		StartCoroutine(loading.StopLoading());
		yield return null;
	}

    #endregion
    #region SetMethodes Launcher
    /// <summary>
    /// Queues the key both for the notice and for the server, then opens the notice for the oldest
    /// queued key. Nothing is sent until SubmitAchievements runs.
    /// </summary>
    public IEnumerator SetAchievement(string goalKey)
	{
		messagesToLaunch.Add(goalKey);
		achievementsToSet.Add(goalKey);
		StartCoroutine(AchievementDone(messagesToLaunch[0]));
		yield return null;
	}
	
	/// <summary>
	/// Sends each queued key in turn, waiting for each request to finish, then clears the queue.
	/// </summary>
	public IEnumerator SubmitAchievements()
    {
		foreach (string goalKey in achievementsToSet) 
        {
			yield return StartCoroutine(sc.setAchievements(goalKey, SetAchievementHandler));
		}
		achievementsToSet.Clear();
	}	
	
	public IEnumerator SetScore(string leaderboardKey, long punt)
	{
		yield return StartCoroutine(sc.setScore(leaderboardKey,punt, SetScoreHandler));
	}
	
	public IEnumerator SetBot(string type, long skill, string match)
	{
		Debug.Log("Platform gui setBot: " + type + ", skill:" + skill + ", match: " + match);
		yield return StartCoroutine(sc.setBot(type, skill, match, SetBotHandler));
	}
	
	public void GetBot(string type, long skill)
	{
		// lastMatch stays empty until AskBotHandler stores the match from a successful reply.
		lastMatch = string.Empty;
		AskBot(type, skill);
	}
	#endregion
	#region POP-UPs
	
	///////////////////////// POP-UPS /////////////////////
	
	private void TextBox_ReturnButton(string value)
    {
		// Receives the pressed button's text, or a status such as "popUpCancelled" or
		// "popUpClosed"; the waiting pop-up coroutines compare against these.
		returnedButton = value;
	}
	
	/// <summary>
	/// Opens the country list as a pop-up that grows from just below the pressed button to a
	/// centered box. A pick is staged: countryU takes it, and regionU takes that country's first
	/// region.
	/// </summary>
	IEnumerator CountryListBox(UnityEngine.Rect rect, string startValue)
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		// The start rect is a 1-pixel strip right under the button.
		UnityEngine.Rect startRect = new UnityEngine.Rect(rect.x, rect.y + rect.height , rect.width, 1);
		UnityEngine.Rect endRect = new UnityEngine.Rect();
		if(landScape)
		{
			
			// The box shows up to 10 rows in landscape and 18 in portrait. For example, 50
			// countries and a 40-pixel button in portrait give 18 × 40 = 720 pixels of height,
			// with its top at half the screen height minus 20 × 18 = 360.
			endRect = new UnityEngine.Rect(Screen.width * 0.1f, (Screen.height / 2) - (rect.height / 2 * Mathf.Clamp((ListBoxCountry.Length / 2), 2, 10)) , Screen.width * 0.8f , rect.height * Mathf.Clamp(ListBoxCountry.Length, 2, 10));
		}
		else
		{
			endRect = new UnityEngine.Rect(Screen.width * 0.1f, (Screen.height / 2) - (rect.height / 2 * Mathf.Clamp((ListBoxCountry.Length / 2), 2, 18)) , Screen.width * 0.8f , rect.height * Mathf.Clamp(ListBoxCountry.Length, 2, 18));
		}
		Vector4 startSize = GetListRect(startRect);
		Vector4 finalSize = GetListRect(endRect);	
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("listBoxStart", startValue);
		popUpLayout.Add("listBox", ListBoxCountry);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton != "popUpCancelled")
		{
			regionU = sc.getRegions(returnedButton)[0];
			countryU = returnedButton;
		}
	}
	
	/// <summary>
	/// Reloads the regions for the given country and stages the pick in regionU; the box is clamped
	/// to 2–10 rows.
	/// </summary>
	IEnumerator RegionListBox(UnityEngine.Rect rect, string countryVar, string startValue)
	{
		returnedButton = null;
		
		ListBoxRegion = GetRegions(countryVar);
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		UnityEngine.Rect startRect = new UnityEngine.Rect(rect.x, rect.y + rect.height , rect.width, 1);
		UnityEngine.Rect endRect = new UnityEngine.Rect(Screen.width * 0.1f, (Screen.height / 2) - (rect.height / 2 * Mathf.Clamp((ListBoxRegion.Length / 2), 2, 10)) , Screen.width * 0.8f , rect.height * Mathf.Clamp(ListBoxRegion.Length, 2, 10));
		
		Vector4 startSize = GetListRect(startRect);
		Vector4 finalSize = GetListRect(endRect);	
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("listBox", ListBoxRegion);
		popUpLayout.Add("listBoxStart", startValue);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton != "popUpCancelled")
		{
			regionU = returnedButton;
		}
	}
	
	/// <summary>
	/// Picks the leaderboard region filter. Its 3 options get clamp(3, 4, 8) = 4 rows of height. A
	/// new regionButton value makes Leaderboards request the matching ranking.
	/// </summary>
	IEnumerator RegionButtonListBox(UnityEngine.Rect rect, string startValue)
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		UnityEngine.Rect startRect = new UnityEngine.Rect(rect.x, rect.y + rect.height , rect.width, 1);
		UnityEngine.Rect endRect = new UnityEngine.Rect(Screen.width * 0.1f, (Screen.height / 2) - (rect.height / 2 * Mathf.Clamp((ListBoxRegionButton.Length / 2), 4, 8)) , Screen.width * 0.8f , rect.height * Mathf.Clamp(ListBoxRegionButton.Length, 4, 8));
		
		Vector4 startSize = GetListRect(startRect);
		Vector4 finalSize = GetListRect(endRect);	
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("listBox", ListBoxRegionButton);
		popUpLayout.Add("listBoxStart", startValue);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton != "popUpCancelled")
		{
			regionButton = returnedButton;
		}
	}
	
	/// <summary>
	/// Picks the time filter; its 2 options get a 3-row box.
	/// </summary>
	IEnumerator TimeLapseButtonListBox(UnityEngine.Rect rect, string startValue)
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		UnityEngine.Rect startRect = new UnityEngine.Rect(rect.x, rect.y + rect.height , rect.width, 1);
		UnityEngine.Rect endRect = new UnityEngine.Rect(Screen.width * 0.1f, (Screen.height / 2) - (rect.height / 2 * Mathf.Clamp((ListBoxTimeLapse.Length / 2), 3, 8)) , Screen.width * 0.8f , rect.height * Mathf.Clamp(ListBoxTimeLapse.Length, 3, 8));
		
		Vector4 startSize = GetListRect(startRect);
		Vector4 finalSize = GetListRect(endRect);	
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("listBox", ListBoxTimeLapse);
		popUpLayout.Add("listBoxStart", startValue);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton != "popUpCancelled")
		{
			timeLapseButton = returnedButton;
		}
	}
	
	/// <summary>
	/// Picks the leaderboard type from ListBoxType, which the names request must have filled.
	/// </summary>
	IEnumerator TypeButtonListBox(UnityEngine.Rect rect, string startValue)
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		UnityEngine.Rect startRect = new UnityEngine.Rect(rect.x, rect.y + rect.height , rect.width, 1);
		UnityEngine.Rect endRect = new UnityEngine.Rect(Screen.width * 0.1f, (Screen.height / 2) - (rect.height / 2 * Mathf.Clamp((ListBoxType.Length / 2), 3, 10)) , Screen.width * 0.8f , rect.height * Mathf.Clamp(ListBoxType.Length, 3, 10));
		
		Vector4 startSize = GetListRect(startRect);
		Vector4 finalSize = GetListRect(endRect);	
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("listBox", ListBoxType);
		popUpLayout.Add("listBoxStart", startValue);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton != "popUpCancelled")
		{
			typeButton = returnedButton;
		}
	}
	
	/// <summary>
	/// Shows all error codes in one pop-up, each turned into text through Errors.getCodeError and
	/// LangText and separated by blank lines. finalSize spans 20–80 horizontally and 30–70
	/// vertically, in the percent form GetListRect produces.
	/// </summary>
	IEnumerator UserError(int[] errors)
	{
		string errors_v = string.Empty;
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
			for(int i = 0; i < errors.Length; i++)
			{
			if(i != 0)
				errors_v += "\n\n";
			errors_v += LangText.GetText(clientPlatform.Errors.getCodeError(errors[i]));
			}
		
		string[] buttonArray = new string[1];
		buttonArray[0] = LangText.GetText("ACCEPT");
		string header = LangText.GetText("WARNING");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		string mainText = errors_v;
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
	}
		
	/// <summary>
	/// Asks whether to complete the profile; YES opens the profile editor.
	/// </summary>
	IEnumerator CompleteProfile()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string mainText = LangText.GetText("GUEST_PROGRESS");
		string[] buttonArray = new string[2];
		buttonArray[0] = LangText.GetText("YES");
		buttonArray[1] = LangText.GetText("NO");
		string header = LangText.GetText("WARNING");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		
		if(returnedButton == LangText.GetText("YES"))
		{
			UpdateProfileScreen();			
		}
	}
	
	/// <summary>
	/// ACCEPT returns to the main screen with the header open.
	/// </summary>
	IEnumerator CompleteAllFields()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string mainText = LangText.GetText("COMPLETE_ALL_FIELDS");
		string[] buttonArray = new string[1];
		buttonArray[0] = LangText.GetText("ACCEPT");
		string header = LangText.GetText("WARNING");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		
		if(returnedButton == LangText.GetText("ACCEPT"))
		{
			MainScreen();
			expand = true;
		}
	}
	
	/// <summary>
	/// Confirms a profile update. User data is fetched again while the pop-up is open, and YES
	/// opens the main screen with the header open.
	/// </summary>
	IEnumerator CompleteProfileDone()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string mainText = LangText.GetText("PROFILE_UPDATED");
		string[] buttonArray = new string[1];
		buttonArray[0] = LangText.GetText("YES");
		string header = LangText.GetText("PROFILE_UPDATE");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		StartCoroutine(RetrieveUserData());
		
		while(returnedButton == null)
		{
			yield return null;
		}
		
		if(returnedButton == LangText.GetText("YES"))
		{
			MainScreen();
			expand = true;
		}
	}
	
	/// <summary>
	/// Single-button notice; user data is fetched again while it is open.
	/// </summary>
	IEnumerator AcceptFirst()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string mainText = LangText.GetText("ACCEPT_FIRST_TEXT");
		string[] buttonArray = new string[1];
		buttonArray[0] = LangText.GetText("ACCEPT");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		string header = LangText.GetText("WARNING");
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		StartCoroutine(RetrieveUserData());
		
		while(returnedButton == null)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Single-button notice for the PASS_NOT_PASS2 text.
	/// </summary>
	IEnumerator Pass2Error()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string mainText = LangText.GetText("PASS_NOT_PASS2");
		string[] buttonArray = new string[1];
		buttonArray[0] = LangText.GetText("ACCEPT");
		string header = LangText.GetText("WARNING");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Single-button notice for the OLD_PASS_ERROR text.
	/// </summary>
	IEnumerator OldPassError()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string mainText = LangText.GetText("OLD_PASS_ERROR");
		string[] buttonArray = new string[1];
		buttonArray[0] = LangText.GetText("ACCEPT");
		string header = LangText.GetText("WARNING");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
	}
	
	
	
	/// <summary>
	/// Offers to complete the profile now or later.
	/// </summary>
	IEnumerator GuestConPopUp()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string[] buttonArray = new string[2];
		buttonArray[0] = LangText.GetText("COMPLETE");
		buttonArray[1] = LangText.GetText("LATER");
		string header = LangText.GetText("WARNING");
		string mainText = LangText.GetText("GUEST_CON_TEXT");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(20, 30, 80, 70);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		
		if(returnedButton == LangText.GetText("COMPLETE"))
		{
			Initialize();
			// UpdateProfileScreen becomes the screen itself; on its first pass it only swaps in
			// UpdateProfilePortrait, so the editor appears one pass later.
			currentGUIMethod = UpdateProfileScreen;
		}
	}
	
	/// <summary>
	/// Country pick for a user with no country: the choice is staged together with its first
	/// region, then SelectRegion opens.
	/// </summary>
	IEnumerator SelectCountry()
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		string header = LangText.GetText("SELECT_COUNTRY");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(10, 17, 90, 98);

		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("header", header);
		popUpLayout.Add("listBox", ListBoxCountry);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton != "popUpCancelled")
		{
			regionU = sc.getRegions(returnedButton)[0];
			countryU = returnedButton;
			
			StartCoroutine(SelectRegion());
		}
	}
	
	/// <summary>
	/// Inside the profile editor the pick is only staged. Elsewhere it is sent at once with the
	/// confirmed nick, and SelectRegionHandler commits it.
	/// </summary>
	IEnumerator SelectRegion()
	{
		returnedButton = null;
		
		ListBoxRegion = GetRegions(countryU);
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		string header = LangText.GetText("SELECT_REGION");
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(10, 20, 90, 80);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("header", header);
		popUpLayout.Add("listBox", ListBoxRegion);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton != "popUpCancelled")
		{
			if(currentGUIMethod == UpdateProfilePortrait)
			{
				regionU = returnedButton;
			}
			else
			{
				regionU = returnedButton;
				StartCoroutine(sc.updateUser(nick, countryU, regionU, SelectRegionHandler));
			}
		}
	}
	
	
	
	/// <summary>
	/// Shows a 3-second notice strip at the top, spanning 10%–90% of the width and 5% of the
	/// height, with reactive and ignore both false. The key leaves the queue before the notice
	/// opens, and when it closes with "popUpClosed", the next queued notice starts.
	/// </summary>
	IEnumerator AchievementDone(string achievementKey)
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string text = LangText.GetText(ID.GetTextID(achievementKey)) + " done!!";
		Debug.Log(text);
		
		float lifetime = 3f;
		Vector4 startSize = new Vector4(10f, 0f, 90f, 0f);
		Vector4 finalSize = new Vector4(10f, 0f, 90f, 5f);
		bool reactive = false;
		bool ignore = false;
		
		popUpLayout.Add("mainText", text);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("lifetime", lifetime);
		popUpLayout.Add("reactive", reactive);
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("ignore", ignore);
		
		int index = messagesToLaunch.IndexOf(achievementKey);
		messagesToLaunch.Remove(achievementKey);

		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton == "popUpClosed")
		{
			if(messagesToLaunch.Count != 0)
			{
				StartCoroutine(AchievementDone(messagesToLaunch[index]));
			}
			else
			{
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Tells the user the version is below the server's minimum. Pressing the link text opens
	/// linkVersion; CONTINUE_PLAY just closes the pop-up.
	/// </summary>
	IEnumerator pirateVersionPopUp(string linkVersion)
	{
		returnedButton = null;
		
		System.Collections.Hashtable popUpLayout = new System.Collections.Hashtable();
		
		string[] buttonArray = new string[1];
		buttonArray[0] = LangText.GetText("CONTINUE_PLAY");
		string header = LangText.GetText("PIRATE_VERSION");
		string mainText = LangText.GetText("PIRATE_VERSION_TEXT");
		string link = LangText.GetText("PIRATE_VERSION_LINK");
		
		Vector4 startSize = new Vector4(49, 51, 51, 49);
		Vector4 finalSize = new Vector4(15, 25, 85, 85);
		
		popUpLayout.Add("GUIskin", skin);
		popUpLayout.Add("startSize", startSize);
		popUpLayout.Add("finalSize", finalSize);
		popUpLayout.Add("buttons", buttonArray);
		popUpLayout.Add("header", header);
		popUpLayout.Add("mainText", mainText);
		popUpLayout.Add("linkText", link);
		
		StartCoroutine(TextBox.NewBox(popUpLayout));
		
		while(returnedButton == null)
		{
			yield return null;
		}
		if(returnedButton == link)
		{
			Application.OpenURL(linkVersion);
		}
	}

    #endregion

    /// <summary>
    /// Flips buttonNew every half second and restarts itself by name; a coroutine started by name
    /// can be stopped with StopCoroutine and the same name.
    /// </summary>
    private IEnumerator ChangeButtonNew()
    {
        yield return new WaitForSeconds(0.5f);
        buttonNew = !buttonNew;
        StartCoroutine("ChangeButtonNew");
    }
    /////////////////////////// ONGUI ///////////////////////////
#region Gui definition.

    public void OnGUI()
	{
		
		// Set at the start of each pass so the current screen draws with the tier's skin.
		GUI.skin = skin;
		
		//Dibujamos el área de trabajo
		GUILayout.BeginArea(workArea);
		
		// Draws whichever screen is current inside the full-screen work area.
		currentGUIMethod();
		
		GUILayout.EndArea();

        // The toggle button and Escape respond only when a screen other than Hide is current. The
        // button opens the main screen and flips expand; Escape opens it with the header closed.
        if (currentGUIMethod != Hide)
		{
			if(GUI.Button(buttonRect, g4m3Button, GUI.skin.FindStyle("G4M3button")))
			{
				MainScreen();
				expand = !expand;
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				MainScreen();
				expand = false;
			}
		}
		// While the header is open, the remaining mouse events are consumed at the end of the
		// pass.
		if(expand)
		{
			IgnoreEvents();
		}
	}
}

#endregion // Gui definition
