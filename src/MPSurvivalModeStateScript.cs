/*
 * Runs a two-player versus match in which each player clears a separate ball matrix, and the first
 * matrix reported to gameOver loses. Start builds both boards and HUDs with controls off. Update
 * waits 2.5 seconds while the goal panels show, then deals the first balls, turns on cannons, hold
 * and pause buttons, and picks music. After that, callbacks route score, combo, shot and line
 * events to the P1 or P2 objects by comparing the matrix they carry. gameOver freezes both sides,
 * and after five seconds a results panel appears for each player.
 */
using UnityEngine;  
using System.Collections;

public class MPSurvivalModeStateScript : GameStateScript {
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

    public Sprite P1DefeatLine;
    public Sprite P2DefeatLine;

    /// <summary>
    /// Match time in seconds, counted up in Update while the match is running and shown to both
    /// players as a whole number. It is also passed to the results panels.
    /// </summary>
    private float time;

    public DynamicTextScript P1GameEndText;
    public DynamicTextScript P2GameEndText;

    public GUILevelGoalsScript P1GuiLevelGoals;
    public GUILevelGoalsScript P2GuiLevelGoals;
    /// <summary>
    /// True from Start until the goal-panel delay ends. It gates the one-time setup in Update, so
    /// that setup runs only on the first frame past closeInfoTime.
    /// </summary>
    private bool drawGUILevelGoalInfo;
    private float closeInfoTime;

    public GUIPauseScript P1GuiPause;
    public GUIPauseScript P2GuiPause;

    public GUILevelCompleteScript P1GuiLevelComplete;
    public GUILevelCompleteScript P2GuiLevelComplete;

    public AlienScript P1Alien;
    public AlienScript P2Alien;

    /// <summary>
    /// Two pause-panel variants per player; Start copies one of each into P1GuiPause and
    /// P2GuiPause, and those are the panels setPause shows.
    /// </summary>
    public GUIPauseScript P1GuiPauseNormal;
    public GUIPauseScript P1GuiPauseFullGame;
    public GUIPauseScript P2GuiPauseNormal;
    public GUIPauseScript P2GuiPauseFullGame;

    private void Start() {
        // +++ init GameSetup
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

        // +++ set ball size from the number of balls 
        gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;

        // +++ Flurry
        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("enterScene", "true");
        FlurryAndroid.logEvent("MPSurvivalModeScene", parameters, false);
        FlurryAndroid.destroyBanner();

        // Sets the time scale back to 1 so the match runs at normal speed after any slowed or
        // stopped scene.
        Time.timeScale = 1;

        // +++ stop loaded audio
        AudioManager.stopAllSFX();
        AudioManager.stopAllMusic();

        // init score HUD
        P1Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", .4f);
        P2Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", .4f);

        // +++ set color list
        System.Collections.Generic.List<BallScript.BallColor> ballColorList = new System.Collections.Generic.List<BallScript.BallColor>();
        for (int i = 0; i < gameSetup.numBallColors; i++) {
            ballColorList.Add((BallScript.BallColor)i);
        }

        // +++ set P1 ball matrix
        P1Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
        P1Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
        P1Matrix.GetComponent<MatrixScript>().randomBallColorList = ballColorList;
        // Each board starts from its own random array of 5 rows, so the two players get different
        // layouts built from the same colours.
        BallInfo[,] ballMatrixArray = P1Matrix.GetComponent<MatrixScript>().getRandomMatrixArray(5);
        // generte matrix
        P1Matrix.GetComponent<MatrixScript>().generateMatrixFromArray(ballMatrixArray);
        // isInitialized is set only after generateMatrixFromArray has built the balls.
        P1Matrix.GetComponent<MatrixScript>().isInitialized = true;

        // +++ set P2 ball matrix
        P2Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
        P2Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
        P2Matrix.GetComponent<MatrixScript>().randomBallColorList = ballColorList;
        BallInfo[,] ballMatrixArrayP2 = P2Matrix.GetComponent<MatrixScript>().getRandomMatrixArray(5);
        // generte matrix
        P2Matrix.GetComponent<MatrixScript>().generateMatrixFromArray(ballMatrixArrayP2);
        P2Matrix.GetComponent<MatrixScript>().isInitialized = true;

        // +++ init combos
        P1Combo.GetComponent<ComboScript>().setMultiplier(1);
        P2Combo.GetComponent<ComboScript>().setMultiplier(1);

        // +++ draw P1 defeat line
        P1DefeatLine.Play("IdleBlue", false, false, 0);
        P2DefeatLine.Play("IdleBlue", false, false, 0);

        // Starts the 2.5-second goal display; Update keys off both of these fields to end it.
        drawGUILevelGoalInfo = true;
        closeInfoTime = Time.time + 2.5f;

        // Input is locked for both players during the goal display and is unlocked in Update once
        // closeInfoTime passes.
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;
        P1PauseButton.isActive = false;
        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;
        P2PauseButton.isActive = false;

        time = 0;
        P1HUDTime.setValue((int)time);
        P2HUDTime.setValue((int)time);

        // +++ set normal/gold gui pause
        if (gameSetup.GetComponent<Settings>().isGameUnlocked) {
            P1GuiPause = P1GuiPauseNormal;
            P2GuiPause = P2GuiPauseNormal;
        }
        else {
            P1GuiPause = P1GuiPauseFullGame;
            P2GuiPause = P2GuiPauseFullGame;
        }

        // +++ gui level goal
        P1GuiLevelGoals.gameObject.SetActiveRecursively(true);
        P1GuiLevelGoals.init("Clear all the balls\nbefore P2");
        P2GuiLevelGoals.gameObject.SetActiveRecursively(true);
        P2GuiLevelGoals.init("Clear all the balls\nbefore P1");
    }

    private void Update() {
        // Once closeInfoTime has passed, the flag is cleared first so this block runs a single
        // time. The ball colour list is recalculated before previews and cannon balls are chosen,
        // then both players' controls are enabled together.
        if (drawGUILevelGoalInfo && Time.time > closeInfoTime) {
            drawGUILevelGoalInfo = false;
            calculateLevelBallColorList();
            P1Preview.setRandomPreviewColorAndType();
            P1Cannon.GetComponent<CannonScript>().setNewBall();
            P2Preview.setRandomPreviewColorAndType();
            P2Cannon.GetComponent<CannonScript>().setNewBall();

            // +++ close gui
            P1GuiLevelGoals.gameObject.SetActiveRecursively(false);
            P2GuiLevelGoals.gameObject.SetActiveRecursively(false);

            // +++ enable cannon and timer
            P1Cannon.GetComponent<CannonControlScript>().enabled = true;
            P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
            P1Hold.GetComponent<HoldScript>().enabled = true;
            P1PauseButton.isActive = true;
            P2Cannon.GetComponent<CannonControlScript>().enabled = true;
            P2Cannon.GetComponent<CannonTimerScript>().enabled = true;
            P2Hold.GetComponent<HoldScript>().enabled = true;
            P2PauseButton.isActive = true;

            // +++ play game music
            string musicName = string.Empty;
            // Each match has an even chance of playing either of the two in-game music tracks,
            // which loop.
            if (Random.Range(0f, 1f) < 0.5f) {
                musicName = "INGAME";
            }
            else {
                musicName = "INGAME_DOS";
            }
            AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/" + musicName) as AudioClip, true);
        }

        // +++ check for ScenePauseButton 
        if (P1PauseButton.Pressed || P2PauseButton.Pressed) {
            setPause(true);
        }

        // +++ calc time, stopped when the match ends
        if (isGameOver)
            return;
        time += Time.deltaTime;
        P1HUDTime.setValue((int)time);
        P2HUDTime.setValue((int)time);
    }

    public override void initGame() {
        base.initGame();
    }

    public override void gameOver(MatrixScript matrix) {
        // Both matrices can report a loss, so later calls return here; otherwise the end text,
        // sounds and exit coroutine would run again.
        if (isGameOver) {
            return;
        }

        base.gameOver(matrix);

        P1GameEndText.renderer.enabled = true;
        P2GameEndText.renderer.enabled = true;

        // +++ init GameEndText
        if (matrix == P1Matrix.GetComponent<MatrixScript>()) {
            P1GameEndText.init("youLose", false);
            P2GameEndText.init("P2Wins", false);
            P1Alien.playAnimation("Lose", "Idle", 0);
            P2Alien.playAnimation("Win3", "Idle", 0);
        }
        else {
            P1GameEndText.init("P1Wins", false);
            P2GameEndText.init("youLose", false);
            P1Alien.playAnimation("Win3", "Idle", 0);
            P2Alien.playAnimation("Lose", "Idle", 0);
        }

        // +++ Audio
        AudioManager.stopAllMusic();
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);

        // +++ stop cannon
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;
        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;

        // stop shaking the matrix
        P1Matrix.GetComponent<ShakeMatrixScript>().EndShaking();
        P2Matrix.GetComponent<ShakeMatrixScript>().EndShaking();

        // Started by name, so the coroutine can be stopped by that same name.
        StartCoroutine("exitScene");
    }

    IEnumerator exitScene() {
        // WaitForSeconds uses scaled time, so the results panels appear five seconds after the end
        // while the time scale stays at 1.
        yield return new WaitForSeconds(5);
        // +++ init and draw level complete
        P1GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P1GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P1GuiLevelComplete.currentModeSceneName = "MPSurvivalModeScene";
        // Each panel gets that player's best combo, popped and dropped scores, and the shared
        // match time.
        P1GuiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, (int)time, 0, false, false, false);
        P2GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P2GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P2GuiLevelComplete.currentModeSceneName = "MPSurvivalModeScene";
        P2GuiLevelComplete.init(P2MaxCombo, P2PoppedBallsScore, P2DroppedBallsScore, (int)time, 0, false, false, false);
    }

    /// <summary>
    /// Called after a shot ball settles in a matrix. It counts the shot on that player's ceiling,
    /// loads the next ball into that player's cannon, then resets ball layers on both boards. A
    /// matrix that is neither player's skips straight to the layer reset.
    /// </summary>
    public override void ballRelocated(GameObject matrix) {
        // clear Ball layer
        if (matrix == P1Matrix) {
            // SendMessage reaches the ceiling's handler only by the method name incNumShot.
            P1Ceil.SendMessage("incNumShot");

            // +++ notify matrixCannon to set a new ball
            P1Cannon.GetComponent<CannonScript>().setNewBall();
        }
        else if (matrix == P2Matrix) {
            P2Ceil.SendMessage("incNumShot");

            // +++ notify matrixCannon to set a new ball
            P2Cannon.GetComponent<CannonScript>().setNewBall();
        }
        clearBallLayers();
    }

    /// <summary>
    /// Adds a random line to P1's matrix only; MatrixFall adds to whichever matrix it is given.
    /// </summary>
    public void generateNewMatrixLine() {
        P1Matrix.GetComponent<MatrixScript>().addNewRandomLine();
    }

    /// <summary>
    /// Popped and dropped points are kept in separate totals for the results screen, but both feed
    /// the same running score display.
    /// </summary>
    public void AddPoppedScore(MatrixScore matrixScore) {
        if (matrixScore.matrix == P1Matrix) {
            P1PoppedBallsScore += matrixScore.score;
            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
        else if (matrixScore.matrix == P2Matrix) {
            P2PoppedBallsScore += matrixScore.score;
            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
    }

    public void AddDroppedScore(MatrixScore matrixScore) {
        if (matrixScore.matrix == P1Matrix) {
            P1DroppedBallsScore += matrixScore.score;
            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
        else if (matrixScore.matrix == P2Matrix) {
            P2DroppedBallsScore += matrixScore.score;
            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
    }

    /// <summary>
    /// Only P1's matrix is checked. Any other matrix, including one that belongs to neither player,
    /// raises P2's combo.
    /// </summary>
    public void AddComboMultiplier(MatrixScore matrixScore) {
        if (matrixScore.matrix == P1Matrix) {
            P1Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
        }
        else {
            P2Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
        }
    }

    public void MatrixFall(GameObject matrix) {
        matrix.GetComponent<MatrixScript>().addNewRandomLine();
    }

    /// <summary>
    /// Pausing or resuming always affects both players: both panels are shown or hidden, and both
    /// cannons, timers and holds are switched to match.
    /// </summary>
    public override void setPause(bool pause) {
        base.setPause(pause);

        // display gui pause
        P1GuiPause.gameObject.SetActiveRecursively(pause);
        P1GuiPause.modeSceneName = "MPSurvivalModeScene";
        P1GuiPause.exitSceneName = "MainSceneFrontEnd";

        // display gui pause
        P2GuiPause.gameObject.SetActiveRecursively(pause);
        P2GuiPause.modeSceneName = "MPSurvivalModeScene";
        P2GuiPause.exitSceneName = "MainSceneFrontEnd";

        // +++ disable Cannon timers
        P1Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P1Hold.GetComponent<HoldScript>().enabled = !pause;
        P2Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P2Hold.GetComponent<HoldScript>().enabled = !pause;

        // +++ enable ScenePauseButton 
        P1PauseButton.Pressed = false;
        P1PauseButton.isActive = true;
        P1PauseButton.renderer.material.mainTexture = P1PauseButton.off;
        P2PauseButton.Pressed = false;
        P2PauseButton.isActive = true;
        P2PauseButton.renderer.material.mainTexture = P2PauseButton.off;
    }

    /// <summary>
    /// Maps the world position into cell coordinates on each board in turn. Only the balls next to
    /// that cell are moved to the "Ball" layer, so on each board only those neighbours share the
    /// "Ball" layer, which clearBallLayers leaves on none. Each board's conversion uses its own
    /// matrix transform, so the same point gives different cells on P1 and P2.
    /// </summary>
    public override void checkBallLayers(Vector3 worldpos) {
        int mtx1 = (int)Util.worldToMatrix(P1Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
        int mty1 = (int)Util.worldToMatrix(P1Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;
        System.Collections.Generic.List<GameObject> adjacentBallArray = P1Matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(mtx1, mty1);
        foreach (GameObject go in adjacentBallArray) {
            go.layer = LayerMask.NameToLayer("Ball");
        }

        int mtx2 = (int)Util.worldToMatrix(P2Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
        int mty2 = (int)Util.worldToMatrix(P2Matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;
        System.Collections.Generic.List<GameObject> adjacentBallArrayP2 = P2Matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(mtx2, mty2);
        foreach (GameObject go in adjacentBallArrayP2) {
            go.layer = LayerMask.NameToLayer("Ball");
        }
    }

    /// <summary>
    /// Moves every ball on both boards to the "InactiveBall" layer. This undoes checkBallLayers,
    /// and ballRelocated calls it after each shot settles.
    /// </summary>
    public override void clearBallLayers() {
        System.Collections.Generic.List<GameObject> ballList1 = P1Matrix.GetComponent<MatrixScript>().getMatrixBallList();
        foreach (GameObject go in ballList1) {
            go.layer = LayerMask.NameToLayer("InactiveBall");
        }

        System.Collections.Generic.List<GameObject> ballList2 = P2Matrix.GetComponent<MatrixScript>().getMatrixBallList();
        foreach (GameObject go in ballList2) {
            go.layer = LayerMask.NameToLayer("InactiveBall");
        }
    }
}
