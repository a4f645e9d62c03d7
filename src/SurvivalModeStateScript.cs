/*
 * Runs one single-player survival round, in story mode or endless mode. Start sizes and fills the
 * ball matrix, either at random or from recorded XML data, and keeps the controls off while a
 * goals panel or tutorial is shown. Update turns the controls on once the panel closes, then
 * counts elapsed seconds and, in data-driven mode, replays recorded actions when their time comes.
 * Matrix and cannon callbacks update score, combo and ball layers, and record timestamped actions
 * through SerializeGameScript. gameOver saves the survival time and picks win or loss, and
 * exitScene later stores stats, stars and leaderboard scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SurvivalModeStateScript : GameStateScript {

    private GameManagerScript gameManager;

    public GameObject matrix;
    public GameObject score;
    public GameObject combo;
    public ComboBarScript comboBar;
    public GameObject ceil;
    public Transform P1Cannon;
    public Transform P1Hold;
    public PreviewScript P1Preview;
    public DynamicTextScript levelClear;

	public GameObject dynamicComboPrefab;

    public Text3D hudTime;
    /// <summary>
    /// Elapsed play seconds. It advances only after the goals panel closes, and stops while the
    /// tutorial is open or after game over. It drives the HUD, the recorded action timestamps,
    /// replay dispatch and the saved time.
    /// </summary>
    private float time;

    public AlienScript alien;

    /// <summary>
    /// The three targets are copied from gameSetup in Start and are all checked in gameOver. A zero
    /// target is left out of the goal text and is always met, because time, combo and score start
    /// at zero.
    /// </summary>
    public float targetTime;
    public float targetScore;
    public float targetCombo;
    public bool isStoryMode;

    public GUILevelCompleteScript guiLevelComplete;
    public GUIPauseScript guiPause;
    public GUILevelGoalsScript guiLevelGoals;
    public GUIPauseScript guiPauseNormal;
    public GUIPauseScript guiPauseFullGame;

    /// <summary>
    /// Built once in Start and reused by CloseTutorial, so the goals panel shows the same text
    /// after the tutorial.
    /// </summary>
    private string goalText = string.Empty;
    private bool drawGUILevelGoalInfo;
    /// <summary>
    /// A Time.time deadline that Update compares against to close the goals panel and start play.
    /// </summary>
    private float closeInfoTime;

    public TextAsset XmlGameData;
    public bool isDataDriven;
    /// <summary>
    /// Recorded actions loaded from XML, consumed from the front by Update; only used when
    /// isDataDriven is set.
    /// </summary>
    private List<ActionNode> actionList;

    public GUITutorialScript guiTutorial;
    /// <summary>
    /// While set, Update returns at once; CloseTutorial clears it.
    /// </summary>
    private bool isTutorialOpen;


    // Use this for initialization
    void Start () {
        // The GameSetup and GameManager tagged objects must exist, since GetComponent is called on
        // the lookup result without a null check.
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
        
        // The analytics event name holds the world and level in story mode, and the width and
        // color count otherwise.
        string enterID;
        if (gameSetup.isStoryMode) {
            enterID = "SurvivalModeScene - Level: " + gameSetup.currentWorld + "-" + gameSetup.currentLevel;
        } else {
            enterID = "SurvivalModeScene - Mode: " + gameSetup.matrixWidth + "-" + gameSetup.numBallColors;
        }

        Dictionary<string, string> tempDict = new Dictionary<string, string>();
        tempDict.Add("enterScene", "true");
        FlurryAndroid.logEvent(enterID, tempDict, false);

        Resources.UnloadUnusedAssets();
        FlurryAndroid.destroyBanner();
        // The MainGUI object is optional; when it is absent platformGUI is null and the
        // leaderboard submission in exitScene is skipped.
        platformGUI = GameObject.FindGameObjectWithTag("MainGUI") == null ? null : GameObject.FindGameObjectWithTag("MainGUI").GetComponent<PlatformGUI>();
        Time.timeScale = 1;
        AudioManager.stopAllSFX();
        AudioManager.stopAllMusic();

        // Ball size shrinks in proportion as the matrix widens, so the row keeps the width of
        // minMatrixWidth balls at minBallSize. For example, a matrix twice minMatrixWidth wide
        // gets balls half of minBallSize.
        gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;

        isStoryMode = gameSetup.isStoryMode;
        targetTime = gameSetup.survivalTargetTime;
        targetScore = gameSetup.survivalTargetScore;
        targetCombo = gameSetup.survivalTargetCombo;

        score.GetComponent<DynamicScore>().setScore(0);
        combo.GetComponent<ComboScript>().setMultiplier(1);

        guiPause = gameSetup.GetComponent<Settings>().isGameUnlocked ? guiPauseNormal : guiPauseFullGame;

        // Shooting, hold and pause stay off until Update closes the goals panel.
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;
        P1PauseButton.isActive = false;


        /////////
        /// Setup MatrixLogicArray
        /////////
        List<BallScript.BallColor> ballColorList = new List<BallScript.BallColor>();
        // Uses the first numBallColors values of BallColor, cast from 0 up to numBallColors - 1.
        for (int i=0; i < gameSetup.numBallColors; i++)
            ballColorList.Add((BallScript.BallColor)i);

        matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
        matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
        matrix.GetComponent<MatrixScript>().randomBallColorList = ballColorList;

        // Data-driven mode rebuilds the starting matrix and action list from the same XML.
        // Otherwise a random matrix is generated and passed to addInitialMatrix so the session can
        // be recorded.
        if (isDataDriven) {
            actionList = GetComponent<SerializeGameScript>().loadActionList(XmlGameData.text);
            BallInfo[,] m = GetComponent<SerializeGameScript>().loadInitialMatrixInfo(XmlGameData.text);
            matrix.GetComponent<MatrixScript>().generateMatrixFromArray(m);

        } else {
            BallInfo[,] matrixArray = matrix.GetComponent<MatrixScript>().getRandomMatrixArray(5);
            matrix.GetComponent<MatrixScript>().generateMatrixFromArray(matrixArray);

            GetComponent<SerializeGameScript>().addInitialMatrix(matrixArray);
        }

        matrix.GetComponent<MatrixScript>().isInitialized = true;

 
        //Load the corresponding background
        GameObject.FindGameObjectWithTag("Background").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Backgrounds/bg" + (gameSetup.currentWorld - 1)) as Texture2D);

		defeatLine.Play("IdleBlue",false,false,0);
        time = 0;
        hudTime.setValue((int)time);

        // Only non-zero targets get a line. The combo line has no trailing newline, so it should
        // stay last.
        if (this.isStoryMode) {
            if (targetTime > 0)
                goalText += ". Last " + targetTime + " seconds\n";
            if (targetScore > 0)
                goalText += ". Get " + targetScore + " points\n";
            if (targetCombo > 0)
                goalText += ". Get a x" + targetCombo + "combo";
            // Open tutorial?
            if (gameSetup.currentWorld == 2 && gameSetup.currentLevel == 9) {
                this.tutorialPageList = new List<string>();
                tutorialPageList.Add("tuto_survival_01");
                isTutorialOpen = true;

                this.guiTutorial.gameObject.SetActiveRecursively(true);
                guiTutorial.init(tutorialPageList);
            }

            // else show goals
            else {
                this.drawGUILevelGoalInfo = true;
                this.closeInfoTime = Time.time + 2.5f;
                this.guiLevelGoals.gameObject.SetActiveRecursively(true);
                this.guiLevelGoals.init(goalText);
            }
        }
        else {
            this.goalText += "Beat the highest score";
            this.guiLevelGoals.gameObject.SetActiveRecursively(true);
            guiLevelGoals.init(goalText);
            this.drawGUILevelGoalInfo = true;
            this.closeInfoTime = Time.time + 2.5f;
            // Counts each endless-mode start in StatList[7]; the stats are not saved here.
            gameSetup.GetComponent<Settings>().StatList[7].Value += 1;
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Nothing runs after game over or while the tutorial is open, so time freezes.
        if (this.isGameOver || isTutorialOpen) return;

        // Until closeInfoTime passes, the method returns early and time does not advance. On the
        // first later frame the flag is cleared, so controls, the preview, the first cannon ball,
        // panel hiding and music all happen exactly once.
        if (this.drawGUILevelGoalInfo) {
            if (Time.time > this.closeInfoTime) {
                this.drawGUILevelGoalInfo = false;
                this.calculateLevelBallColorList();
                P1Cannon.GetComponent<CannonControlScript>().enabled = true;
                P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
                P1Hold.GetComponent<HoldScript>().enabled = true;
                P1PauseButton.isActive = true;
                P1Preview.setRandomPreviewColorAndType();
                P1Cannon.GetComponent<CannonScript>().setNewBall();
            
                this.guiLevelGoals.gameObject.SetActiveRecursively(false);
                AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/INGAME") as AudioClip, true);
            }
            else
                return;
        }
        if (this.P1PauseButton.Pressed) {
            setPause(true);
        }

        // The HUD shows whole seconds, truncated; 3.9 shows as 3.
        time += Time.deltaTime;
        hudTime.setValue((int)time);

        /// Refresh ActionList
        //
        if (isDataDriven && this.actionList.Count > 0) {
            ActionNode action = this.actionList[0];

            while (time > action.time) {
                //dispatch
                switch (action.actionNodeType) {
                    case ActionNodeType.CANNON_SHOT: {
                        P1Cannon.GetComponent<CannonScript>().shootBall(action.direction);
                        break;
                    }
                    case ActionNodeType.CANNON_BALL: {
                        P1Cannon.GetComponent<CannonScript>().createBall(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                        break;
                    }
                    case ActionNodeType.PREVIEW_BALL: {
                        P1Preview.GetComponent<PreviewScript>().setPreviewColorAndType(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                        break;
                    }
                    case ActionNodeType.HOLD_BALL: {
                        P1Hold.GetComponent<HoldScript>().setHoldBall(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                        break;
                    }
                    case ActionNodeType.NEW_LINE: {
                        matrix.GetComponent<MatrixScript>().addNewLine(action.matrixInfo);
                        break;
                    }
                }

                this.actionList.RemoveAt(0);
                if (this.actionList.Count == 0)
                    break;
                action = this.actionList[0];
            }

        }
	    
    }

    void OnGUI() {
    }

    public override void initGame () {
        base.initGame();

    }

    /// <summary>
    /// Returns immediately if the round has already ended, so repeated loss reports run the ending
    /// only once.
    /// </summary>
    public override void gameOver(MatrixScript matrix)
    {
        if (this.isGameOver)
            return;

        base.gameOver(matrix);

        /// Cannon disable
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;

        comboBar.isActive = false;

        AudioManager.stopAllMusic();

        /// Manage time
        // Time hack
        if (time > 500)
            time = 500;

        // Save time
        GetComponent<SerializeGameScript>().saveData(platformGUI, "Survival" + gameSetup.matrixWidth + "_" + gameSetup.numBallColors, (int)time);

        Debug.Log(gameSetup.matrixWidth + "_" + gameSetup.numBallColors);

        // Keeps the best survival time per width_colors entry; the entry must already exist in
        // survivalInfo.
        if (time > (int) gameSetup.survivalInfo[(gameSetup.matrixWidth + "_" + gameSetup.numBallColors)])
            gameSetup.survivalInfo[(gameSetup.matrixWidth + "_" + gameSetup.numBallColors)] = (int)time;


        /// Finish game
        // Show Message
        levelClear.renderer.enabled = true;

        int totalscore = this.P1PoppedBallsScore + this.P1DroppedBallsScore;
        // A win needs story mode and all three targets met. Endless mode always takes the lose
        // branch, shows "youLose" and calls exitScene(false).
        if (isStoryMode && time >= targetTime && P1MaxCombo >= targetCombo && totalscore >= targetScore) {
            //LEVEL COMPLETE
            AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
            AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);

            alien.playAnimation("Win3", "Idle");
            levelClear.init("levelClear", false);

            StartCoroutine(exitScene(true));

        } else {
            //YOU LOSE
            AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/30_levelLost") as AudioClip, false);
            AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);

            alien.playAnimation("Lose", "Idle");
            levelClear.init("youLose", false);

            StartCoroutine(exitScene(false));
        }

    }

    /// <summary>
    /// Waits 5 seconds so the end message and animation can play, then updates the shared setup and
    /// either shows the level-complete GUI (story) or goes back to the front end (endless).
    /// </summary>
    private IEnumerator exitScene(bool hasClearedLevel) {
        yield return new WaitForSeconds(5);

        gameSetup.hasToUnlockLevels = false;

        int totalscore = this.P1PoppedBallsScore + this.P1DroppedBallsScore;

        // StatList[4] holds the best total score and StatList[5] the best max combo; settings are
        // saved each time one of them improves.
        if (totalscore > this.gameSetup.GetComponent<Settings>().StatList[4].Value) {
            this.gameSetup.GetComponent<Settings>().StatList[4].Value = totalscore;
            Settings.SaveSettings();
        }

        if (this.P1MaxCombo > this.gameSetup.GetComponent<Settings>().StatList[5].Value) {
            this.gameSetup.GetComponent<Settings>().StatList[5].Value = this.P1MaxCombo;
            Settings.SaveSettings();    
        }

        if (this.isStoryMode) {
            int numStars = 0;
            if (hasClearedLevel) {
                // A stored score of 0 marks a first clear, which unlocks levels. On a replay, or
                // on a loss, the unlock flag just copies hasToUnlockPrevGame.
                if (gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score == 0) {
                    gameSetup.hasToUnlockLevels = true;

                    gameSetup.hasToUnlockPrevGame = true;
                } else {
                    gameSetup.hasToUnlockLevels = gameSetup.hasToUnlockPrevGame;
                }

                //Scores
                if (platformGUI != null) {
                    StartCoroutine(platformGUI.SetScore(gameSetup.SPLeaderBoardIDs[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1], totalscore));
                }

                ///
                numStars = 1;
                if (totalscore >= gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score2stars)
                    numStars = 2;
                if (totalscore >= gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score3stars)
                    numStars = 3;

                // Stars, score and time are overwritten only when this score beats the stored one,
                // so a worse replay keeps the earlier record.
                if (totalscore > gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score) {
                    gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].stars = numStars;
                    gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score = totalscore;
                    gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].time = time;
                    
                    gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].challenge = false;
                    this.gameSetup.GetComponent<SaveAndLoad>().Save();
                }
            }
            else {
                gameSetup.hasToUnlockLevels = gameSetup.hasToUnlockPrevGame;
            }

            // The level-complete GUI opens in story mode whether the level was cleared or not;
            // hasClearedLevel tells it which.
            guiLevelComplete.gameObject.SetActiveRecursively(true);
            guiLevelComplete.currentModeSceneName = "SPSurvivalModeScene";
            guiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, 1, numStars, false, false, hasClearedLevel);

            if (!gameSetup.GetComponent<Settings>().isGameUnlocked) {
                FlurryAndroid.showBanner("SINGLE_PLAYER_ENDLEVEL", FlurryAdPlacement.BOTTOM_RIGHT);
            }

        }
        else {

            //Scores
            if (platformGUI != null) {
                StartCoroutine(platformGUI.SetScore(gameSetup.SurvivalLeaderBoardIDs[(gameSetup.matrixWidth + "_" + gameSetup.numBallColors)].ToString(), totalscore));
            }

            gameSetup.hasToUnlockLevels = false;
            Application.LoadLevel("MainSceneFrontEnd");
        }


		
	}

    /// <summary>
    /// Runs after a shot ball settles. It reports the shot to the ceiling and switches the alien
    /// and defeat line to the alarm state when more than 10 lines remain. It then puts every ball
    /// on the inactive layer and, unless replaying, loads the next cannon ball.
    /// </summary>
    public override void ballRelocated(GameObject matrix)
    {
        ceil.SendMessage("incNumShot");

        int matrixLines = matrix.GetComponent<MatrixScript>().getMatrixNumLines();
	    
		if(matrixLines > 10){
            AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/580_animacionMiedo") as AudioClip, false);
            AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/270_barraRoja") as AudioClip, false);
            
			alien.playAnimation("Affraid", "Affraid");
			defeatLine.Play("IdleRed",false,false,0);
		}else{
			alien.playAnimation("Idle", "Idle");
			defeatLine.Play("IdleBlue",false,false,0);
		}

        this.clearBallLayers();

        // In data-driven mode the next ball comes from recorded CANNON_BALL actions instead.
        if (!isDataDriven)
            P1Cannon.GetComponent<CannonScript>().setNewBall();
    }

    /// <summary>
    /// Adds a random line without checking isDataDriven, unlike MatrixFall.
    /// </summary>
    public void generateNewMatrixLine() {
        matrix.GetComponent<MatrixScript>().addNewRandomLine();
    }

    /// <summary>
    /// Popped and dropped scores are kept apart but both feed the HUD; gameOver and exitScene use
    /// their sum.
    /// </summary>
    public void AddPoppedScore(MatrixScore matrixScore)
    {
        P1PoppedBallsScore += matrixScore.score;
        score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        score.GetComponent<BeatEffectScript>().startBeating();

    }

    public void AddDroppedScore(MatrixScore matrixScore)
    {
        P1DroppedBallsScore += matrixScore.score;
        score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        score.GetComponent<BeatEffectScript>().startBeating();
    }

    /// <summary>
    /// P1MaxCombo keeps the highest multiplier reached this round, for the combo target and stats.
    /// </summary>
    public void AddComboMultiplier(MatrixScore matrixScore)
    {
        combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
        if (combo.GetComponent<ComboScript>().multiplier > P1MaxCombo)
            P1MaxCombo = combo.GetComponent<ComboScript>().multiplier;

    }

    /// <summary>
    /// During replay, new lines come only from recorded NEW_LINE actions.
    /// </summary>
    public void MatrixFall(GameObject matrix)
    {
        if (!isDataDriven)
            matrix.GetComponent<MatrixScript>().addNewRandomLine();
    }


    public void Shoot() {
        numSkippedShots = 0;
    }

    /// <summary>
    /// Two or more skipped shots in a row, with no Shoot in between, play the clock animation one
    /// second later. Each further skip starts another coroutine.
    /// </summary>
    public void ShotSkipped() {
        ++numSkippedShots;
        if (numSkippedShots >= 2) {
            StartCoroutine(PlayTimeAnimation());
        }
    }

    //*******Corutines***********//
    private IEnumerator PlayTimeAnimation() {
        yield return new WaitForSeconds(1);
        alien.playAnimation("Time", "Idle");
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/560_animacionReloj") as AudioClip, false);
    }

    /// <summary>
    /// Switches the pause GUI and the cannon and hold controls together, and resets the pause
    /// button to unpressed and active. Story mode exits to the current world scene.
    /// </summary>
    public override void setPause(bool pause) {
        base.setPause(pause);

        guiPause.gameObject.SetActiveRecursively(pause);
        guiPause.modeSceneName = "SPSurvivalModeScene";

        if (gameSetup.isStoryMode)
            guiPause.exitSceneName = "World" + gameSetup.currentWorld;
        else
            guiPause.exitSceneName = "MainSceneFrontEnd";

        //Game Control
        P1Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P1Hold.GetComponent<HoldScript>().enabled = !pause;
        //Pause Button
        P1PauseButton.Pressed = false;
        P1PauseButton.isActive = true;
        P1PauseButton.GetComponent<Renderer>().material.mainTexture = P1PauseButton.off;

        // Ads appear only while the full game is locked; the banner shows on pause and is removed
        // on resume.
        if (!gameSetup.GetComponent<Settings>().isGameUnlocked) {
            if (pause) {
                FlurryAndroid.showBanner("SINGLE_PLAYER_PAUSE", FlurryAdPlacement.CENTER);
            }
            else {
                FlurryAndroid.destroyBanner();
            }
        }

    }

	/// <summary>
	/// Leads into the same goals countdown that Start uses when no tutorial is shown, so Update
	/// turns the controls on 2.5 seconds later.
	/// </summary>
	public void CloseTutorial() {

        isTutorialOpen = false;
        this.guiTutorial.gameObject.SetActiveRecursively(false);

        this.drawGUILevelGoalInfo = true;
        this.closeInfoTime = Time.time + 2.5f;
        this.guiLevelGoals.gameObject.SetActiveRecursively(true);
        this.guiLevelGoals.init(goalText);
	}
	
    /// <summary>
    /// Converts the world position to a matrix cell and moves the balls adjacent to that cell onto
    /// the Ball layer. After clearBallLayers, only those neighbours are on it.
    /// </summary>
    public override void checkBallLayers(Vector3 worldpos) {
    
        int x = (int) Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
        int y = (int) Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;

        List<GameObject> leftBallList = matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x, y);

        foreach(GameObject ball in leftBallList)
            ball.layer = LayerMask.NameToLayer("Ball"); 
    }

    /// <summary>
    /// Moves every matrix ball to the InactiveBall layer; ballRelocated calls this after each shot.
    /// </summary>
    public override void clearBallLayers() {
        List<GameObject> ballList = matrix.GetComponent<MatrixScript>().getMatrixBallList();

        foreach(GameObject ball in ballList)
            ball.layer = LayerMask.NameToLayer("InactiveBall");

    }

    /// <summary>
    /// Each recorder stamps the action with the same elapsed-time clock that Update replays
    /// against, so a recording replays at the moments it was made.
    /// </summary>
    public void ShootBall(Vector2 direction) {
        ActionNode action = new ActionNode(ActionNodeType.CANNON_SHOT);
        action.time = time;
        action.direction = direction;

        GetComponent<SerializeGameScript>().addNewAction(action);
    }

    public void CannonBall(BallScript.BallColor color) {
        ActionNode action = new ActionNode(ActionNodeType.CANNON_BALL);
        action.time = time;
        action.color = color;

        GetComponent<SerializeGameScript>().addNewAction(action);
    }

    public void PreviewBall(BallScript.BallColor color) {
        ActionNode action = new ActionNode(ActionNodeType.PREVIEW_BALL);
        action.time = time;
        action.color = color;

        GetComponent<SerializeGameScript>().addNewAction(action);
    }

    public void HoldBall(BallScript.BallColor color) {
        ActionNode action = new ActionNode(ActionNodeType.HOLD_BALL);
        action.time = time;
        action.color = color;

        GetComponent<SerializeGameScript>().addNewAction(action);
    }

    public void NewLine(BallInfo[] matrixInfo) {
        ActionNode action = new ActionNode(ActionNodeType.NEW_LINE);
        action.time = time;
        action.matrixInfo = matrixInfo;

        GetComponent<SerializeGameScript>().addNewAction(action);
    }

}
