/*
 * Runs one single-player level, from the opening tutorial or goal card, through live play or
 * replay of recorded input, to a win or loss screen with scoring and saved progress. Start hides
 * the controls and opens either the tutorial or the level-goal card. Update waits 2.5 seconds on
 * the goal card, then enables the cannon, hold and pause button, activates obstacles, attach
 * points and bosses, and starts the spawners. Ball and matrix events such as ballRelocated,
 * AddPoppedScore, AddDroppedScore, AddComboMultiplier and GotPet feed shared score state.
 * LevelComplete or gameOver then stops the board and starts a 2.5 second coroutine that opens
 * guiLevelComplete. The ShootBall to NewLine methods stamp each player action with the running
 * play time and pass it to SerializeGameScript for recording.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SinglePlayerModeStateScript : GameStateScript 
{		
	public GameObject P1Cannon;
	public PreviewScript P1Preview;
	public GameObject P1Hold;
	
	public GameObject score;
	/// <summary>
	/// When true, Start loads the level layout named by gameSetup.currentLevelName through the main
	/// camera's level editor and swaps in the world's background texture.
	/// </summary>
	public bool isLevel;
	public DynamicTextScript levelClear;
	
	private bool hasLost;
	private bool hasWon;
	/// <summary>
	/// True while the goal card is on screen; Update holds back the whole start of play until
	/// Time.time passes closeInfoTime.
	/// </summary>
	private bool drawGUILevelGoalInfo;	
	/// <summary>
	/// Absolute Time.time at which the goal card closes, always set to 2.5 seconds after the card
	/// opens.
	/// </summary>
	private float closeInfoTime;	
	
	public ComboScript combo;
	public ComboBarScript comboBar;
	public Transform comboSourcePosition;
	public AlienScript alien;	
	public GUILevelCompleteScript guiLevelComplete;	
	public GUITutorialScript guiTutorial;
	public GUIPauseScript guiPause;
	public GUILevelGoalsScript guiLevelGoals;
	
	/// <summary>
	/// Two pause menus exist; Start copies one into guiPause according to Settings.isGameUnlocked,
	/// and setPause only ever uses guiPause.
	/// </summary>
	public GUIPauseScript guiPauseNormal;
	public GUIPauseScript guiPauseFullGame;
	
	/// <summary>
	/// Set by the GotPet message during play; completeLevel uses it to mark the level's challenge
	/// and count pets in StatList[1].
	/// </summary>
	public bool hasGotPet;
	
	public Text3D hudTime;	
	/// <summary>
	/// Seconds of active play, counted only after the goal card closes and only while Update gets
	/// past its early returns; it drives the HUD clock, the time bonus and the timestamps of
	/// recorded actions.
	/// </summary>
	private float time;
	
	/// <summary>
	/// Ceiling of the score multiplier from speed; completeLevel lowers it linearly as time
	/// approaches the level's maxTime.
	/// </summary>
	private int maxTimeBonus = 10;
	
	public TextAsset XmlGameData;
	public bool isRecording;
	/// <summary>
	/// In data-driven mode the cannon, preview and hold are fed from actionList instead of player
	/// play, and ballRelocated does not load the next cannon ball.
	/// </summary>
	public bool isDataDriven;
	/// <summary>
	/// Replay queue loaded from XmlGameData; Update consumes it from index 0 onward.
	/// </summary>
	private List<ActionNode> actionList;
	
	private bool hasPushedButton;
	
	/// <summary>
	/// While true, Update returns at once; CloseTutorial clears it and opens the goal card.
	/// </summary>
	private bool isTutorialOpen;
	
	// Use this for initialization
	void Start () 
	{			
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		// Ball size scales inversely with the matrix width, so the board keeps the same overall
		// width: a matrix twice minMatrixWidth wide gives balls half of minBallSize.
		gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;
		
		Dictionary<String, String> dict = new Dictionary<String, String>();
        dict.Add("enterScene", "true");
        // Logs an analytics event recording scene entry for this level name.
        FlurryAndroid.logEvent("SinglePlayerModeScene - Level: " + gameSetup.currentLevelName, dict, false);	
		
		Resources.UnloadUnusedAssets();
		
		FlurryAndroid.destroyBanner();
		
		// The platform GUI is optional; when no MainGUI object exists, platformGUI stays null and
		// completeLevel skips both the leaderboard submission and saveClassicGameData.
		GameObject pGUI = GameObject.FindGameObjectWithTag("MainGUI");
		if( pGUI == null )
		{
			platformGUI = null;
		}
		else
		{
			platformGUI = pGUI.GetComponent<PlatformGUI>();
		}	
		
		// Time.timeScale is global in Unity, so it is reset here in case an earlier pause left it
		// changed.
		Time.timeScale = 1.0f;			   
		
		AudioManager.stopAllSFX();			
		AudioManager.stopAllMusic();
		
		initGame();
		score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);
		combo.GetComponent<ComboScript>().setMultiplier(1);
		
		// Input stays off until Update closes the goal card, so no shot can be fired while the
		// tutorial or goal card is up.
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
		P1PauseButton.isActive = false;								
		
		time = 0;
		hudTime.setValue((int)time);			
		
		if (gameSetup.GetComponent<Settings>().isGameUnlocked)
		{
			guiPause = guiPauseNormal;
		}
		else
		{			
			guiPause = guiPauseFullGame;
		}
		
		if ( isLevel )
		{	
			Camera.mainCamera.GetComponent<GUILevelEditorScript>().loadLevel(this, gameSetup.currentLevelName);
			// currentWorld is 1-based, so world 1 loads texture bg0.
			GameObject.FindGameObjectWithTag("Background").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Backgrounds/bg" + (gameSetup.currentWorld - 1)) as Texture2D);
		}
		
		// A level with no tutorial pages goes straight to the goal card; otherwise the tutorial
		// opens and CloseTutorial later opens the same card.
		if ( tutorialPageList.Count == 0 )
		{									
			drawGUILevelGoalInfo = true;
			closeInfoTime = Time.time + 2.5f;
											
			guiLevelGoals.gameObject.SetActiveRecursively( true );
			
			if ( isBossLevel )
			{
				guiLevelGoals.init("Defeat the Boss");
			}
			else
			{
				guiLevelGoals.init("Clear all the balls");
			}				
		}
		else
		{
			isTutorialOpen = true;
			guiTutorial.gameObject.SetActiveRecursively( true );
			guiTutorial.init(tutorialPageList);
			if (!gameSetup.GetComponent<Settings>().isGameUnlocked)
			{
				FlurryAndroid.showBanner("SINGLE_PLAYER_TUTORIAL", FlurryAdPlacement.CENTER);
			}
		}
		
		if ( defeatLine != null )
		{
			defeatLine.Play("IdleBlue");
		}
		
		if ( isDataDriven )
		{
			// The XML text is parsed once at scene start; Update treats the resulting list as
			// time-ordered from its head.
			actionList = GetComponent<SerializeGameScript>().loadActionList( XmlGameData.text );
		}
	}
	
	// Update is called once per frame
	void Update () 
	{		
		// Nothing runs after a win, a loss or while the tutorial is open, so the play clock and
		// the replay both freeze in those states.
		if ( isGameOver || isClear || isTutorialOpen )
		{
			return;
		}
		
		// This block runs exactly once per goal card: on the frame the deadline passes it starts
		// play and falls through to the rest of Update in that same frame.
		if ( drawGUILevelGoalInfo )
		{
			if ( Time.time > closeInfoTime )
			{
				drawGUILevelGoalInfo = false;
				
				calculateLevelBallColorList();
				P1Preview.setRandomPreviewColorAndType();
				// The matrix width is taken from the first matrix name of the first spawner only;
				// with no spawners the value set up earlier is kept.
				if ( spawnerList.Count > 0 )
				{
					gameSetup.matrixWidth = GameManagerScript.getMatrixWidth(spawnerList[0].GetComponent<SpawnerScript>().matrixNameArray[0]);
				}
				// A regular first ball gets a random cannon ball; any other type is created
				// directly with the EYE_YELLOW color.
				if ( firstBallType == BallScript.BallType.REGULAR_BALL )
				{
					P1Cannon.GetComponent<CannonScript>().setNewBall();
				}
				else
				{
					P1Cannon.GetComponent<CannonScript>().createBall(BallScript.BallColor.EYE_YELLOW, firstBallType, 1, false, 0);
				}			
								
				P1Cannon.GetComponent<CannonControlScript>().enabled = true;
				P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
				P1Hold.GetComponent<HoldScript>().enabled = true;
				P1PauseButton.isActive = true;
				
				// Obstacles, attach points and bosses receive a SetActive(true) message, and any
				// object without a handler ignores it because of DontRequireReceiver.
				GameObject[] obsts = GameObject.FindGameObjectsWithTag("Obstacle");			
				for (int i = 0; i < obsts.Length; ++i)
				{					
					obsts[i].SendMessage("SetActive", true, SendMessageOptions.DontRequireReceiver);				
				}				
				
				foreach ( GameObject attachPoint in attachPointList )
				{					
					attachPoint.SendMessage("SetActive", true, SendMessageOptions.DontRequireReceiver);												
				}		
				
				foreach ( BossScript boss in bossList )
				{					
					boss.SendMessage("SetActive", true, SendMessageOptions.DontRequireReceiver);												
				}		
				
				foreach ( GameObject spawner in spawnerList )
				{					
					spawner.GetComponent<SpawnerScript>().isStopped = false;
				}
						
				guiLevelGoals.gameObject.SetActiveRecursively( false );
				
				// Boss levels always use the BOSS track; other levels choose INGAME or INGAME_DOS
				// with equal chance, and the track is looped.
				string musickey = string.Empty;		
				if ( isBossLevel )
				{		
					musickey = "BOSS";			
				}
				else if ( UnityEngine.Random.Range(0f,1f) < 0.5f )
				{
					musickey = "INGAME";											
				}
				else
				{
					musickey = "INGAME_DOS";
				}
				
				AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/" + musickey) as AudioClip, true);								
			}
			else
			{
				// Until the card closes, the pause button and the play clock are not processed at
				// all.
				return;		
			}
		}		
		
		if (P1PauseButton.Pressed)
		{	
            setPause(true);
        }        
		
		time += Time.deltaTime;		
		// The HUD shows whole seconds, truncated, so 12.9 seconds displays as 12.
		hudTime.setValue((int)time);
		
		// Each frame runs every queued action whose time the clock has passed, in list order; an
		// action whose time has not passed also holds back every action behind it. For example,
		// with entries at 1.0 and 1.2 and a clock of 1.25, both run in one frame.
		if ( isDataDriven && actionList.Count > 0 )
		{
			ActionNode action = actionList[0];
			while ( time > action.time )
			{
				switch( action.actionNodeType )
				{
				case ActionNodeType.CANNON_SHOT:
					P1Cannon.GetComponent<CannonScript>().shootBall(action.direction);
					break;
				case ActionNodeType.CANNON_BALL:
					P1Cannon.GetComponent<CannonScript>().createBall(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
					break;	  
				case ActionNodeType.PREVIEW_BALL:
					P1Preview.GetComponent<PreviewScript>().setPreviewColorAndType(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
					break;
				case ActionNodeType.HOLD_BALL:
					P1Hold.GetComponent<HoldScript>().setHoldBall(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
					break;					
				}
				
				// Entries are removed after running; NEW_LINE and any other type not matched above
				// are removed without any effect here. The break stops the loop before it reads
				// index 0 of an empty list.
				actionList.RemoveAt(0);
				if ( actionList.Count == 0 )
				{
					break;
				}
				action = actionList[0];
			}			
		}
		
	}
		
	void OnGUI()
	{
	}	
	
	/// <summary>
	/// Runs the base setup, then allows the cannon to shoot.
	/// </summary>
	public override void initGame()
	{
		base.initGame();
		P1Cannon.GetComponent<CannonScript>().canShoot = true;					
	}

	
	/// <summary>
	/// Stops play after a loss: it disables the controls and preview, silences the music,
	/// deactivates the board objects, shows the lose text and the alien's Lose animation, then
	/// opens the result screen 2.5 seconds later.
	/// </summary>
	public override void gameOver(MatrixScript matrix)
	{			
		// Returns at once if isGameOver is already set, so a second call does nothing.
		if ( isGameOver )
		{
			return;
		}
		
		base.gameOver(matrix);
						
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
		P1Preview.enabled = false;	

		comboBar.isActive = false;

		AudioManager.stopAllMusic();
		
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/30_levelLost") as AudioClip, false);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);
		
        GameObject[] obsts = GameObject.FindGameObjectsWithTag("Obstacle");			
		for (int i = 0; i < obsts.Length; ++i)
		{					
			obsts[i].SendMessage("SetActive", false, SendMessageOptions.DontRequireReceiver);				
		}		
		
		foreach ( GameObject spawner in spawnerList )
		{			
			spawner.GetComponent<SpawnerScript>().isStopped = true;
		}		
		
		foreach ( GameObject attachPoint in attachPointList )
		{					
			attachPoint.SendMessage("SetActive", false, SendMessageOptions.DontRequireReceiver);												
		}	
		
		foreach ( BossScript boss in bossList )
		{					
			boss.SendMessage("SetActive", false, SendMessageOptions.DontRequireReceiver);												
		}	
			
		levelClear.renderer.enabled = true;
		levelClear.init("youLose", false);
		alien.playAnimation("Lose", "Idle", 0);		
		// A loss copies the level-unlock flag from hasToUnlockPrevGame, the same value
		// completeLevel uses for a replayed level that already has a score.
		gameSetup.hasToUnlockLevels = gameSetup.hasToUnlockPrevGame;
		
		// The coroutine is started by name, the form that StopCoroutine("loseLevel") can stop.
		StartCoroutine("loseLevel");
	}	
	
	/// <summary>
	/// Called after a shot ball settles. It checks for a win, reloads the cannon, tells the
	/// matrix's parent to count a shot, and switches the danger warning on or off.
	/// </summary>
	public override void ballRelocated(GameObject matrix)
	{
		// The LevelComplete message reaches this component's own LevelComplete method.
		if ( checkIsLevelComplete() )
		{			
			SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);			
		}
		else if( !isDataDriven )
		{
			// In data-driven mode the replay's CANNON_BALL actions load the cannon instead.
			P1Cannon.GetComponent<CannonScript>().setNewBall();								
		}		
		
		if ( matrix != null )
		{
			// The shot counter lives on the parent of the matrix that received the ball.
			matrix.transform.parent.SendMessage("incNumShot", SendMessageOptions.DontRequireReceiver);
		}

		calculateLevelBallColorList();
		
		// close ends as the smallest value, across attach points, of the matrix y minus
		// getLastBallPositionY, but never above 15; with no attach points it stays 15.
		float close = 15.0f;
		foreach( GameObject attachPoint in attachPointList )
		{
			float diff = attachPoint.GetComponent<AttachPointScript>().matrix.transform.position.y - attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getLastBallPositionY();
			if ( diff < close )
			{
				close = diff;
			}
		}		
		
		// The warning turns on when that gap is within 2.5 of the defeat line's y; for example, a
		// gap of 4 with the line at y 2 gives 2, which is below 2.5, so the alien plays "Affraid"
		// and the line turns red.
		if ( close - defeatLine.transform.position.y < 2.5 )
		{
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/580_animacionMiedo") as AudioClip, false);
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/270_barraRoja") as AudioClip, false);
			alien.playAnimation("Affraid", string.Empty, 0);
			defeatLine.Play("IdleRed");	
		}
		else
		{
			alien.playAnimation("Idle", string.Empty, 0);
			defeatLine.Play("IdleBlue");	
		}

		// Every relocation ends with all matrix balls on the InactiveBall layer.
		clearBallLayers();
	}
	
	/// <summary>
	/// Shows the result screen for a loss after the 2.5 second lose animation.
	/// </summary>
	IEnumerator loseLevel()
	{					 				
		yield return new WaitForSeconds(2.5f);	
		
		// currentWorld and currentLevel are 1-based, hence the minus one on both array indices.
		bool levelPet = gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].hasPet;
												
		guiLevelComplete.gameObject.SetActiveRecursively(true);
		guiLevelComplete.currentModeSceneName = "SinglePlayerModeScene";
		// A loss always reports a time bonus of 1, zero stars and no pet gained; only the combo,
		// the two score parts and whether the level has a pet come from play.
		guiLevelComplete.init(P1MaxCombo,
							  P1PoppedBallsScore,
							  P1DroppedBallsScore,
							  1f,
							  0,
							  false,
							  levelPet,
							  false);
		
		if (!gameSetup.GetComponent<Settings>().isGameUnlocked)
		{
			FlurryAndroid.showBanner("SINGLE_PLAYER_ENDLEVEL", FlurryAdPlacement.BOTTOM);
		}
	}
	
	/// <summary>
	/// Win path: isClear makes Update return early from the next frame, then the board and controls
	/// are stopped much as in gameOver and completeLevel runs after 2.5 seconds.
	/// </summary>
	public void LevelComplete()
	{
		isClear = true;
		
		AudioManager.stopAllMusic();
		
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);
		
        GameObject[] obsts = GameObject.FindGameObjectsWithTag("Obstacle");			
		for (int i = 0; i < obsts.Length; ++i)
		{					
			obsts[i].SendMessage("SetActive", false, SendMessageOptions.DontRequireReceiver);				
		}			

		foreach ( GameObject spawner in spawnerList )
		{			
			spawner.GetComponent<SpawnerScript>().isStopped = true;
		}
		
		foreach ( GameObject attachPoint in attachPointList )
		{					
			attachPoint.SendMessage("SetActive", false, SendMessageOptions.DontRequireReceiver);												
		}		
		
		foreach ( BossScript boss in bossList )
		{					
			boss.SendMessage("SetActive", false, SendMessageOptions.DontRequireReceiver);												
		}
		
		levelClear.renderer.enabled = true;
		levelClear.init("levelClear", false);
		
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
		P1Preview.enabled = false;	

		comboBar.isActive = false;	
		
		StartCoroutine("completeLevel");		
	}
	
	/// <summary>
	/// Scores a win, updates saved progress and statistics, unlocks the next world after the last
	/// level of a world, and opens the result screen.
	/// </summary>
	IEnumerator completeLevel()
	{
		yield return new WaitForSeconds(2.5f);							
		
		// StatList[5] holds the best max combo, which is written and saved only when this run
		// beats it.
		if ( P1MaxCombo > gameSetup.GetComponent<Settings>().StatList[5].Value )
		{			
			gameSetup.GetComponent<Settings>().StatList[5].Value = P1MaxCombo;
			Settings.SaveSettings();
		}
		
		// A stored score of 0 marks a level without a recorded score, so clearing it sets both
		// unlock flags.
		if ( gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score == 0 )
		{
			gameSetup.hasToUnlockLevels = true;
			gameSetup.hasToUnlockPrevGame = true;
		}
		else
		{
			gameSetup.hasToUnlockLevels = gameSetup.hasToUnlockPrevGame;			
		}
	
		int totalscore = P1PoppedBallsScore + P1DroppedBallsScore;				
		
		// Example: with maxTime 120 and time 30, the bonus is 10 - 30/120 * 10 = 7.5. Any time of
		// 108 seconds or more would give a bonus below 1, so it is held at 1.
		float timeBonus = maxTimeBonus - time / gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].maxTime * maxTimeBonus;
		if ( timeBonus < 1 )
		{
			timeBonus = 1;
		}
		// The bonus is rounded to two decimals, so 7.4583 becomes 7.46.
		timeBonus = Mathf.Round(timeBonus * 100) / 100;
		
		// The product is truncated, so a base score of 1000 with a 7.46 bonus gives 7460.
		totalscore = (int)(totalscore * timeBonus);

		if ( platformGUI != null )
		{
			// Every win submits its score to the level's leaderboard when the platform GUI is
			// present, even when the run does not beat the saved score.
			StartCoroutine( platformGUI.SetScore( gameSetup.SPLeaderBoardIDs[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1], totalscore ));
		}
		
		// One star is the minimum, and each threshold is checked on its own; with score2stars 5000
		// and score3stars 8000, a score of 7460 earns 2 stars.
		int numStars = 1;
		if ( totalscore >= gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score2stars )
		{
			numStars = 2;
		}
		if ( totalscore >= gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score3stars )
		{
			numStars = 3;
		}
		
		bool levelPet = gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].hasPet;
		
		// Stars, score and time are saved only when this run beats the stored score, so a weaker
		// replay leaves the record unchanged.
		if ( totalscore > gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score )
		{			
			gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].stars = numStars;		
			gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score = totalscore;
			gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].time = time;
			// Once a level's challenge flag is true it is never set back, and StatList[1] is
			// counted only the first time a pet is won on a record run.
			if (!gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].challenge)
			{
				if ( hasGotPet )
				{					
					gameSetup.GetComponent<Settings>().StatList[1].Value++;
					Settings.SaveSettings();
				}
				gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].challenge = hasGotPet;
			}
			
			gameSetup.GetComponent<SaveAndLoad>().Save();
		}
		
		// Level 11 closes a world; below world 10 it unlocks level 0 of the next world, since
		// currentWorld is 1-based and so already indexes the following row.
		if ( gameSetup.currentLevel == 11 )
		{
			gameSetup.lastUnlockedWorld = gameSetup.currentWorld;
			if (gameSetup.currentWorld < 10)
			{
				gameSetup.levelInfo[gameSetup.currentWorld, 0].unlocked = true;
				gameSetup.spaceTrekCleared[gameSetup.currentWorld - 1].unlocked = true;
			}
			gameSetup.GetComponent<SaveAndLoad>().Save();
			
			gameSetup.GetComponent<Settings>().StatList[0].Value = gameSetup.lastUnlockedWorld;
			Settings.SaveSettings();
			EtceteraAndroid.askForReviewNow("Do you like Klopex Galactic Bubble?", "If you enjoyed it, please rate it positively.", "com.CALRIRIA.KlopexGalacticBubble", false);
		}
		else if ( gameSetup.GetComponent<Settings>().StatList[10].Value > 900 && !gameSetup.GetComponent<Settings>().isGameUnlocked && gameSetup.lastUnlockedWorld == 2 )
		{
			// Outside a world's last level, the review prompt shows only when StatList[10] exceeds
			// 900, the game is not unlocked and the last unlocked world is 2.
			EtceteraAndroid.askForReviewNow("Do you like Klopex Galactic Bubble?", "If you enjoyed it, please rate it positively.", "market://details?id=com.CALRIRIA.KlopexGalacticBubble", false);
		}		

		guiLevelComplete.gameObject.SetActiveRecursively(true);
		guiLevelComplete.currentModeSceneName = "SinglePlayerModeScene";
		guiLevelComplete.init(P1MaxCombo,
							  P1PoppedBallsScore,
							  P1DroppedBallsScore,
							  timeBonus,
							  numStars,
							  hasGotPet,
							  levelPet,
							  true);				
		
		// Replays are not saved again as classic game data, and saving needs the platform GUI.
		if ( !isDataDriven && platformGUI != null )
		{				
			GetComponent<SerializeGameScript>().saveClassicGameData(platformGUI, "SinglePlayer_" + gameSetup.currentLevelName, (int)time);	
		}
		
		if (!gameSetup.GetComponent<Settings>().isGameUnlocked)
		{
			FlurryAndroid.showBanner("SINGLE_PLAYER_ENDLEVEL", FlurryAdPlacement.BOTTOM);
		}
	}			
	
	/// <summary>
	/// Adds the points from popped balls both to the popped total used in final scoring and to the
	/// animated HUD score.
	/// </summary>
	public void AddPoppedScore(MatrixScore matrixScore)
	{		
		P1PoppedBallsScore += matrixScore.score;
		score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);				
	}
	
	public void AddDroppedScore(MatrixScore matrixScore)
	{		
		P1DroppedBallsScore += matrixScore.score;
		score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);				
	}
	
	/// <summary>
	/// Raises the combo multiplier by the reported amount and keeps the highest multiplier reached
	/// in P1MaxCombo for the result screen and StatList[5].
	/// </summary>
	public void AddComboMultiplier(MatrixScore matrixScore)
	{		
		combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
		if ( combo.GetComponent<ComboScript>().multiplier > P1MaxCombo )
		{
			P1MaxCombo = combo.GetComponent<ComboScript>().multiplier;
		}
	}
	
	/// <summary>
	/// Moves the matrix's parent, along with everything under it, down by one world unit.
	/// </summary>
	public void MatrixFall( GameObject matrix )
	{		
		matrix.transform.parent.transform.position += new Vector3(0, -1f, 0);		
	}	
	
	/// <summary>
	/// Each new attach point's matrix is wired to this scene's combo, combo bar, combo source
	/// position and alien, so every matrix reports to the same HUD.
	/// </summary>
	public override void addAttachPoint(GameObject attachPoint)
	{
		base.addAttachPoint(attachPoint);
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().combo = combo;
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboBar = comboBar;
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboSourcePosition = comboSourcePosition;	
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().alien = alien;	
	}
	
	public override void addSpawner(GameObject spawner)
	{
		base.addSpawner(spawner);
	}
	
	/// <summary>
	/// Any boss marks the level as a boss level, which changes the goal text and the music.
	/// </summary>
	public override void addBoss(GameObject boss)
	{				
		isBossLevel = true;
		
		BossScript bossEntity = null;
		// If several children are tagged BossEntity, the last one found is used.
		foreach ( Transform bossChild in boss.GetComponentsInChildren<Transform>() )
		{
			if ( bossChild.tag == "BossEntity" )
			{
				bossEntity = bossChild.GetComponent<BossScript>();
			}
		}
		
		base.addBoss(boss);
		bossList.Add(bossEntity);
		
		// The boss's own attach points go into the boss's list and not into attachPointList, and
		// are wired to the same HUD objects as ordinary matrices.
		foreach ( Transform bossChild in boss.GetComponentsInChildren<Transform>() )
		{
			if ( bossChild.tag == "AttachPoint" )
			{
				bossEntity.attachPointList.Add(bossChild.GetComponent<AttachPointScript>());
				bossChild.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().combo = combo;
				bossChild.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboBar = comboBar;
				bossChild.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboSourcePosition = comboSourcePosition;
				bossChild.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().alien = alien;
			}
		}
	}
	
	/// <summary>
	/// Special balls are queued on the preview, which hands them out as upcoming balls.
	/// </summary>
	public override void addSpecialBall(SpecialBallInfo ball)
	{
		P1Preview.specialBallList.Add(ball);
	}	
	
	public void GotPet()
	{
		hasGotPet = true;	
	}

	/// <summary>
	/// Hides the tutorial and starts the same 2.5 second goal card that Start shows for levels
	/// without a tutorial.
	/// </summary>
	public void CloseTutorial()
	{
		isTutorialOpen = false;
		guiTutorial.gameObject.SetActiveRecursively( false );
			
		drawGUILevelGoalInfo = true;
		closeInfoTime = Time.time + 2.5f;
										
		guiLevelGoals.gameObject.SetActiveRecursively( true );
		
		if ( isBossLevel )
		{
			guiLevelGoals.init("Defeat the Boss");
		}
		else
		{
			guiLevelGoals.init("Clear all the balls");
		}			
		
		FlurryAndroid.destroyBanner();
	}	
	
	/// <summary>
	/// A real shot resets the run of skipped shots.
	/// </summary>
	public void Shoot()
	{
		numSkippedShots = 0;
	}	

	public void ShotSkipped()
	{
		numSkippedShots++;
		// The count is not reset here, so every skip from the second onward starts another delayed
		// alien "Time" animation until Shoot resets it.
		if ( numSkippedShots >= 2 )
		{
			StartCoroutine(PlayTimeAnimation());
		}
	}
	
	IEnumerator PlayTimeAnimation()
	{					 				
		yield return new WaitForSeconds(1f);
		alien.playAnimation("Time", string.Empty, 0);		
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/560_animacionReloj") as AudioClip, false);
	}
	
	/// <summary>
	/// Besides the base pause, it shows or hides the pause menu, sets where its exit goes, and
	/// turns the cannon and hold input off during the pause.
	/// </summary>
	public override void setPause( bool pause )
	{
		base.setPause(pause);
		guiPause.gameObject.SetActiveRecursively(pause);
		guiPause.modeSceneName = "SinglePlayerModeScene";
		// Story mode exits to the current world's scene, for example World3; otherwise the exit
		// goes to the main front end.
		if ( gameSetup.isStoryMode )
		{
			guiPause.exitSceneName = "World" + gameSetup.currentWorld;
		}
		else
		{
			guiPause.exitSceneName = "MainSceneFrontEnd";
		}
		
		P1Cannon.GetComponent<CannonControlScript>().enabled = !pause;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
		P1Hold.GetComponent<HoldScript>().enabled = !pause;
		P1PauseButton.setIdle();
		
		if (!gameSetup.GetComponent<Settings>().isGameUnlocked)
		{
			if( pause )
			{
				FlurryAndroid.showBanner("SINGLE_PLAYER_PAUSE", FlurryAdPlacement.CENTER);
			}
			else
			{
				FlurryAndroid.destroyBanner();
			}
		}
	}	
	
	/// <summary>
	/// For each matrix, including the boss matrices, the world point is converted to a matrix cell
	/// and the balls adjacent to that cell are moved to the Ball layer.
	/// </summary>
	public override void checkBallLayers(Vector3 worldpos)
	{
		foreach( GameObject attachPoint in attachPointList )
		{
			GameObject matrix = attachPoint.GetComponent<AttachPointScript>().matrix;	
			int i = (int)Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
			int j = (int)Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;
			
			List<GameObject> adj = matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(i, j);
			foreach( GameObject go in adj )
			{
				go.layer = LayerMask.NameToLayer("Ball");
			}
		}
		
		foreach( BossScript boss in bossList )
		{						
			foreach ( AttachPointScript attachPoint in boss.attachPointList )
			{
				GameObject matrix = attachPoint.GetComponent<AttachPointScript>().matrix;	
				int i = (int)Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
				int j = (int)Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;
				
				List<GameObject> adj = matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(i, j);
				foreach( GameObject go in adj )
				{
					go.layer = LayerMask.NameToLayer("Ball");
				}
			}
		}
	}
	
	/// <summary>
	/// Moves every ball of every matrix, including the boss matrices, to the InactiveBall layer,
	/// undoing checkBallLayers.
	/// </summary>
	public override void clearBallLayers()
	{
		foreach( GameObject attachPoint in attachPointList )
		{
			GameObject matrix = attachPoint.GetComponent<AttachPointScript>().matrix;	
			
			List<GameObject> matrixBall = matrix.GetComponent<MatrixScript>().getMatrixBallList();
			foreach( GameObject matrixball in matrixBall )
			{
				matrixball.layer = LayerMask.NameToLayer("InactiveBall");
			}			
		}		
		
		foreach( BossScript boss in bossList )
		{						
			foreach ( AttachPointScript attachPoint in boss.attachPointList )
			{
				GameObject matrix = attachPoint.GetComponent<AttachPointScript>().matrix;	
				
				List<GameObject> matrixBall = matrix.GetComponent<MatrixScript>().getMatrixBallList();
				foreach( GameObject matrixball in matrixBall )
				{
					matrixball.layer = LayerMask.NameToLayer("InactiveBall");
				}			
			}
		}		
	}		
	
	/// <summary>
	/// Records a shot with its direction, stamped with the current play time, the value Update
	/// compares against during replay.
	/// </summary>
	public void ShootBall(Vector2 direction)
	{
		ActionNode actionNode = new ActionNode(ActionNodeType.CANNON_SHOT);
		actionNode.time = time;
		actionNode.direction = direction;
		GetComponent<SerializeGameScript>().addNewAction(actionNode);
	}

	public void CannonBall(BallScript.BallColor color)
	{
		ActionNode actionNode = new ActionNode(ActionNodeType.CANNON_BALL);
		actionNode.time = time;
		actionNode.color = color;
		GetComponent<SerializeGameScript>().addNewAction(actionNode);
	}
	
	public void PreviewBall(BallScript.BallColor color)
	{
		ActionNode actionNode = new ActionNode(ActionNodeType.PREVIEW_BALL);
		actionNode.time = time;
		actionNode.color = color;
		GetComponent<SerializeGameScript>().addNewAction(actionNode);	
	}
	
	public void HoldBall(BallScript.BallColor color)
	{
		ActionNode actionNode = new ActionNode(ActionNodeType.HOLD_BALL);
		actionNode.time = time;
		actionNode.color = color;
		GetComponent<SerializeGameScript>().addNewAction(actionNode);
	}
	
	/// <summary>
	/// Records a new ball line; Update's replay has no case for NEW_LINE and drops such entries.
	/// </summary>
	public void NewLine(BallInfo[] matrixInfo)
	{
		ActionNode actionNode = new ActionNode(ActionNodeType.NEW_LINE);
		actionNode.time = time;		
		actionNode.matrixInfo = matrixInfo;		
		GetComponent<SerializeGameScript>().addNewAction(actionNode);
	}
}
