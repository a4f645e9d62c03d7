/*
 * Runs a two-board survival match in which P1 plays live against P2. P2 is a replay of another
 * player's recorded game, fetched from the platform by board width and colour count. Start builds
 * P1's random board, stores it in the new recording and requests an opponent. WaitForMatch then
 * loads P2's starting board and action list and shows both goals panels. Update waits 2.5 s, hands
 * control to P1, then advances the shared clock and replays each recorded P2 action that has come
 * due. The event handlers record P1's own actions against that clock, and gameOver saves P1's time
 * as a new recording when the board that loses is not P1's.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MP3GSurvivalModeStateScript_s : GameStateScript
{
    #region scene game objects
    		public GameObject P1Matrix;
    		public GameObject P2Matrix;
    
    		public GameObject P1Score;
    		public GameObject P2Score;
    
    		public GameObject P1Combo;
    		public GameObject P2Combo;
    
    		public GameObject P1Ceil;
    		public GameObject P2Ceil;
    
    		public GameObject P1Cannon;
    		public GameObject P2Cannon;
    
    		public PreviewScript P1Preview;
    		public PreviewScript P2Preview;
    		public HoldScript P1Hold;
    		public HoldScript P2Hold;
    
    		public Text3D P1HUDTime;
    		public Text3D P2HUDTime;
    
    		/// <summary>
    		/// Seconds of play since P1 got control. Both HUDs show it in whole seconds, the replay
    		/// compares each recorded action's time with it, and it is stamped on P1's recorded
    		/// actions and saved as the result.
    		/// </summary>
    		private float time;
    
    		public DynamicTextScript P1GameEndText;
    		public DynamicTextScript P2GameEndText;
    		public GUILevelGoalsScript P1GuiLevelGoals;
    		public GUILevelGoalsScript P2GuiLevelGoals;
    
    		public TextAsset XmlGameData;
        #endregion
    
    #region game variables
        /// <summary>
        /// P2's recorded actions in stored order, consumed from the front as their times pass. It
        /// stays unset until WaitForMatch loads it, which is one reason Update does nothing before
        /// hasReceivedMatch.
        /// </summary>
        List<ActionNode> actionList;
        /// <summary>
        /// While true, Update does nothing but wait for Time.time to pass closeInfoTime, so the
        /// clock and the replay stay still during the goals panels.
        /// </summary>
        bool drawGUILevelGoalInfo;
        float closeInfoTime;
        /// <summary>
        /// Set only after P2's board is built and its actions are loaded; Update returns early
        /// until then.
        /// </summary>
        bool hasReceivedMatch = false;
        // True while P2's recorded actions replay: P2's cannon, preview and hold report them to this GameState too,
        // and only P1's are recorded.
        bool isP2Acting;
    
        public GameObject matchMaking;
        /// <summary>
        /// Seconds WaitForMatch has spent polling, in 0.25 s steps.
        /// </summary>
        float elapsedTime;
    #endregion

    public AlienScript P1Alien;
    public AlienScript P2Alien;

    public GUILevelCompleteScript P1GuiLevelComplete;


    #region game initialization
        void Start()
        {
    

			gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
			// A wider board gets smaller balls: with minBallSize 2, minMatrixWidth 8 and width 16,
			// this gives 2 * 8 / 16 = 1.
			gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;

	        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
			flurryParams.Add("enterScene", "true");
			FlurryAndroid.logEvent("MP3GSurvivalModeScene", flurryParams, false);

			FlurryAndroid.destroyBanner();

            // Resets the scale so that Time.deltaTime, which drives the clock, and WaitForSeconds
            // in both coroutines run at normal speed.
            Time.timeScale = 1;
    		AudioManager.stopAllSFX();
            AudioManager.stopAllMusic();

            // With no MainGUI object, platformGUI stays null and Start leaves for the error scene
            // before any request is made.
            if ((GameObject.FindGameObjectWithTag("MainGUI")) == null)
            {
                platformGUI = null;
            }
            else
            {
                platformGUI = GameObject.FindGameObjectWithTag("MainGUI").GetComponent<PlatformGUI>();
            }
			P1Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);
			P2Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);            

			// disable P2
			P2Cannon.GetComponent<CannonControlScript>().enabled = false;
			P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
			P2Hold.GetComponent<HoldScript>().enabled = false;

			// disable P1 in the beginning - wait level goals animations and first ball
			P1Cannon.GetComponent<CannonControlScript>().enabled = false;
			P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
			P1Hold.GetComponent<HoldScript>().enabled = false;


			// P1's random pool is the first numBallColors values of BallColor; for example, 4
			// colours gives enum values 0 to 3.
			List<BallScript.BallColor> BallColorList = new List<BallScript.BallColor>();
            for (int i = 0; i < gameSetup.numBallColors; i++)
            {
				BallColorList.Add((BallScript.BallColor) i);
            }

            // P1 matrix
            P1Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
            P1Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
    		P1Matrix.GetComponent<MatrixScript>().randomBallColorList = BallColorList;
    		// The same array builds P1's board and becomes the starting board of P1's recording,
    		// so a replay of this game starts from an identical layout.
    		BallInfo[,] P1MatrixInfo = P1Matrix.GetComponent<MatrixScript>().getRandomMatrixArray(5);
    		P1Matrix.GetComponent<MatrixScript>().generateMatrixFromArray(P1MatrixInfo);
    		GetComponent<SerializeGameScript>().addInitialMatrix(P1MatrixInfo);
            P1Matrix.GetComponent<MatrixScript>().isInitialized = true;



            // P2 matrix
            P2Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
            P2Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;


            P1Combo.GetComponent<ComboScript>().setMultiplier(1);
            P2Combo.GetComponent<ComboScript>().setMultiplier(1);

            // "GET READY" menu logic
            drawGUILevelGoalInfo = true;
            // Update returns early until a match arrives, so WaitForMatch sets this deadline
            // again.
            closeInfoTime = Time.time + 2.5f;

			// TIMER
			time = 0;
			P1HUDTime.setValue((int) time);
			P2HUDTime.setValue((int) time);


			// GET BOT
			int botTime = (int) gameSetup.survivalInfo[gameSetup.matrixWidth + "_" + gameSetup.numBallColors];

			Debug.Log ("BEST TIME: " + botTime);

			// Without the platform no recorded opponent can come, as when the fetch fails.
			if(platformGUI == null)
			{
				Application.LoadLevel("ConnectionErrorScene");
				return;
			}

			// Emptied so that WaitForMatch can tell three states apart: a pending request (empty),
			// a failed one (null) and a loaded match (any other text).
			platformGUI.lastMatch = string.Empty;
			platformGUI.GetBot ("Survival" + gameSetup.matrixWidth + "_" + gameSetup.numBallColors, botTime);
			// Shown while the request is pending and hidden in WaitForMatch once a match loads.
			matchMaking.SetActiveRecursively (true);

			elapsedTime = 0;
			StartCoroutine(WaitForMatch());
        }

		/// <summary>
		/// Polls every 0.25 s while lastMatch stays empty, and loads the error scene once more than
		/// 5 s have passed, which is the 21st poll. After lastMatch changes it waits another 0.5 s.
		/// A null then means failure; any other text is parsed by SerializeGameScript into P2's
		/// action list and starting board.
		/// </summary>
		IEnumerator WaitForMatch()
		{
			while(platformGUI.lastMatch == string.Empty)
			{
				yield return new WaitForSeconds(0.25f);
				elapsedTime += 0.25f;
				if(elapsedTime > 5.0f)
				{
					Application.LoadLevel("ConnectionErrorScene");
				}
			}
			yield return new WaitForSeconds(0.5f);

			if(platformGUI.lastMatch == null)
			{
				Application.LoadLevel("ConnectionErrorScene");
			}
			else
			{
				actionList = GetComponent<SerializeGameScript>().loadActionList(platformGUI.lastMatch);
				BallInfo[,] P2MatrixInfo = GetComponent<SerializeGameScript>().loadInitialMatrixInfo(platformGUI.lastMatch);

				P2Matrix.GetComponent<MatrixScript>().generateMatrixFromArray (P2MatrixInfo);
				P2Matrix.GetComponent<MatrixScript>().isInitialized = true;

				// Set only after P2's board and actions are ready, because Update replays into
				// that board as soon as this is true.
				hasReceivedMatch = true;

				matchMaking.SetActiveRecursively(false);

				// "GET READY" menu logic
				drawGUILevelGoalInfo = true;
				// Restarts the 2.5 s goals countdown from the moment the match arrives, not from
				// Start.
				closeInfoTime = Time.time + 2.5f;

				P1GuiLevelGoals.gameObject.SetActiveRecursively(true);
				P1GuiLevelGoals.init("Clear all the balls\nbefore P2");
				
				P2GuiLevelGoals.gameObject.SetActiveRecursively(true);
				P2GuiLevelGoals.init("Clear all the balls\nbefore P1");
			}
		}
    #endregion




	private void Update()
	{
		// Nothing runs before a match arrives or after the game ends, so the clock stops at game
		// over and keeps the value that gameOver saves.
		if(!hasReceivedMatch || isGameOver)
		{
			return;
		}
		
        if (drawGUILevelGoalInfo)
        {
			// On the first frame past the deadline, this branch sets up the level colours, the
			// preview and the first cannon ball. It also hides both panels and enables P1's
			// controls. Before that, the frame ends here, so the clock starts only once P1 can
			// play.
			if (Time.time > closeInfoTime)
            {
                drawGUILevelGoalInfo = false;
                    calculateLevelBallColorList(); 
				P1Preview.setRandomPreviewColorAndType();
				P1Cannon.GetComponent<CannonScript>().setNewBall();

				
				P1GuiLevelGoals.gameObject.SetActiveRecursively(false);
				P2GuiLevelGoals.gameObject.SetActiveRecursively(false);

    			P1Cannon.GetComponent<CannonControlScript>().enabled = true;
    			P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
    			P1Hold.GetComponent<HoldScript>().enabled = true;

    			// hardcoded audio KISS programming
    			string musicName = "";
    			// Picks one of two music tracks with equal odds.
    			if(UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f)
    			{
    				musicName = "INGAME";
    			}
    			else
    			{
    				musicName = "INGAME_DOS";
    			}
    			AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/" + musicName) as AudioClip, true);
            }
            else
            {
                return;
            }
        }


        // The clock advances before the replay, so an action recorded at 3.0 s runs on the first
        // frame whose updated time is above 3.0.
        time += Time.deltaTime;

		P1HUDTime.setValue((int) time);
		P2HUDTime.setValue((int) time);


// RECEIVED ATTACKS FROM THE OTHER PLAYER
		isP2Acting = true;
		// Runs every due action in one frame if several fall inside it. For example, at time 3.02
		// with nodes at 2.9, 3.0 and 3.1, the first two run and 3.1 waits. Only the front node is
		// tested, so a node waits behind any earlier-listed node that is not yet due.
		if(actionList.Count > 0)
		{
			ActionNode actionNode = actionList[0];
			while(time > actionNode.time)
			{
                switch(actionNode.actionNodeType)
                {
                    case ActionNodeType.CANNON_SHOT:
                        P2Cannon.GetComponent<CannonScript>().shootBall(actionNode.direction);
                        break;
                    case ActionNodeType.CANNON_BALL:
                        // Only the colour comes from the node; the replayed ball is created as a
                        // REGULAR_BALL with the same fixed arguments every time.
                        P2Cannon.GetComponent<CannonScript>().createBall(actionNode.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                        break;
                    case ActionNodeType.PREVIEW_BALL:
                        P2Preview.setPreviewColorAndType(actionNode.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                        break;
                    case ActionNodeType.HOLD_BALL:
					P2Hold.setHoldBall(actionNode.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                        break;
                    case ActionNodeType.NEW_LINE:
					// Recorded lines rebuild P2's board exactly, instead of drawing new random
					// lines.
					P2Matrix.GetComponent<MatrixScript>().addNewLine(actionNode.matrixInfo);
                        break;
                     default:
                          break;
                }
				// Each node runs once: it is removed after it acts, and the loop ends when the
				// list empties.
				actionList.RemoveAt(0);
				
				if(actionList.Count > 0)
				{
					actionNode = actionList[0];
				}
				else
				{
					break;
				}
			}
		}
		isP2Acting = false;
		
		// END OF RECEIVED ATTACK FROM THE OTHER PLAYER


	}



    #region game control
        public override void initGame()
        {
            base.initGame();
        }

        /// <summary>
        /// The board passed in is the loser. When P1's board loses, P2 is shown as the winner. Any
        /// other board counts as P2 losing, and only in that case is P1's time saved as a recording
        /// for this mode and size.
        /// </summary>
        public override void gameOver(MatrixScript matrix)
        {
            // prevent double calling this function
            if (isGameOver)
            {
                return;
            }
            base.gameOver(matrix);
            

            P1GameEndText.renderer.enabled = true;
            P2GameEndText.renderer.enabled = true;

            if (matrix == P1Matrix.GetComponent<MatrixScript>())
            {
			P1GameEndText.init("youLose", false);
			P2GameEndText.init("P2Wins", false);

				P1Alien.playAnimation("Lose", "Idle", 0);
				P2Alien.playAnimation("Win3", "Idle", 0);
            }
            else
            {
				P1GameEndText.init("P1Wins", false);
				P2GameEndText.init("youLose", false);

				P1Alien.playAnimation("Win3", "Idle", 0);
				P2Alien.playAnimation("Lose", "Idle", 0);

				// cap maximum time
				if(time > 500)
				{
					time = 500;
				}

				// The key reads, for example, "Survival8_5" for width 8 and 5 colours, the same
				// name that Start used to request the opponent.
				GetComponent<SerializeGameScript>().saveData(platformGUI, "Survival" + gameSetup.matrixWidth + "_" + gameSetup.numBallColors, (int) time);
            }            


				// play end sounds
				AudioManager.stopAllMusic ();
				// All three clips play, whichever side won.
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);


			// disable all actions in the cannon after game over
			P1Cannon.GetComponent<CannonControlScript>().enabled = false;
			P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
			P1Hold.GetComponent<HoldScript>().enabled = false;

			P2Cannon.GetComponent<CannonControlScript>().enabled = false;
			P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
			P2Hold.GetComponent<HoldScript>().enabled = false;

			// Stops both boards' shaking so they stay still behind the end texts.
			P1Matrix.GetComponent<ShakeMatrixScript>().EndShaking();
			P2Matrix.GetComponent<ShakeMatrixScript>().EndShaking();

			StartCoroutine("exitScene");
        }

		/// <summary>
		/// After 5 s, shows P1's results panel. It gets P1's max combo, popped and dropped scores
		/// and whole seconds played, along with the scene to exit to and the scene that this mode
		/// reloads.
		/// </summary>
		IEnumerator exitScene()
		{
			yield return new WaitForSeconds(5);

			P1GuiLevelComplete.gameObject.SetActiveRecursively(true);
			P1GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
			P1GuiLevelComplete.currentModeSceneName = "MP3GSurvivalModeScene";
			P1GuiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, (int) time , 0, false, false, false);
		}
    #endregion


    #region game events
        /// <summary>
        /// Only P1's landing counts a ceiling shot and loads the next ball; P2's next balls come
        /// from recorded CANNON_BALL nodes. Landings on either board clear the ball layers.
        /// </summary>
        public override void ballRelocated(GameObject matrix)
        {
            if (matrix == P1Matrix)
            {
                P1Ceil.SendMessage("incNumShot");
				P1Cannon.GetComponent<CannonScript>().setNewBall();
            }

            clearBallLayers();
        }

        public void generateNewMatrixLine()
        {
			// Only P1's board gets random lines; P2 gets its recorded ones through NEW_LINE nodes.
			P1Matrix.GetComponent<MatrixScript>().addNewRandomLine();
        }

        public void addScore(MatrixScore matrixScore)
        {
                if (matrixScore.matrix == P1Matrix)
                {
                    // A score from a board that is neither P1's nor P2's is dropped.
                    P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
                }
                else if (matrixScore.matrix == P2Matrix)
                {
					P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
                }
        }

        // MatrixScript sends AddPoppedScore and AddDroppedScore: both show on the HUD through addScore, and P1's
        // count for its results.
        public void AddPoppedScore(MatrixScore matrixScore)
        {
            if (matrixScore.matrix == P1Matrix)
                P1PoppedBallsScore += matrixScore.score;
            addScore(matrixScore);
        }

        public void AddDroppedScore(MatrixScore matrixScore)
        {
            if (matrixScore.matrix == P1Matrix)
                P1DroppedBallsScore += matrixScore.score;
            addScore(matrixScore);
        }

        /// <summary>
        /// Any board other than P1's feeds P2's combo.
        /// </summary>
        public void AddComboMultiplier(MatrixScore matrixScore)
        {
            if (matrixScore.matrix == P1Matrix)
            {
                P1Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
            }
            else
            {
                P2Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
            }
        }


		/// <summary>
		/// Adds a random line to whichever board is passed in.
		/// </summary>
		public void MatrixFall(GameObject matrix)
		{

			matrix.GetComponent<MatrixScript>().addNewRandomLine();
		}

        /// <summary>
        /// Converts the same world point into each board's grid coordinates and moves the balls
        /// next to that cell onto the "Ball" layer. clearBallLayers undoes this by putting every
        /// ball of both boards on "InactiveBall", as ballRelocated does after each landing.
        /// </summary>
        public override void checkBallLayers(Vector3 worldpos)
        {
            // The cast truncates the grid position toward zero; for example, 3.8 becomes cell 3.
            int x = (int)(Util.worldToMatrix(P1Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x);
            int y = (int)(Util.worldToMatrix(P1Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y);
            List<GameObject> adjacentBallsArray = P1Matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x, y);

            foreach (GameObject t in adjacentBallsArray)
            {
                t.layer = LayerMask.NameToLayer("Ball");
            }

            x = (int)(Util.worldToMatrix(P2Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x);
            y = (int)(Util.worldToMatrix(P2Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y);
            adjacentBallsArray = P2Matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x, y);

            foreach (GameObject t in adjacentBallsArray)
            {
                t.layer = LayerMask.NameToLayer("Ball");
            }

        }

        public override void clearBallLayers()
        {
            List<GameObject> matrixBallList = P1Matrix.GetComponent<MatrixScript>().getMatrixBallList();
            foreach (GameObject t in matrixBallList)
            {
                t.layer = LayerMask.NameToLayer("InactiveBall");
            }

            matrixBallList = P2Matrix.GetComponent<MatrixScript>().getMatrixBallList();
            foreach (GameObject t in matrixBallList)
            {
                t.layer = LayerMask.NameToLayer("InactiveBall");
            }

        }

		// P1's game, recorded as the single-player survival records it, to be played back as another player's P2.
		public void ShootBall(Vector2 direction)
		{
			ActionNode action = new ActionNode(ActionNodeType.CANNON_SHOT);
			action.direction = direction;
			recordAction(action);
		}

		public void CannonBall(BallScript.BallColor color)
		{
			ActionNode action = new ActionNode(ActionNodeType.CANNON_BALL);
			action.color = color;
			recordAction(action);
		}

		public void PreviewBall(BallScript.BallColor color)
		{
			ActionNode action = new ActionNode(ActionNodeType.PREVIEW_BALL);
			action.color = color;
			recordAction(action);
		}

		public void HoldBall(BallScript.BallColor color)
		{
			ActionNode action = new ActionNode(ActionNodeType.HOLD_BALL);
			action.color = color;
			recordAction(action);
		}

		public void NewLine(BallInfo[] matrixInfo)
		{
			ActionNode action = new ActionNode(ActionNodeType.NEW_LINE);
			action.matrixInfo = matrixInfo;
			recordAction(action);
		}

		void recordAction(ActionNode action)
		{
			// Actions raised by the replay's own calls are skipped, so P2's moves never enter P1's
			// recording.
			if(!isP2Acting)
			{
				// Stamped with the clock that the replay compares against.
				action.time = time;
				GetComponent<SerializeGameScript>().addNewAction(action);
			}
		}

    #endregion




}
