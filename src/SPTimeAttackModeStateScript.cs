/*
 * Runs a timed single-player round: Start reads settings from the tagged GameSetup object, builds
 * the ball matrix and shows either a tutorial or a goals panel. Update holds play until that
 * panel's 2.5 s timeout ends, then enables the cannon, hold and pause controls and counts the
 * clock down to gameOver. A matrix is built either from XML text that also holds a list of timed
 * actions, which Update replays, or at random, in which case public recorder methods log each move
 * with its elapsed time for SerializeGameScript. gameOver picks win or loss, and the exitScene
 * coroutine then writes stats and level records and leaves the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SPTimeAttackModeStateScript : GameStateScript
{
    public GameObject matrix;
    public GameObject score;
    public GameObject combo;

    public ComboBarScript comboBar;

    public GameObject P1Ceil;
    public Transform P1Cannon;
    public Transform P1Hold;
    
    public PreviewScript P1Preview;

    public DynamicTextScript gameEndText;
	public float initialTime;
	public Text3D hudTime;
    public AlienScript alien;
    
    /// <summary>
    /// Remaining seconds. Update lowers it each frame and AddTime raises it, and it is clamped to 0
    /// when it runs out.
    /// </summary>
    float time;
	/// <summary>
	/// Elapsed seconds of actual play, counted only once the goals panel has closed. AddTime never
	/// changes it, so it alone is checked against targetTime and used as the timestamp for recorded
	/// and replayed actions.
	/// </summary>
	float acumTime;
	/// <summary>
	/// The targets are copied from gameSetup. A target of zero is left out of goalText, and because
	/// the win check uses &gt;=, a zero target is always met.
	/// </summary>
	float targetTime;
	float targetScore;
    float targetCombo;
	
	public bool isStoryMode;

    public GUILevelCompleteScript guiLevelComplete;
	public GUIPauseScript guiPause;
	

	public GUILevelGoalsScript guiLevelGoals;	
	public GUIPauseScript guiPauseNormal;
	public GUIPauseScript guiPauseFullGame;
	
	/// <summary>
	/// Built once in Start and shown again by CloseTutorial, so it must not be rebuilt or appended
	/// to afterwards.
	/// </summary>
	string goalText = string.Empty;
	
	/// <summary>
	/// While true, Update returns early each frame until Time.time passes closeInfoTime, which is
	/// 2.5 s after the goals panel opens.
	/// </summary>
	bool drawGUILevelGoalInfo = false;
	float closeInfoTime;
	
	public TextAsset XmlGameData;
	
	public bool isDataDriven;
	
	/// <summary>
	/// Loaded only when isDataDriven. Update consumes it from the front and stops at the first node
	/// that is not yet due, so nodes must be in ascending time order.
	/// </summary>
	List<ActionNode> actionList;

    public GUITutorialScript guiTutorial;
    /// <summary>
    /// While true, Update does nothing. CloseTutorial clears it and starts the goals countdown.
    /// </summary>
    bool isTutorialOpen = false;
	
	//=========================================================
	void Start ()
	{
		// The scene needs an object tagged GameSetup; nothing below checks this lookup for null.
		gameSetup=GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		

        string level;
        // Story levels and free modes are logged under different event names: world-level for
        // story, width-colors for free play.
        if (gameSetup.isStoryMode)
        {
            level = "TimeAttackModeScene - Level: " + gameSetup.currentWorld + "-" + gameSetup.currentLevel;
        }
        else
        {
            level = "TimeAttackModeScene - Mode: " + gameSetup.matrixWidth + "-" + gameSetup.numBallColors;
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("enterScene", "true");
        FlurryAndroid.logEvent(level,parameters,false);

        //Base GUI
        Resources.UnloadUnusedAssets();
        FlurryAndroid.destroyBanner();

        GameObject PlatformGUIGameObject = GameObject.FindGameObjectWithTag("MainGUI");
        // The MainGUI object may be absent; platformGUI then stays null and the leaderboard calls
        // in exitScene are skipped.
        if (PlatformGUIGameObject == null) {
            this.platformGUI = null;

		} else {
            this.platformGUI = PlatformGUIGameObject.GetComponent<PlatformGUI>();


        }

        Time.timeScale=1;
		AudioManager.stopAllSFX();
		AudioManager.stopAllMusic();
		
		isStoryMode=gameSetup.isStoryMode;
		time=gameSetup.timeAttackInitTime;
		// The HUD shows whole seconds, truncated, so 59.7 displays as 59.
		hudTime.setValue((int)time);
		targetTime=gameSetup.timeAttackTargetTime;
		targetScore=gameSetup.timeAttackTargetScore;
        targetCombo = gameSetup.timeAttackTargetCombo;
		acumTime=0;


		// Ball size scales inversely with matrix width. With a matrixWidth twice minMatrixWidth,
		// ballSize comes out as half of minBallSize.
		gameSetup.ballSize=GameManagerScript.minBallSize*GameManagerScript.minMatrixWidth/gameSetup.matrixWidth;
		
		GameObject.FindGameObjectWithTag("Background").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Backgrounds/bg"+(gameSetup.currentWorld-1)) as Texture2D);		
		
		
		score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f); 
		combo.GetComponent<ComboScript>().setMultiplier(1);
	
		// The pause panel variant depends on the unlock flag in Settings.
		if(((GameSetup)gameSetup).GetComponent<Settings>().isGameUnlocked)
			guiPause = guiPauseNormal;
		else
			guiPause = guiPauseFullGame;
		
		// Inputs stay disabled until Update closes the goals panel.
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
        P1PauseButton.isActive = false;
		List<BallScript.BallColor> randomBallColorList = new List<BallScript.BallColor>();
		
		// The ball colours are the first numBallColors enum values; for 4 colours these are enum
		// values 0 to 3.
		for(int i=0;i<gameSetup.numBallColors;i++){
			randomBallColorList.Add((BallScript.BallColor)i);
		}
		
		matrix.GetComponent<MatrixScript>().matrixWidth=gameSetup.matrixWidth;
		matrix.GetComponent<MatrixScript>().ballSize=gameSetup.ballSize;
		matrix.GetComponent<MatrixScript>().randomBallColorList=randomBallColorList;
		// The actions and the starting matrix are parsed from the same XML text. Otherwise a
		// random matrix is generated and handed to SerializeGameScript so it is saved alongside
		// the recorded actions.
		if(isDataDriven){
			actionList=GetComponent<SerializeGameScript>().loadActionList(XmlGameData.text);
			BallInfo[,] initialMatrix=GetComponent<SerializeGameScript>().loadInitialMatrixInfo(XmlGameData.text);
			matrix.GetComponent<MatrixScript>().generateMatrixFromArray(initialMatrix);
		}
		else{
			BallInfo[,] initialMatrix=matrix.GetComponent<MatrixScript>().getRandomMatrixArray(6);
			matrix.GetComponent<MatrixScript>().generateMatrixFromArray(initialMatrix);
			GetComponent<SerializeGameScript>().addInitialMatrix(initialMatrix);
		}
		
		matrix.GetComponent<MatrixScript>().isInitialized=true;

        if (isStoryMode)
        {
            // Only positive targets produce a line. For targetTime 60 with the score and combo
            // targets at 0, the text is just ". Last 60 seconds".
            if (targetTime > 0)
                goalText += ". Last " + targetTime + " seconds\n";
            if (targetScore > 0)
                goalText += ". Get " + targetScore + " points\n";
            if (targetCombo > 0)
                goalText += ". Get a x" + targetCombo + "combo";
            //Tutorial level
            if (gameSetup.currentWorld == 1 && gameSetup.currentLevel==10)
            {
                tutorialPageList = new List<string>();
                tutorialPageList.Add("tuto_timeattack_01");

                isTutorialOpen = true;
                guiTutorial.gameObject.SetActiveRecursively(true);
                guiTutorial.init(tutorialPageList);
            }
            else
            {
                drawGUILevelGoalInfo = true;
                closeInfoTime = Time.time + 2.5f;
                guiLevelGoals.gameObject.SetActiveRecursively(true);
                guiLevelGoals.init(goalText);
            }
        }
        else
        {
            goalText += "Beat the highest score";
            guiLevelGoals.gameObject.SetActiveRecursively(true);
            guiLevelGoals.init(goalText);

            drawGUILevelGoalInfo = true;
            closeInfoTime = Time.time + 2.5f;

            // StatList[7] is raised by one each time a free-mode round starts.
            gameSetup.GetComponent<Settings>().StatList[7].Value += 1;
        }
	}
	
	void Update ()
	{	
		// Once the game is over or while the tutorial is open, no clock, input or replay runs.
		if(isGameOver || isTutorialOpen)
			return;
		
		if (drawGUILevelGoalInfo)
		{
			// The setup below runs once, when the panel times out. It enables input, fills the
			// preview and the first cannon ball, starts the ceiling and the music, and then falls
			// through into this same frame's countdown.
			if (Time.time > closeInfoTime)
			{
				drawGUILevelGoalInfo = false;
				
				//comienzo del juego
				this.calculateLevelBallColorList();
				P1Cannon.GetComponent<CannonControlScript>().enabled = true;
				P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
				P1Hold.GetComponent<HoldScript>().enabled = true;
                P1PauseButton.isActive = true;
				
				P1Preview.setRandomPreviewColorAndType();
				P1Cannon.GetComponent<CannonScript>().setNewBall();

				P1Ceil.GetComponent<CeilTimeAttackScript>().init();
				
				guiLevelGoals.gameObject.SetActiveRecursively(false);
				
				AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load ("Audio/Music/INGAME") as AudioClip, true);
				

				
			}
			else
			{
				return;				
			}
		}
		
		
		// Pressing pause opens the pause state, but the clock still advances for the rest of this
		// frame.
		if (P1PauseButton.Pressed)
		{
			setPause(true);
		}
		
		// Both clocks move by the same deltaTime, but only time can be topped up, via AddTime.
		time-=Time.deltaTime;
		
		acumTime+=Time.deltaTime;
		// The clock is clamped so the HUD never shows a negative value. Update returns at its top
		// once isGameOver is set, and gameOver has its own guard against being entered twice.
		if(time<=0f){
			time=0;
			gameOver(matrix.GetComponent<MatrixScript>());		
		}
		
		hudTime.setValue((int)time);
	
	
		// Every node whose time is strictly below acumTime runs this frame, in list order. With
		// nodes at 1.0, 1.2 and 1.5 and acumTime 1.3, the first two run and 1.5 waits; a node
		// exactly at acumTime waits one more frame.
		if(isDataDriven && actionList.Count>0){
			ActionNode node=actionList[0];
			while(acumTime>node.time){
				// Each node type maps to the call that its recorder method (ShootBall, CannonBall,
				// PreviewBall, HoldBall, NewLine) logged. Balls are always recreated as
				// REGULAR_BALL with the same fixed extra arguments.
				switch(node.actionNodeType){
					case ActionNodeType.CANNON_SHOT:
						P1Cannon.GetComponent<CannonScript>().shootBall(node.direction);
						break;
					case ActionNodeType.CANNON_BALL:
						P1Cannon.GetComponent<CannonScript>().createBall(node.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
						break;
					case ActionNodeType.PREVIEW_BALL:
						P1Preview.GetComponent<PreviewScript>().setPreviewColorAndType(node.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
						break;
					case ActionNodeType.HOLD_BALL:
						P1Hold.GetComponent<HoldScript>().setHoldBall(node.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
						break;
					case ActionNodeType.NEW_LINE:
						matrix.GetComponent<MatrixScript>().addNewLine(node.matrixInfo);
						break;
					
				}
				actionList.RemoveAt(0);
				// This break is needed because reading actionList[0] from an empty list would
				// throw.
				if(actionList.Count==0)
					break;
				node=actionList[0];
			}
		}
	}

	void OnGUI () {
		
		
	}
	
	public override void initGame()
	{
		base.initGame();
		

	}
	
    public override void gameOver(MatrixScript matrix) {
		
		// This guard stops a second gameOver call from rerunning the results, saving and exit
		// logic.
		if(isGameOver)return;
	
		base.gameOver(matrix);
		
		gameEndText.renderer.enabled=true;
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
		comboBar.isActive=false;
		
		//create save data file
		if(time>500)
			time=500;
		// The session is saved under a key such as "TimeAttack8_5" (width 8, 5 colours) together
		// with the truncated elapsed seconds.
		GetComponent<SerializeGameScript>().saveData(platformGUI, "TimeAttack"+gameSetup.matrixWidth+"_"+gameSetup.numBallColors,(int)acumTime );
		// timeAttackInfo keeps the best remaining time per width_colors key; it is overwritten
		// only by a larger value, after capping at 500.
		if(time>(int)gameSetup.timeAttackInfo[gameSetup.matrixWidth+"_"+gameSetup.numBallColors]){
			gameSetup.timeAttackInfo[gameSetup.matrixWidth+"_"+gameSetup.numBallColors]=(int)time;
		}
		AudioManager.stopAllMusic();
		int score=P1PoppedBallsScore+P1DroppedBallsScore;
		// Only story mode can win, and it needs all three targets met. For targets of 60 s, 0
		// points and combo 0, an acumTime of 61 wins. Free mode always takes the lose branch.
		if(isStoryMode &&acumTime>=targetTime && P1MaxCombo>=targetCombo && score>=targetScore){
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/20_stageClear") as AudioClip, false);
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/540_animacionWin3") as AudioClip, false);
			alien.playAnimation("Win3","Idle",0);
			gameEndText.init("levelClear", false);
			
			StartCoroutine(exitScene(true));
		}
		else{
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/30_levelLost") as AudioClip, false);
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/570_animacionPerder") as AudioClip, false);
			alien.playAnimation("Lose","Idle",0);
			gameEndText.init("youLose", false);
			StartCoroutine(exitScene(false));
		}
	}
	
	/// <summary>
	/// After a 5 s wait for the end animation, the best total score is stored in StatList[3] and
	/// the best combo in StatList[5], with settings saved after each improvement. Story mode then
	/// updates the level record and shows the level-complete panel. Free mode posts to the
	/// leaderboard for its width_colors key and loads the front-end scene.
	/// </summary>
	IEnumerator exitScene(bool hasClearedLevel){


		yield return new WaitForSeconds(5f);	
		//set platform stats
				int totalscore=P1PoppedBallsScore+P1DroppedBallsScore;
				if (totalscore> gameSetup.GetComponent<Settings>().StatList[3].Value)
				{
					gameSetup.GetComponent<Settings>().StatList[3].Value= totalscore;
					Settings.SaveSettings();
				}
				if (P1MaxCombo> gameSetup.GetComponent<Settings>().StatList[5].Value)
				{
					gameSetup.GetComponent<Settings>().StatList[5].Value = P1MaxCombo;
					Settings.SaveSettings();
				}
				if(isStoryMode)
				{
                    int numStars = 0;
					if(hasClearedLevel){
                        // A stored score of 0 marks a first clear, which sets both unlock flags; a
                        // replay only copies hasToUnlockPrevGame.
                        if (gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score == 0)
                        {
							gameSetup.hasToUnlockLevels=true;
							gameSetup.hasToUnlockPrevGame=true;
						}
						else{
							gameSetup.hasToUnlockLevels=gameSetup.hasToUnlockPrevGame;
						}

                        if (platformGUI != null)
                            StartCoroutine(platformGUI.SetScore(gameSetup.SPLeaderBoardIDs[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1], totalscore));

                        // A clear earns at least 1 star. With thresholds of 1000 and 2000, a total
                        // of 1500 gives 2 stars. numStars stays 0 on a loss.
                        numStars=1;
			
                        if (totalscore >= gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score2stars)
                            numStars = 2;
                        if (totalscore >= gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score3stars)
                            numStars = 3;

                        bool levelPet = gameSetup.levelScore[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].hasPet;

                        // The level record is overwritten and saved only when the new total beats
                        // the stored score, so a lower replay keeps its old stars.
                        if (totalscore > gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score)
                        {
                            gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].stars = numStars;
                            gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].score = totalscore;
                            gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].time = time;
                            gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].challenge = false;
                            gameSetup.GetComponent<SaveAndLoad>().Save();
                        }
					}
					else{
						gameSetup.hasToUnlockLevels=gameSetup.hasToUnlockPrevGame;
					}
                   
                    guiLevelComplete.gameObject.SetActiveRecursively(true);
                    guiLevelComplete.currentModeSceneName = "SPTimeAttackModeScene";
                    guiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, 1f, numStars, false, false, hasClearedLevel);
					
					if(!((GameSetup)gameSetup).GetComponent<Settings>().isGameUnlocked)
						FlurryAndroid.showBanner("SINGLE_PLAYER_ENDLEVEL",FlurryAdPlacement.BOTTOM);
				}
				else
				{
                    if (platformGUI != null)
                        StartCoroutine(platformGUI.SetScore(gameSetup.TimeAttackLeaderBoardIDs[gameSetup.matrixWidth + "_" + gameSetup.numBallColors].ToString(), totalscore));
					gameSetup.hasToUnlockLevels=false;
			
					Application.LoadLevel("MainSceneFrontEnd");
				}
	}

    //EVENTS
	public override void ballRelocated(GameObject matrix){
        //Update ceil if it is the case
		P1Ceil.SendMessage("incNumShot");
		
		//la esfera preview ya se ha puesto en el cañon en el evento shootBall()
		if(!isDataDriven){
			// In data-driven mode the next cannon ball comes from replayed CANNON_BALL nodes, so
			// none is generated here.
			P1Cannon.GetComponent<CannonScript>().setNewBall();
		}

        //Forzamos que los layers de las bolas se actualicen
        clearBallLayers();
	}
	
	public void generateNewMatrixLine(){
		matrix.GetComponent<MatrixScript>().addNewRandomLine();
	}
	
	/// <summary>
	/// Popped and dropped points are kept as separate totals, which are summed at game over and
	/// passed separately to the level-complete panel.
	/// </summary>
	public void AddPoppedScore (MatrixScore matrixScore)
	{
        //Update points
		P1PoppedBallsScore += matrixScore.score;

        //Update graphics
		score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
		score.GetComponent<BeatEffectScript>().startBeating();

	}
	
	public void AddDroppedScore (MatrixScore matrixScore)
	{
        //Update points
		P1DroppedBallsScore += matrixScore.score;
		
        //Update graphics
		score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
		score.GetComponent<BeatEffectScript>().startBeating();
	}

    /// <summary>
    /// P1MaxCombo keeps the highest multiplier reached, which gameOver uses for the combo goal and
    /// exitScene for the stat.
    /// </summary>
    public void AddComboMultiplier(MatrixScore matrixScore) {
        //Update combo
        combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
        if (combo.GetComponent<ComboScript>().multiplier > P1MaxCombo)
            P1MaxCombo = combo.GetComponent<ComboScript>().multiplier;
	}
	
	public void AddTime (MatrixScore matrixScore)
	{		
		// The score value is taken as seconds. It extends the round but does not count toward
		// targetTime, which is checked against acumTime.
		time+= matrixScore.score;
	}
	
	public void MatrixFall (GameObject matrix)
	{
		// This adds a random line to the matrix object passed in, not to the matrix field.
		matrix.GetComponent<MatrixScript>().addNewRandomLine();

	}
	
	public void Shoot(){
		// A fired shot resets the run of consecutive skipped shots.
		numSkippedShots = 0;
        
        
	}
	
    public void ShotSkipped()
    {
        numSkippedShots++;
        // Once two shots in a row are skipped, each further skip starts another delayed clock
        // animation until Shoot resets the count.
        if (numSkippedShots >= 2) {
          StartCoroutine(PlayTimeAnimation());
        }
	}
	
    IEnumerator PlayTimeAnimation()
    {	
		yield return new WaitForSeconds(1f);	

		alien.playAnimation("Time","",0);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/560_animacionReloj") as AudioClip, false);
	}
	
	public override void setPause(bool pause)
	{
		base.setPause(pause);
		
		// The exit target is the current world scene in story mode and the front end otherwise.
		// Input follows !pause, and the pause button is reset to active and unpressed with its off
		// texture.
		guiPause.gameObject.SetActiveRecursively(pause);
		guiPause.modeSceneName="SPTimeAttackModeScene";
		if(gameSetup.isStoryMode)
			guiPause.exitSceneName="World"+gameSetup.currentWorld;
		else
			guiPause.exitSceneName="MainSceneFrontEnd";
		P1Cannon.GetComponent<CannonControlScript>().enabled = !pause;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
		P1Hold.GetComponent<HoldScript>().enabled = !pause;
        P1PauseButton.Pressed = false;
        P1PauseButton.isActive = true;
        P1PauseButton.renderer.material.mainTexture = P1PauseButton.off;
		
		// Only when the game is locked does pausing show a centred banner and resuming remove it.
		if(!((GameSetup)gameSetup).GetComponent<Settings>().isGameUnlocked){
			if(pause)
				FlurryAndroid.showBanner("SINGLE_PLAYER_PAUSE",FlurryAdPlacement.CENTER);
			else
				FlurryAndroid.destroyBanner();
		}
		
	}
	
    //Tutorial close event
    public void CloseTutorial()
    {
        isTutorialOpen = false;
        guiTutorial.gameObject.SetActiveRecursively(false);
        drawGUILevelGoalInfo = true;
        // The goals countdown starts from the moment the tutorial closes, so play begins 2.5 s
        // later.
        closeInfoTime = Time.time + 2.5f;
        guiLevelGoals.gameObject.SetActiveRecursively(true);
        guiLevelGoals.init(goalText);
    }
    //================================================================

    //Auxiliar functions to check adjacent ball bounds to see if it collides with the ball cursor
    public override void checkBallLayers(Vector3 worldpos)
    {
        //transformamos la posicion world del preview a la posicion (x,y) de la matriz
        int matrixX = (int)Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
        int matrixY = (int)Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;

        //Get the list of bals in contact and change layers
        List<GameObject> list = matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(matrixX, matrixY);
        // Only the balls next to the cursor's matrix cell go on the "Ball" layer. clearBallLayers
        // puts every matrix ball back on "InactiveBall", and ballRelocated calls it after each
        // shot lands.
        foreach (GameObject go in list)
        {
            go.layer = LayerMask.NameToLayer("Ball");
        }
    }

    public override void clearBallLayers()
    {
        //Para cada bola de la matriz, le ponemos el layer InactiveBall
        List<GameObject> list = matrix.GetComponent<MatrixScript>().getMatrixBallList();
        foreach (GameObject go in list)
        {
            go.layer = LayerMask.NameToLayer("InactiveBall");
        }
    }
	//Auxiliar functions to save data

	public void ShootBall(Vector2 direction){
		// Each recorder stamps its node with the current acumTime, so that Update's replay fires
		// it at the same elapsed play time.
		ActionNode node=new ActionNode(ActionNodeType.CANNON_SHOT);
		node.time=acumTime;
		node.direction=direction;
		GetComponent<SerializeGameScript>().addNewAction(node);	
	}
	
	public void CannonBall(BallScript.BallColor color){
		ActionNode node=new ActionNode(ActionNodeType.CANNON_BALL);
		node.time=acumTime;
		node.color=color;
		GetComponent<SerializeGameScript>().addNewAction(node);
	}
	
	public void PreviewBall(BallScript.BallColor color){
		ActionNode node=new ActionNode(ActionNodeType.PREVIEW_BALL);
		node.time=acumTime;
		node.color=color;
		GetComponent<SerializeGameScript>().addNewAction(node);
	}
	
	public void HoldBall(BallScript.BallColor color){
		ActionNode node=new ActionNode(ActionNodeType.HOLD_BALL);
		node.time=acumTime;
		node.color=color;
		GetComponent<SerializeGameScript>().addNewAction(node);
	}
	
	
	public void NewLine(BallInfo[] matrixInfo){
		ActionNode node=new ActionNode(ActionNodeType.NEW_LINE);
		node.time=acumTime;
		node.matrixInfo=matrixInfo;
		GetComponent<SerializeGameScript>().addNewAction(node);
	}
}
