/*
 * Runs a two-player tug of war in which each settled shot and each popped group pushes a shared
 * bar and both ceilings by the same amount, upward for P1 and downward for P2. Start fixes both
 * boards at 12 balls wide. Update loads the first balls after a 2.5-second intro, then counts down
 * ceilTime and adds a random line to both boards each time it runs out. Each player draws colors
 * from a separate list built from their own board. gameOver marks the losing board and starts
 * exitScene, which shows both result screens five seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TugOfWarModeStateScript : GameStateScript
{
    /// <summary>
    /// Board width for this mode; Start writes it into the shared GameSetup before ball size is
    /// derived from it.
    /// </summary>
    private int tugOfWarNumBalls = 12;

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
    /// <summary>
    /// Seconds left until both boards get a new line; Start overwrites any inspector value with
    /// newLineTime.
    /// </summary>
    public float ceilTime;
    public Text3D P1HUDTime;
    public Text3D P2HUDTime;
    public DynamicTextScript P1GameEndText;
    public DynamicTextScript P2GameEndText;
    public List<BallScript.BallColor> P1BallColorList;
    /// <summary>
    /// P2's color list; P1 uses the inherited ballColorList instead.
    /// </summary>
    public List<BallScript.BallColor> P2BallColorList;
    /// <summary>
    /// Interval in seconds between new lines, and the value ceilTime resets to.
    /// </summary>
    public float newLineTime;

    private bool drawGUILevelGoalInfo = false;
    private float closeInfoTime = 0.0f;

    /// <summary>
    /// Moved along y by the same offsets as the ceilings, so its position records the running
    /// balance between the players.
    /// </summary>
    public Transform tugBar;

    public GUIPauseScript P1GuiPause;
    public GUIPauseScript P2GuiPause;

    public GUILevelCompleteScript P1GuiLevelComplete;
    public GUILevelCompleteScript P2GuiLevelComplete;

    public Sprite P1DefeatLine;
    public Sprite P2DefeatLine;

    public GUIPauseScript P1GuiPauseNormal;
    public GUIPauseScript P1GuiPauseFullGame;
    public GUIPauseScript P2GuiPauseNormal;
    public GUIPauseScript P2GuiPauseFullGame;

    void Start()
    {
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();        
        // Must come before the ballSize line below, which divides by this width, giving a ball
        // size of minBallSize times minMatrixWidth over 12.
        gameSetup.matrixWidth = tugOfWarNumBalls;

        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("enterScene", "true");
        FlurryAndroid.logEvent("TugOfWarModeScene", p);
        FlurryAndroid.destroyBanner();   
        
        Time.timeScale = 1.0f;
        gameSetup.ballSize = (GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth) / gameSetup.matrixWidth;
        
        P1Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);
        P2Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);

        P1Combo.GetComponent<ComboScript>().setMultiplier(1);
        P2Combo.GetComponent<ComboScript>().setMultiplier(1);

        //bars
        P1DefeatLine.Play("IdleBlue", false, false, 0);
        // Both defeat lines start on the same idle animation.
        P2DefeatLine.Play("IdleBlue", false, false, 0);

        P1Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
        P1Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
        P1Matrix.GetComponent<MatrixScript>().generateMatrixFromArray(P1Matrix.GetComponent<MatrixScript>().getRandomMatrixArray(3));
        P1Matrix.GetComponent<MatrixScript>().isInitialized = true;
        P2Matrix.GetComponent<MatrixScript>().matrixWidth = gameSetup.matrixWidth;
        P2Matrix.GetComponent<MatrixScript>().ballSize = gameSetup.ballSize;
        P2Matrix.GetComponent<MatrixScript>().generateMatrixFromArray(P2Matrix.GetComponent<MatrixScript>().getRandomMatrixArray(3));
        P2Matrix.GetComponent<MatrixScript>().isInitialized = true;

        //for gameSceneInfo;
        drawGUILevelGoalInfo = true;
        // Deadline for the intro block in Update, 2.5 seconds after Start.
        closeInfoTime = Time.time + 2.5f;

        // The countdown starts full and the HUD shows it at once, before the first Update.
        ceilTime = newLineTime;
        P1HUDTime.setValue((int)ceilTime);
        P2HUDTime.setValue((int)ceilTime);
    }

    void Update()
    {
        //closeInfo
        if (drawGUILevelGoalInfo && Time.time > closeInfoTime)
        {
            // Cleared first so the intro block runs on one frame only.
            drawGUILevelGoalInfo = false;
            
            // Both players' color lists are rebuilt from the filled boards before previews and
            // cannons pick balls, so each side starts with colors from its own board.
            calculateLevelBallColorList();
            P1Preview.setRandomPreviewColorAndType();
            P1Cannon.GetComponent<CannonScript>().setNewBall();
            P2Preview.setRandomPreviewColorAndType();
            P2Cannon.GetComponent<CannonScript>().setNewBall();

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
            // setPause clears both Pressed flags, so a press triggers this once.
            setPause(true);
        }

        //ceil
        ceilTime -= Time.deltaTime;
        // The countdown runs from the first frame, through the intro and without checking
        // isGameOver. With newLineTime 8 the first lines arrive about 8 seconds after Start, and
        // the reset to a full newLineTime drops any overshoot from the last frame.
        if (ceilTime <= 0.0f)
        {
            // Both boards always get a line on the same frame.
            P1Matrix.GetComponent<MatrixScript>().addNewRandomLine();
            P2Matrix.GetComponent<MatrixScript>().addNewRandomLine();

            ceilTime = newLineTime;
        }

        //HUD
        P1HUDTime.setValue((int)ceilTime);
        // Truncation means the HUD reads 0 during the last second before a new line.
        P2HUDTime.setValue((int)ceilTime);
    }
    
    public override void initGame()
    {
        base.initGame();
    }

    /// <summary>
    /// The matrix passed in is the loser's; the early return stops a second call from repeating the
    /// end sequence.
    /// </summary>
    public override void gameOver(MatrixScript matrix)
    {
        if (isGameOver)
            return;

        base.gameOver(matrix);

        P1GameEndText.renderer.enabled = true;
        P2GameEndText.renderer.enabled = true;

        // Any matrix other than P1's is treated as P2 losing.
        if (matrix == P1Matrix.GetComponent<MatrixScript>())
        {
            P1GameEndText.init("youLose", false);
            P2GameEndText.init("P2Wins", false);
        }
        else
        {
            P1GameEndText.init("P1Wins", false);
            P2GameEndText.init("youLose", false);
        }

        //hold and Cannon
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        // Controls go off so neither player keeps shooting during the five-second wait.
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;

        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;

        //matrix
        P1Matrix.GetComponent<ShakeMatrixScript>().EndShaking();
        P2Matrix.GetComponent<ShakeMatrixScript>().EndShaking();

        // Started by name, so this string must match the coroutine's method name.
        StartCoroutine("exitScene");
    }

    IEnumerator exitScene()
    {
        yield return new WaitForSeconds(5f);

        P1GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P1GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P1GuiLevelComplete.currentModeSceneName = "TugOfWarModeScene";
        // The time argument is 0 because this mode keeps no per-player clock.
        P1GuiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, 0, 0, false, false, false);

        P2GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P2GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P2GuiLevelComplete.currentModeSceneName = "TugOfWarModeScene";
        P2GuiLevelComplete.init(P2MaxCombo, P2PoppedBallsScore, P2DroppedBallsScore, 0, 0, false, false, false);
    }

    /// <summary>
    /// A settled P1 shot moves both ceilings and the bar up 0.25, and a P2 shot moves them down
    /// 0.25, so one shot from each nets zero.
    /// </summary>
    public override void ballRelocated(GameObject matrix)
    {
        if (matrix == P1Matrix)
        {
            P1Ceil.SendMessage("MoveCeil", 0.25f);
            P2Ceil.SendMessage("MoveCeil", 0.25f);
            //tug
            tugBar.position += new Vector3(0, 0.25f, 0);

            // Only the shooting player's cannon is reloaded.
            P1Cannon.GetComponent<CannonScript>().setNewBall();
        }
        else if (matrix == P2Matrix)
        {
            P1Ceil.SendMessage("MoveCeil", -0.25f);
            P2Ceil.SendMessage("MoveCeil", -0.25f);
            //tug
            tugBar.position += new Vector3(0, -0.25f, 0);

            P2Cannon.GetComponent<CannonScript>().setNewBall();
        }

        // Runs for any matrix and returns every ball on both boards to InactiveBall.
        clearBallLayers();
    }

    /// <summary>
    /// Adds a line to P1's board only.
    /// </summary>
    public void generateNewMatrixLine()
    {
        P1Matrix.GetComponent<MatrixScript>().addNewRandomLine();
    }

    /// <summary>
    /// Popping pushes twice as far as a shot, 0.5 per call: if P1 pops once and P2 lands two shots,
    /// the bar ends where it started. Any matrix other than P1's is counted for P2.
    /// </summary>
    public void AddPoppedScore(MatrixScore matrixScore)
    {
        if (matrixScore.matrix == P1Matrix)
        {
            P1PoppedBallsScore += matrixScore.score;
            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);

            P1Ceil.SendMessage("MoveCeil", 0.5f);
            P2Ceil.SendMessage("MoveCeil", 0.5f);
            //tug
            tugBar.position += new Vector3(0, 0.5f, 0);
        }
        else
        {
            P2PoppedBallsScore += matrixScore.score;
            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);

            P1Ceil.SendMessage("MoveCeil", -0.5f);
            P2Ceil.SendMessage("MoveCeil", -0.5f);
            //tug
            tugBar.position += new Vector3(0, -0.5f, 0);
        }
    }

    /// <summary>
    /// Updates only the dropped total and the score display; unlike popping, it doesn't move the
    /// ceilings or the bar.
    /// </summary>
    public void AddDroppedScore(MatrixScore matrixScore)
    {
        if (matrixScore.matrix == P1Matrix)
        {
            P1DroppedBallsScore += matrixScore.score;
            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
        else
        {
            P2DroppedBallsScore += matrixScore.score;
            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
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
    /// Shows or hides both pause menus and turns both players' controls off while paused and back
    /// on when resumed.
    /// </summary>
    public override void setPause(bool pause)
    {
        base.setPause(pause);

        P1GuiPause.gameObject.SetActiveRecursively(pause);
        P1GuiPause.modeSceneName = "TugOfWarModeScene";
        P1GuiPause.exitSceneName = "MainSceneFrontEnd";

        P2GuiPause.gameObject.SetActiveRecursively(pause);
        P2GuiPause.modeSceneName = "TugOfWarModeScene";
        P2GuiPause.exitSceneName = "MainSceneFrontEnd";

        P1Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P1Hold.GetComponent<HoldScript>().enabled = !pause;

        P2Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P2Hold.GetComponent<HoldScript>().enabled = !pause;

        // Clearing Pressed stops Update from calling setPause(true) again on the next frame.
        P1PauseButton.Pressed = false;
        P1PauseButton.isActive = true;
        P1PauseButton.renderer.material.mainTexture = P1PauseButton.off;

        P2PauseButton.Pressed = false;
        P2PauseButton.isActive = true;
        P2PauseButton.renderer.material.mainTexture = P1PauseButton.off;
    }

    /// <summary>
    /// Builds one color list per player from that player's own board rather than a single shared
    /// list.
    /// </summary>
    public override void calculateLevelBallColorList()
    {
        // Both lists are cleared first, so a color no longer on a board drops out.
        ballColorList.Clear();
        P2BallColorList.Clear();

        List<BallScript.BallColor> list = P1Matrix.GetComponent<MatrixScript>().getMatrixBallColorList();
        addBallColorList(list, ref ballColorList);

        List<BallScript.BallColor> list2 = P2Matrix.GetComponent<MatrixScript>().getMatrixBallColorList();
        addBallColorList(list2, ref P2BallColorList);
    }

    /// <summary>
    /// Appends each color not yet present and keeps first-seen order, so colors A, B, A become A,
    /// B.
    /// </summary>
    private void addBallColorList(List<BallScript.BallColor> colorList, ref List<BallScript.BallColor> playerColorList)
    {
        foreach (BallScript.BallColor color in colorList)
        {
            if (!playerColorList.Contains(color))
                playerColorList.Add(color);
        }
    }

    /// <summary>
    /// Previews are matched by reference; an unknown preview gets a new empty list on every call.
    /// </summary>
    public override List<BallScript.BallColor> getBallColorList(PreviewScript preview)
    {
        if (preview == P1Preview)
            return ballColorList;
        else if(preview == P2Preview)
            return P2BallColorList;

        return new List<BallScript.BallColor>();
    }

    /// <summary>
    /// Maps the same world position into each board's grid and puts the balls around that cell on
    /// both boards on the Ball layer; clearBallLayers reverses this.
    /// </summary>
    public override void checkBallLayers(Vector3 worldpos)
    {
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
    /// Returns every ball on both boards to the InactiveBall layer.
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
