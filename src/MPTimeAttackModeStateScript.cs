/*
 * Runs a two-player race in which each player has a countdown clock and a player whose clock drops
 * below zero loses. Start builds both boards and freezes cannons, holds and pause buttons. Update
 * lifts that freeze once the 2.5-second intro ends, then drains both clocks every frame. Board
 * callbacks are routed by comparing the matrix GameObject with P1Matrix or P2Matrix, so every
 * per-player value has a P1 and a P2 twin. Once the inherited isGameOver flag is set, Update stops
 * the clocks and gameOver returns early, while exitScene shows both result screens five seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MPTimeAttackModeStateScript : GameStateScript
{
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
    public DynamicTextScript P1GameEndText;
    public DynamicTextScript P2GameEndText;

    /// <summary>
    /// True from Start until the intro closes; clearing it makes the intro block in Update run on a
    /// single frame.
    /// </summary>
    private bool drawGUILevelGoalInfo = false;
    /// <summary>
    /// Absolute Time.time deadline for the intro, not a duration.
    /// </summary>
    private float closeInfoTime = 0.0f;

    public GUILevelGoalsScript P1GuiLevelGoals;
    public GUILevelGoalsScript P2GuiLevelGoals;

    /// <summary>
    /// Seconds each clock starts from; Start copies it into both P1Time and P2Time.
    /// </summary>
    public float initialTime;
    /// <summary>
    /// Remaining seconds for a player: drained by Update, raised by AddTime, clamped to 0 when it
    /// runs out, and passed truncated to the result screen.
    /// </summary>
    private float P1Time;
    private float P2Time;

    /// <summary>
    /// Elapsed seconds since Start, counted alongside the clocks and stopped by the same isGameOver
    /// check.
    /// </summary>
    private float P1AcumTime;
    private float P2AcumTime;

    public GUIPauseScript P1GuiPause;
    public GUIPauseScript P2GuiPause;

    public AlienScript P1Alien;
    public AlienScript P2Alien;

    public GUILevelCompleteScript P1GuiLevelComplete;
    public GUILevelCompleteScript P2GuiLevelComplete;

    /// <summary>
    /// Start copies one of each pair into P1GuiPause and P2GuiPause depending on whether the game
    /// is unlocked; setPause only touches the chosen one.
    /// </summary>
    public GUIPauseScript P1GuiPauseNormal;
    public GUIPauseScript P1GuiPauseFullGame;
    public GUIPauseScript P2GuiPauseNormal;
    public GUIPauseScript P2GuiPauseFullGame;

    void Start()
    {
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
        // Ball size shrinks as the board widens so the product of ball size and width stays at
        // minBallSize times minMatrixWidth; a board twice minMatrixWidth wide gets balls half of
        // minBallSize.
        gameSetup.ballSize = (GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth) / gameSetup.matrixWidth;

        // Logs an analytics event for entering this scene and removes the banner before play.
        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("enterScene", "true");
        FlurryAndroid.logEvent("MPTimeAttackModeScene", p);
        FlurryAndroid.destroyBanner();

        //Persistent settings
        Time.timeScale = 1.0f;

        AudioManager.stopAllSFX();
        AudioManager.stopAllMusic();

        //scores
        P1Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);
        P2Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);

        P1Combo.GetComponent<ComboScript>().setMultiplier(1);
        P2Combo.GetComponent<ComboScript>().setMultiplier(1);

        P1Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
        P1Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
        P1Matrix.GetComponent<MatrixScript>().generateMatrixFromArray(P1Matrix.GetComponent<MatrixScript>().getRandomMatrixArray(6));
        P1Matrix.GetComponent<MatrixScript>().isInitialized = true;
        P2Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
        P2Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
        P2Matrix.GetComponent<MatrixScript>().generateMatrixFromArray(P2Matrix.GetComponent<MatrixScript>().getRandomMatrixArray(6));
        P2Matrix.GetComponent<MatrixScript>().isInitialized = true;


        //for gameSceneInfo;
        drawGUILevelGoalInfo = true;
        // If Start runs at Time.time 3.0, the intro closes on the first frame after 5.5.
        closeInfoTime = Time.time + 2.5f;

        //cannons and Holds
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        // Shooting, the cannon timer, hold and pause stay off during the intro; the intro block in
        // Update turns them back on.
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;
        P1PauseButton.isActive = false;

        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;
        P2PauseButton.isActive = false;

        //set time
        P1Time = initialTime;
        // Both clocks start equal, so neither player has a head start.
        P2Time = initialTime;

        //init guiPause
        if (gameSetup.GetComponent<Settings>().isGameUnlocked)
        {
            // An unlocked game uses the normal pause menu, otherwise the full-game variant.
            P1GuiPause = P1GuiPauseNormal;
            P2GuiPause = P2GuiPauseNormal;
        }
        else
        {
            P1GuiPause = P1GuiPauseFullGame;
            P2GuiPause = P2GuiPauseFullGame;
        }        

        // The goal text is shown for the intro and hidden again by Update once closeInfoTime
        // passes.
        P1GuiLevelGoals.gameObject.SetActiveRecursively(true);
        P1GuiLevelGoals.init("Clear all the balls\nbefore P2");
        P2GuiLevelGoals.gameObject.SetActiveRecursively(true);
        P2GuiLevelGoals.init("Clear all the balls\nbefore P1");
    }

    void Update()
    {
        //closeInfo
        if (drawGUILevelGoalInfo && Time.time > closeInfoTime)
        {
            // Cleared first so this block never repeats; the comparison is strict, so a frame at
            // exactly closeInfoTime still waits.
            drawGUILevelGoalInfo = false;

            // Colors are gathered from the boards that Start filled, before the previews and
            // cannons pick their first balls.
            calculateLevelBallColorList();
            P1Preview.setRandomPreviewColorAndType();
            P1Cannon.GetComponent<CannonScript>().setNewBall();
            P2Preview.setRandomPreviewColorAndType();
            P2Cannon.GetComponent<CannonScript>().setNewBall();

            //ceils
            P1Ceil.GetComponent<CeilTimeAttackScript>().init();
            // Ceilings start only here, so they don't move during the intro.
            P2Ceil.GetComponent<CeilTimeAttackScript>().init();

            P1GuiLevelGoals.gameObject.SetActiveRecursively(false);
            P2GuiLevelGoals.gameObject.SetActiveRecursively(false);

            //Cannons and Holds
            P1Cannon.GetComponent<CannonControlScript>().enabled = true;
            P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
            P1Hold.GetComponent<HoldScript>().enabled = true;
            P1PauseButton.isActive = true;

            P2Cannon.GetComponent<CannonControlScript>().enabled = true;
            P2Cannon.GetComponent<CannonTimerScript>().enabled = true;
            P2Hold.GetComponent<HoldScript>().enabled = true;
            P2PauseButton.isActive = true;

            //Audio
            string song = string.Empty;
            // An even coin flip picks one of two music tracks, played looped.
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f)
            {
                song = "INGAME";
            }
            else
            {
                song = "INGAME_DOS";
            }

            AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/" + song) as AudioClip, true);
        }

        //pause
        if (P1PauseButton.Pressed || P2PauseButton.Pressed)
        {
            // setPause clears both Pressed flags, so a press triggers this only once.
            setPause(true);
        }

        //time, stopped when the match ends
        if (isGameOver)
            return;
        // Both clocks drain from the first frame, including the 2.5-second intro, since nothing
        // here checks drawGUILevelGoalInfo; with initialTime 60 they read 57 when play starts.
        P1Time -= Time.deltaTime;
        P2Time -= Time.deltaTime;
        //sumamos al acumulado actual
        P1AcumTime += Time.deltaTime;
        P2AcumTime += Time.deltaTime;

        //time
        P1HUDTime.setValue((int)P1Time);
        // The int cast truncates toward zero, so the HUD reads 0 during the last second and also
        // for a value like -0.2 before the clamp below.
        P2HUDTime.setValue((int)P2Time);

        // P1 is checked first: if both clocks go negative on one frame, P1's gameOver runs and the
        // early return in gameOver ignores P2's call, so P1 loses a tie.
        if (P1Time < 0.0f)
        {
            // Clamped so the result screen reports 0 instead of a negative time.
            P1Time = 0.0f;
            gameOver(P1Matrix.GetComponent<MatrixScript>());
        }
        if (P2Time < 0.0f)
        {
            P2Time = 0.0f;
            gameOver(P2Matrix.GetComponent<MatrixScript>());
        }
    }

    public override void initGame()
    {
        base.initGame();
    }

    /// <summary>
    /// The matrix passed in belongs to the losing player; the other player is shown as the winner.
    /// </summary>
    public override void gameOver(MatrixScript matrix)
    {
        // Both clocks can run out on the same frame, so this guard keeps the end sequence from
        // running more than once.
        if (isGameOver)
            return;

        base.gameOver(matrix);

        P1GameEndText.renderer.enabled = true;
        P2GameEndText.renderer.enabled = true;

        // Any matrix other than P1's lands in the else branch and is treated as P2 losing.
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
        }

        //Audio
        AudioManager.stopAllMusic();
        // All three clips start together on every game over, whoever won.
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);

        //hold and Cannon
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        // Controls go off so neither player can keep shooting while the result waits.
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;

        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;

        //matrix
        P1Matrix.GetComponent<ShakeMatrixScript>().EndShaking();
        P2Matrix.GetComponent<ShakeMatrixScript>().EndShaking();

        // The coroutine is started by its name string, so renaming exitScene without changing this
        // string stops the result screens from appearing.
        StartCoroutine("exitScene");
    }

    IEnumerator exitScene()
    {
        // WaitForSeconds counts scaled time, so these five seconds follow Time.timeScale.
        yield return new WaitForSeconds(5f);

        P1GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P1GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P1GuiLevelComplete.currentModeSceneName = "MPTimeAttackModeScene";
        // The remaining clock is passed truncated; a player whose clock ran out reports 0.
        P1GuiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, (int)P1Time, 0, false, false, false);
        
        P2GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P2GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P2GuiLevelComplete.currentModeSceneName = "MPTimeAttackModeScene";
        P2GuiLevelComplete.init(P2MaxCombo, P2PoppedBallsScore, P2DroppedBallsScore, (int)P2Time, 0, false, false, false);
    }

    /// <summary>
    /// Routes by the matrix GameObject: the matching player's ceiling shot count advances and their
    /// cannon is reloaded, leaving the other player's side as it is.
    /// </summary>
    public override void ballRelocated(GameObject matrix)
    {
        if (matrix == P1Matrix)
        {
            // SendMessage finds incNumShot by name on the ceiling's components, so the receiving
            // method's name must match this string.
            P1Ceil.SendMessage("incNumShot");

            P1Cannon.GetComponent<CannonScript>().setNewBall();
        }
        else if (matrix == P2Matrix)
        {
            P2Ceil.SendMessage("incNumShot");

            P2Cannon.GetComponent<CannonScript>().setNewBall();
        }

        // Runs for any matrix, even one matching neither player, and resets every ball on both
        // boards to InactiveBall.
        clearBallLayers();
    }

    public void generateNewMatrixLine()
    {
        // Adds a line to P1's board only.
        P1Matrix.GetComponent<MatrixScript>().addNewRandomLine();
    }

    /// <summary>
    /// Keeps the popped total for the result screen and feeds the same amount to the animated
    /// score; a matrix matching neither player is ignored.
    /// </summary>
    public void AddPoppedScore(MatrixScore matrixScore)
    {
        if (matrixScore.matrix == P1Matrix)
        {
            P1PoppedBallsScore += matrixScore.score;
            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
        else if (matrixScore.matrix == P2Matrix)
        {
            P2PoppedBallsScore += matrixScore.score;
            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
    }

    /// <summary>
    /// Same routing as AddPoppedScore, but for the dropped total, which the result screen receives
    /// separately.
    /// </summary>
    public void AddDroppedScore(MatrixScore matrixScore)
    {
        if (matrixScore.matrix == P1Matrix)
        {
            P1DroppedBallsScore += matrixScore.score;
            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
        else if (matrixScore.matrix == P2Matrix)
        {
            P2DroppedBallsScore += matrixScore.score;
            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
    }

    /// <summary>
    /// The score field is added as seconds: P1Time 12.3 with a score of 5 becomes 17.3.
    /// </summary>
    public void AddTime(MatrixScore matrixScore)
    {
        if (matrixScore.matrix == P1Matrix)
        {
            P1Time += matrixScore.score;
        }
        else if (matrixScore.matrix == P2Matrix)
        {
            P2Time += matrixScore.score;
        }
    }

    /// <summary>
    /// Shows or hides the chosen pause menus and turns both players' controls off while paused and
    /// back on when resumed.
    /// </summary>
    public override void setPause(bool pause)
    {
        base.setPause(pause);

        P1GuiPause.gameObject.SetActiveRecursively(pause);
        P1GuiPause.modeSceneName = "MPTimeAttackModeScene";
        P1GuiPause.exitSceneName = "MainSceneFrontEnd";

        P2GuiPause.gameObject.SetActiveRecursively(pause);
        P2GuiPause.modeSceneName = "MPTimeAttackModeScene";
        P2GuiPause.exitSceneName = "MainSceneFrontEnd";

        P1Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P1Hold.GetComponent<HoldScript>().enabled = !pause;

        P2Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P2Hold.GetComponent<HoldScript>().enabled = !pause;

        // Clearing Pressed stops Update from calling setPause(true) again on the next frame; the
        // buttons stay active and show their off texture.
        P1PauseButton.Pressed = false;
        P1PauseButton.isActive = true;
        P1PauseButton.renderer.material.mainTexture = P1PauseButton.off;

        P2PauseButton.Pressed = false;
        P2PauseButton.isActive = true;
        P2PauseButton.renderer.material.mainTexture = P2PauseButton.off;
    }

    /// <summary>
    /// The same world position is mapped into each board's grid, and the balls around that cell on
    /// both boards move to the Ball layer; clearBallLayers undoes it.
    /// </summary>
    public override void checkBallLayers(Vector3 worldpos)
    {
        // worldToMatrix runs twice per board, once for each coordinate, and the int casts
        // truncate.
        int x = (int)Util.worldToMatrix(P1Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
        int y = (int)Util.worldToMatrix(P1Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;

        List<GameObject> list = P1Matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x, y);
        foreach (GameObject o in list)
        {
            o.layer = LayerMask.NameToLayer("Ball");
        }

        int x2 = (int)Util.worldToMatrix(P2Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
        int y2 = (int)Util.worldToMatrix(P2Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;

        List<GameObject> list2 = P2Matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x2, y2);
        foreach (GameObject o in list2)
        {
            o.layer = LayerMask.NameToLayer("Ball");
        }
    }

    /// <summary>
    /// Puts every ball on both boards back on InactiveBall.
    /// </summary>
    public override void clearBallLayers()
    {
        List<GameObject> list = P1Matrix.GetComponent<MatrixScript>().getMatrixBallList();
        foreach (GameObject o in list)
        {
            o.layer = LayerMask.NameToLayer("InactiveBall");
        }

        List<GameObject> list2 = P2Matrix.GetComponent<MatrixScript>().getMatrixBallList();
        foreach (GameObject o in list2)
        {
            o.layer = LayerMask.NameToLayer("InactiveBall");
        }
    }
}
