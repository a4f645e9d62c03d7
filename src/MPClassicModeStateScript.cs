/*
 * Runs a two-player split-screen match in which each player clears their own grid of balls, and
 * the first to empty every grid of theirs wins, while the player whose grid triggers gameOver
 * loses. addAttachPoint and addDefeatLine split each grid and defeat line they receive into a left
 * copy for P1 and a right copy for P2. The per-player lists they build are what the later methods
 * search to decide whose grid a matrix is. Update holds all controls off behind a 2.5 second goal
 * banner, then builds the colour lists, loads both cannons and starts music. Balls one player
 * drops are queued for the opponent by AddDroppedBallColorList and pushed into that grid by
 * ballRelocated after the opponent's next shot settles. gameOver and playerLevelComplete each end
 * the match at most once and start exitScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MPClassicModeStateScript : GameStateScript
{
    //--------------------------------------------------
    // MEMBER VARIABLES
    //--------------------------------------------------
    public GameObject P1Matrix;
    public GameObject P2Matrix;
    public GameObject P1Score;                  // P1 score label game object
    public GameObject P2Score;                  // P2 score label game object
    public ComboScript P1Combo;                  // P1 Combo script
    public ComboBarScript P1ComboBar;
    public Transform P1ComboSourcePosition;
    public ComboScript P2Combo;                  // P2 Combo script
    public ComboBarScript P2ComboBar;
    public Transform P2ComboSourcePosition;
    public GameObject P1Cannon;
    public GameObject P2Cannon;
    public PreviewScript P1Preview;              // P1 preview script
    public PreviewScript P2Preview;              // P2 preview script
    public HoldScript P1Hold;                    // P1 hold script
    public HoldScript P2Hold;                    // P2 hold script

    public Text3D P1HUDTime;
    public Text3D P2HUDTime;

    /// <summary>
    /// Match clock in seconds, built up from Time.deltaTime in Update and reported truncated to
    /// whole seconds on both HUDs and on the completion screens.
    /// </summary>
    private float time;

    /// <summary>
    /// Filled by addAttachPoint, one entry per grid. Each entry must carry an AttachPointScript
    /// whose matrix has a MatrixScript, because the colour, layer and win checks follow that chain
    /// without null checks.
    /// </summary>
    public List<GameObject> P1AttachPointList;      // P1 matrix array
    public List<GameObject> P2AttachPointList;      // P2 matrix array

    /// <summary>
    /// These run parallel to the attach point lists. Membership in P1MatrixList or P2MatrixList is
    /// how gameOver, ballRelocated and the score methods tell which player a matrix belongs to, and
    /// index 0 is the grid that receives queued balls.
    /// </summary>
    public List<MatrixScript> P1MatrixList;
    public List<MatrixScript> P2MatrixList;

    public List<BallScript.BallColor> P1BallColorList;       // P1 balls available in the level
    /// <summary>
    /// Distinct colours on P2's grids, rebuilt by calculateLevelBallColorList and handed to
    /// P2Preview by getBallColorList; P1's matching list is the inherited ballColorList.
    /// </summary>
    public List<BallScript.BallColor> P2BallColorList;       // P2 balls available in the level

    public DynamicTextScript P1GameEndText;
    public DynamicTextScript P2GameEndText;

    public Sprite P1DefeatLine;
    public Sprite P2DefeatLine;

    private bool drawGUILevelGoalInfo;                  // whether to draw the level goal gui or not
    private float closeInfoTime;                        // time to close this gui and start the level

    public GUILevelGoalsScript P1GuiLevelGoals;         // reference to the level goals in P1
    public GUILevelGoalsScript P2GuiLevelGoals;         // reference to the level goals in P2

    public AlienScript P1Alien;                         // P1 alien script reference
    public AlienScript P2Alien;                         // P2 alien script reference

    /// <summary>
    /// Anchor positions: incoming queued balls are stacked upward from here, one ball height apart.
    /// </summary>
    public Transform P1DroppedBallList;                              // list com las bolas k se caeran en el P1 matrix
    public Transform P2DroppedBallList;                              // list com las bolas k se caeran en el P2 matrix

    /// <summary>
    /// Balls waiting to be added to P1's grid. They are filled when P2 drops balls, emptied into
    /// P1MatrixList[0] by ballRelocated, and capped at nine entries.
    /// </summary>
    public List<BallScript> P1DroppedToMatrixBallList = new List<BallScript>();                     //list k contiene las bolas a mostrar con listanteriormente
    public List<BallScript> P2DroppedToMatrixBallList = new List<BallScript>();

    /// <summary>
    /// Supplies the ball objects for queued incoming balls; it is found by name in Start.
    /// </summary>
    private PoolManager poolManager;

    public GUILevelCompleteScript P1GuiLevelComplete;       // level complete screen
    public GUILevelCompleteScript P2GuiLevelComplete;

    public GUIPauseScript P1GuiPause;
    public GUIPauseScript P2GuiPause;

    /// <summary>
    /// There are two variants per player. Start copies one into P1GuiPause and P2GuiPause depending
    /// on whether the game is unlocked, and setPause only uses those copies.
    /// </summary>
    public GUIPauseScript P1GuiPauseNormal;
    public GUIPauseScript P1GuiPauseFullGame;
    public GUIPauseScript P2GuiPauseNormal;
    public GUIPauseScript P2GuiPauseFullGame;
    

    //--------------------------------------------------
    // START
    //--------------------------------------------------
    private void Start()
    {
        // Start resets time scale and audio, loads the level into this state, skins the background
        // for the current world and shows the goal banner with every control disabled. Update
        // turns the controls back on once closeInfoTime has passed.
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

        // Logs a scene-entry analytics event and removes any displayed banner.
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("enterScene", "true");
        FlurryAndroid.logEvent("MPClassicModeScene", flurryParams, false);
        FlurryAndroid.destroyBanner();

        // Forces normal speed so that the WaitForSeconds in exitScene and the deltaTime clock run
        // at real-time rate, whatever time scale was in effect before.
        Time.timeScale = 1.0f;
        AudioManager.stopAllSFX();
        AudioManager.stopAllMusic();

        poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();

        P1Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", .4f);
        P2Score.GetComponent<DynamicScore>().init(0, true, "azul_plano", .4f);

        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

        // Update's colour and cannon setup, 2.5 seconds later, reads the grids in
        // P1AttachPointList and P2AttachPointList, so they must be filled by then.
        Camera.mainCamera.GetComponent<GUILevelEditorScript>().loadLevel(this, gameSetup.currentLevelName);

        // Change background image to correct world
        GameObject[] backgrounds = GameObject.FindGameObjectsWithTag("Background");
        // Texture names are zero-based while currentWorld is one-based: world 1 loads
        // Textures/Backgrounds/bg0 and world 3 loads bg2.
        for (int i = 0; i < backgrounds.Length; ++i)
        {
            backgrounds[i].renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Backgrounds/bg" + (gameSetup.currentWorld - 1)) as Texture2D);
        }

        drawGUILevelGoalInfo = true;
        // The banner stays up for 2.5 seconds. If Start runs at Time.time 10.0, Update closes it
        // on the first frame after 12.5.
        closeInfoTime = Time.time + 2.5f;

        P1Combo.GetComponent<ComboScript>().setMultiplier(1);
        P2Combo.GetComponent<ComboScript>().setMultiplier(1);

        // Time start 
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;
        // The pause buttons are inactive as well, so the banner cannot be paused. Update
        // reactivates them when the banner closes, and setPause does so on every call.
        P1PauseButton.isActive = false;

        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;
        P2PauseButton.isActive = false;

        time = 0;
        P1HUDTime.setValue((int)time);
        P2HUDTime.setValue((int)time);

        // Unlocked games get the normal pause screen, and locked ones get the full-game variant.
        if (gameSetup.GetComponent<Settings>().isGameUnlocked)
        {
            P1GuiPause = P1GuiPauseNormal;
            P2GuiPause = P2GuiPauseNormal;
        }
        else
        {
            P1GuiPause = P1GuiPauseFullGame;
            P2GuiPause = P2GuiPauseFullGame;
        }

        // Show you need to clear all the balls gui
        P1GuiLevelGoals.gameObject.SetActiveRecursively(true);
        // Each player's banner names the other player as the one to beat.
        P1GuiLevelGoals.init("Clear all the balls\nbefore P2");
        P2GuiLevelGoals.gameObject.SetActiveRecursively(true);
        P2GuiLevelGoals.init("Clear all the balls\nbefore P1");

        // Increments the Settings statistic at index 8 once each time this scene starts.
        gameSetup.GetComponent<Settings>().StatList[8].Value++;
    }

    private void Update()
    {
        // Runs only once, because the flag is cleared inside the block and later frames skip it.
        if (drawGUILevelGoalInfo && Time.time > closeInfoTime)
        {
            drawGUILevelGoalInfo = false;
            // Colours must be computed before the previews pick random colours, since
            // getBallColorList hands each preview the list built here.
            calculateLevelBallColorList();
            P1Preview.setRandomPreviewColorAndType();
            P1Cannon.GetComponent<CannonScript>().setNewBall();

            P2Preview.setRandomPreviewColorAndType();
            P2Cannon.GetComponent<CannonScript>().setNewBall();

            P1GuiLevelGoals.gameObject.SetActiveRecursively(false);
            P2GuiLevelGoals.gameObject.SetActiveRecursively(false);
            P1Cannon.GetComponent<CannonControlScript>().enabled = true;
            P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
            P1Hold.GetComponent<HoldScript>().enabled = true;
            P1PauseButton.isActive = true;

            P2Cannon.GetComponent<CannonControlScript>().enabled = true;
            P2Cannon.GetComponent<CannonTimerScript>().enabled = true;
            P2Hold.GetComponent<HoldScript>().enabled = true;
            P2PauseButton.isActive = true;

            string songName = string.Empty;
            // With float arguments Random.Range returns a value from 0 to 1 inclusive, so each
            // track has about an even chance.
            if (Random.Range(0.0f, 1.0f) < .5f)
            {
                songName = "INGAME";
            }
            else
            {
                songName = "INGAME_DOS";
            }
            AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/" + songName) as AudioClip, true);
        }

        // Pause game
        if (P1PauseButton.Pressed || P2PauseButton.Pressed)
        {
            // Either player's button pauses both sides. setPause clears Pressed, so one press
            // triggers this only once.
            setPause(true);
        }

        // The clock keeps counting during the goal banner and while paused, and stops when the match
        // ends. Only the whole seconds are shown.
        if (isGameOver)
            return;
        time += Time.deltaTime;
        P1HUDTime.setValue((int)(time));
        P2HUDTime.setValue((int)(time));
    }

    //--------------------------------------------------
    // GAME OVER - OVERRIDE
    //--------------------------------------------------
    public override void gameOver(MatrixScript matrix)
    {
        // Guards against a second ending. playerLevelComplete sets isGameOver, so a grid that
        // fails after a clear-win changes nothing.
        if (isGameOver)
        {
            return;
        }

        base.gameOver(matrix);

        P1GameEndText.renderer.enabled = true;
        P2GameEndText.renderer.enabled = true;

        // The matrix passed in is the losing grid: a P1 grid makes P1 lose and P2 win, and a P2
        // grid does the reverse. A matrix in neither list leaves both end texts visible but not
        // initialised.
        if (P1MatrixList.Contains(matrix.GetComponent<MatrixScript>()))
        {
            P1GameEndText.init("youLose", false);
            P2GameEndText.init("P2Wins", false);
            P1Alien.playAnimation("Lose", "Idle", 0);
            P2Alien.playAnimation("Win3", "Idle", 0);
        }
        else if (P2MatrixList.Contains(matrix.GetComponent<MatrixScript>()))
        {
            P1GameEndText.init("P1Wins", false);
            P2GameEndText.init("youLose", false);
            P1Alien.playAnimation("Win3", "Idle", 0);
            P2Alien.playAnimation("Lose", "Idle", 0);
        }

        AudioManager.stopAllMusic();

        // All three effects play at once, covering the stage clear, the winner's animation and the
        // loser's animation on the shared screen.
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);

        // Time stop
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;
        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;

        // The coroutine is started by name, so this string must match the exitScene method below.
        StartCoroutine("exitScene");
    }

    /// <summary>
    /// Waits five seconds of scaled time after the end text appears, then opens both completion
    /// screens. Each screen gets that player's max combo, popped and dropped totals and the shared
    /// match time in whole seconds, along with this mode's scene name and the front-end scene to
    /// exit to.
    /// </summary>
    private IEnumerator exitScene()
    {
        yield return new WaitForSeconds(5.0f);

        P1GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P1GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P1GuiLevelComplete.currentModeSceneName = "MPClassicModeScene";
        P1GuiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, (int)time, 0, false, false, false);

        P2GuiLevelComplete.gameObject.SetActiveRecursively(true);
        P2GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
        P2GuiLevelComplete.currentModeSceneName = "MPClassicModeScene";
        P2GuiLevelComplete.init(P2MaxCombo, P2PoppedBallsScore, P2DroppedBallsScore, (int)time, 0, false, false, false);
    }

    //--------------------------------------------------
    // ADD BALL TO MATRIX - OVERRIDE
    //--------------------------------------------------
    public override void ballRelocated(GameObject matrix)
    {
        // Called after a shot settles in a grid. If all of that player's grids are now empty, the
        // player wins. Otherwise the player receives the balls the opponent has queued for them,
        // so incoming balls arrive only on the receiving player's own shots.
        if (P1MatrixList.Contains(matrix.GetComponent<MatrixScript>()))
        {
            if (checkPlayerHasCompleteLevel(P1AttachPointList))
            {
                playerLevelComplete(true);
            }
            else
            {
                // Each queued ball asks for the first empty cell again after the previous ball has
                // been placed, and all of them go into the player's first grid.
                foreach (BallScript _go in P1DroppedToMatrixBallList)
                {
                    Vector2 pos = P1MatrixList[0].getFirstEmptyIndex();                          // nou index al ball, obtenim posició lliure
                    P1MatrixList[0].setFixedBall(_go.gameObject, (int)pos.x, (int)pos.y, false, false);
                }
                // Emptying the queue after the loop keeps the same balls from being placed twice
                // and frees room under the nine-ball cap in AddDroppedBallColorList.
                P1DroppedToMatrixBallList.Clear();
                // The next cannon ball is loaded only on this branch; a completing shot ends the
                // match instead.
                P1Cannon.GetComponent<CannonScript>().setNewBall();

                // Tell matrix to shake as a new line has been added
                matrix.transform.parent.SendMessage("incNumShot", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (P2MatrixList.Contains(matrix.GetComponent<MatrixScript>()))
        {
            if (checkPlayerHasCompleteLevel(P2AttachPointList))
            {
                playerLevelComplete(false);
            }
            else
            {
                foreach (BallScript _go in P2DroppedToMatrixBallList)
                {
                    Vector2 pos = P2MatrixList[0].getFirstEmptyIndex();                          // nou index al ball, obtenim posició lliure
                    P2MatrixList[0].setFixedBall(_go.gameObject, (int)pos.x, (int)pos.y, false, false);
                }
                P2DroppedToMatrixBallList.Clear();
                P2Cannon.GetComponent<CannonScript>().setNewBall();

                // Tell matrix to shake as a new line has been added
                matrix.transform.parent.SendMessage("incNumShot", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Runs for either player and on both outcomes, returning every grid's balls to the
        // inactive layer after checkBallLayers enabled some of them.
        clearBallLayers();
    }

    //--------------------------------------------------
    // ADD POPPED BALL SCORE
    //--------------------------------------------------
    public void AddPoppedScore(MatrixScore matrixScore)
    {
        // Popped and dropped totals are kept separately for the completion screen, while the
        // on-screen label receives the combined running score. A matrix in neither list adds
        // nothing.
        if (P1MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>())) 
        {
            P1PoppedBallsScore += matrixScore.score;

            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
        else if (P2MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
        {
            P2PoppedBallsScore += matrixScore.score;

            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
    }

    //--------------------------------------------------
    // ADD DROPPED BALL SCORE
    //--------------------------------------------------
    public void AddDroppedScore(MatrixScore matrixScore)
    {
        // Same split as AddPoppedScore but into the dropped-ball total, so the label shows the sum
        // of both kinds.
        if (P1MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
        {
            P1DroppedBallsScore += matrixScore.score;

            P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
        else if (P2MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
        {
            P2DroppedBallsScore += matrixScore.score;

            P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
        }
    }

    //--------------------------------------------------
    // ADD COMBO MULTIPLIER
    //--------------------------------------------------
    public void AddComboMultiplier(MatrixScore matrixScore)
    {
        // Any matrix not in P1MatrixList raises P2's multiplier, including one that is in neither
        // list.
        if (P1MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
        {
            P1Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
        }
        else
        {
            P2Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
        }
    }

    //--------------------------------------------------
    // ADD ATTACH POINT - OVERRIDE
    //--------------------------------------------------
    public override void addAttachPoint(GameObject attachPoint)
    {
        // Turns one loaded grid into two. The copy is made first so it starts at the original
        // position, then each grid is shifted 7.75 units toward its side, and both drop 1.75 and
        // move 0.25 in z. Cloning after moving the original would leave P2's grid at the original
        // x. Example: an original at x 0 ends with P2 at x 7.75 and P1 at x -7.75.
        GameObject _p2AttachPoint = Instantiate(attachPoint) as GameObject;
        _p2AttachPoint.transform.position += new Vector3(7.75f, -1.75f, .25f);
        P2AttachPointList.Add(_p2AttachPoint);
        P2MatrixList.Add(_p2AttachPoint.GetComponentInChildren<MatrixScript>());

        // Each grid's matrix is wired to its own player's combo, combo bar, combo origin and
        // alien, so its effects land on that player's side.
        _p2AttachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().combo = P2Combo;
        _p2AttachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboBar = P2ComboBar;
        _p2AttachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboSourcePosition = P2ComboSourcePosition;
        _p2AttachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().alien = P2Alien;

        attachPoint.transform.position += new Vector3(-7.75f, -1.75f, .25f);
        P1AttachPointList.Add(attachPoint);
        P1MatrixList.Add(attachPoint.GetComponentInChildren<MatrixScript>());

        attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().combo = P1Combo;
        attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboBar = P1ComboBar;
        attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboSourcePosition = P1ComboSourcePosition;
        attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().alien = P1Alien;
    }

    //--------------------------------------------------
    // ADD DEFEAT LINE - OVERRIDE
    //--------------------------------------------------
    public override void addDefeatLine(Sprite line)
    {
        // Same split as addAttachPoint: the clone is made before the original moves, so P2's line
        // sits 7.75 to the right of the loaded x and P1's 7.75 to the left. Both are 1.75 lower,
        // with no change in z.
        P2DefeatLine = Instantiate(line) as Sprite;
        P2DefeatLine.transform.position += new Vector3(7.75f, -1.75f, 0.0f);
        P2DefeatLine.Play("IdleBlue", false, false, 0);

        P1DefeatLine = line;
        P1DefeatLine.transform.position += new Vector3(-7.75f, -1.75f, 0.0f);
        P1DefeatLine.Play("IdleBlue", false, false, 0);
    }

    /// <summary>
    /// Lowers the grid's parent by one world unit, which moves the whole grid along with anything
    /// else under that parent.
    /// </summary>
    public void MatrixFall(GameObject matrix)
    {
        matrix.transform.parent.transform.position += new Vector3(0, -1, 0);
    }

    //--------------------------------------------------
    // CALCULATE LEVEL BALL COLOR LIST - OVERRIDE
    //--------------------------------------------------
    public override void calculateLevelBallColorList()
    {
        // Rebuilds both lists from the current grid contents, with P1's colours going into the
        // inherited ballColorList. Clearing first drops colours that are no longer present.
        ballColorList.Clear();
        P2BallColorList.Clear();

        // Add ball colours from post load array
        foreach (GameObject ap in P1AttachPointList)
        {
            List<BallScript.BallColor> _ballList = ap.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getMatrixBallColorList();
            addBallColorList(_ballList, ref ballColorList);
        }

        foreach (GameObject ap in P2AttachPointList)
        {
            List<BallScript.BallColor> _ballList = ap.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getMatrixBallColorList();
            addBallColorList(_ballList, ref P2BallColorList);
        }
    }

    /// <summary>
    /// Appends each colour not already present, so the result keeps first-seen order without
    /// duplicates: merging [A, B] and then [B, C] gives [A, B, C].
    /// </summary>
    private void addBallColorList(List<BallScript.BallColor> colorList, ref List<BallScript.BallColor> playerColorList)
    {
        foreach (BallScript.BallColor bc in colorList)
        {
            if (!playerColorList.Contains(bc))
            {
                playerColorList.Add(bc);
            }
        }
    }

    //--------------------------------------------------
    // GET BALL COLOR LIST - OVERRIDE
    //--------------------------------------------------
    public override List<BallScript.BallColor> getBallColorList(PreviewScript preview)
    {
        // Previews are matched by reference. Any other preview gets a fresh empty list, so changes
        // to it affect neither player.
        if (preview == P1Preview)
        {
            return ballColorList;
        }
        else if (preview == P2Preview)
        {
            return P2BallColorList;
        }

        return new List<BallScript.BallColor>();
    }

    /// <summary>
    /// True only when every grid in the list is empty; an empty list also counts as complete.
    /// </summary>
    private bool checkPlayerHasCompleteLevel(List<GameObject> playerAttachPointList)
    {
        foreach (GameObject ap in playerAttachPointList)
        {
            if (!ap.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().isEmpty())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A win by clearing the grid. Like gameOver, it ends the match once, but it plays no end
    /// sounds and no alien animations.
    /// </summary>
    private void playerLevelComplete(bool isPlayer1)
    {
        if (isGameOver)
        {
            return;
        }
        // Set directly here, so a later gameOver call returns at its guard.
        isGameOver = true;

        P1GameEndText.renderer.enabled = true;
        P2GameEndText.renderer.enabled = true;

        // Unlike the matrix passed to gameOver, isPlayer1 names the winner, not the loser.
        if (isPlayer1)
        {
            P1GameEndText.init("P1Wins", false);
            P2GameEndText.init("youLose", false);
        }
        else
        {
            P1GameEndText.init("youLose", false);
            P2GameEndText.init("P2Wins", false);
        }

        // Time stop
        P1Cannon.GetComponent<CannonControlScript>().enabled = false;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P1Hold.GetComponent<HoldScript>().enabled = false;
        P2Cannon.GetComponent<CannonControlScript>().enabled = false;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
        P2Hold.GetComponent<HoldScript>().enabled = false;

        StartCoroutine("exitScene");
    }

    /// <summary>
    /// Routes dropped balls to the opponent: balls dropped on a P1 grid are queued for P2, and the
    /// reverse. Each new ball is taken from the pool, set to the dropped colour and stacked above
    /// the balls already queued, and the queue holds at most nine.
    /// </summary>
    public void AddDroppedBallColorList(MatrixColorList matrixColorList)
    {
        if (P1MatrixList.Contains(matrixColorList.matrix))
        {
            // Stacking starts above the balls already waiting. Example: with 7 queued and 4
            // dropped, only 2 are added, at offsets of 7 and 8 slots, and the other 2 colours are
            // discarded.
            int currentP1DroppedBalNumber = P2DroppedToMatrixBallList.Count;
            int newDroppedBallNumber = 0;
            foreach (BallScript.BallColor b in matrixColorList.droppedBallColorList)
            {
                if (P2DroppedToMatrixBallList.Count < 9)
                {
                    BallScript bs;
                    bs = poolManager.getBall();
                    bs.initBall(b, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                    bs.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
                    // Each slot is ballSize times spritePlane tall.
                    bs.transform.position = new Vector3(P2DroppedBallList.position.x, P2DroppedBallList.position.y + ((currentP1DroppedBalNumber + newDroppedBallNumber) * gameSetup.ballSize * GameManagerScript.spritePlane), -5);
                    P2DroppedToMatrixBallList.Add(bs);

                    newDroppedBallNumber++;
                }
            }
        }
        else if (P2MatrixList.Contains(matrixColorList.matrix))
        {
            int currentP2DroppedBalNumber = P1DroppedToMatrixBallList.Count;
            int newDroppedBallNumber = 0;
            foreach (BallScript.BallColor b in matrixColorList.droppedBallColorList)
            {
                if (P1DroppedToMatrixBallList.Count < 9)
                {
                    BallScript bs;
                    bs = poolManager.getBall();
                    bs.initBall(b, BallScript.BallType.REGULAR_BALL, 1, false, 0);
                    bs.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
                    bs.transform.position = new Vector3(P1DroppedBallList.position.x, P1DroppedBallList.position.y + ((currentP2DroppedBalNumber + newDroppedBallNumber) * gameSetup.ballSize * GameManagerScript.spritePlane), -5);
                    P1DroppedToMatrixBallList.Add(bs);

                    newDroppedBallNumber++;
                }
            }
        }
    }

    /// <summary>
    /// Pauses or resumes both sides together. It shows or hides both pause screens and disables or
    /// enables both players' cannon controls, cannon timers and hold. In either direction, both
    /// pause buttons end up unpressed, active and showing their off texture.
    /// </summary>
    public override void setPause(bool pause)
    {
        base.setPause(pause);

        P1GuiPause.gameObject.SetActiveRecursively(pause);
        P1GuiPause.modeSceneName = "MPClassicModeScene";
        P1GuiPause.exitSceneName = "MainSceneFrontEnd";

        P2GuiPause.gameObject.SetActiveRecursively(pause);
        P2GuiPause.modeSceneName = "MPClassicModeScene";
        P2GuiPause.exitSceneName = "MainSceneFrontEnd";

        P1Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P1Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P1Hold.GetComponent<HoldScript>().enabled = !pause;

        P2Cannon.GetComponent<CannonControlScript>().enabled = !pause;
        P2Cannon.GetComponent<CannonTimerScript>().enabled = !pause;
        P2Hold.GetComponent<HoldScript>().enabled = !pause;

        // Clearing Pressed here stops Update from calling setPause(true) again on the next frame.
        P1PauseButton.Pressed = false;
        P1PauseButton.isActive = true;
        P1PauseButton.renderer.material.mainTexture = P1PauseButton.off;

        P2PauseButton.Pressed = false;
        P2PauseButton.isActive = true;
        P2PauseButton.renderer.material.mainTexture = P2PauseButton.off;
    }


    //--------------------------------------------------
    // UTIL
    //--------------------------------------------------
    public override void checkBallLayers(Vector3 worldpos)
    {
        // Balls that are adjacent to the touch area have their colliders enabled
        foreach(GameObject ap in P1AttachPointList)
        {
            // The same world position is mapped into each grid's own cell indices, so every grid
            // on both sides is checked on each call; clearBallLayers later undoes the layer
            // change.
            GameObject _matrix = ap.GetComponent<AttachPointScript>().matrix;

            int i = (int)Util.worldToMatrix(_matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
            int j = (int)Util.worldToMatrix(_matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;

            List<GameObject> _adjacentBallArray = _matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(i, j);

            foreach (GameObject _go in _adjacentBallArray)
            {
                _go.layer = LayerMask.NameToLayer("Ball");
            }
        }
        foreach (GameObject ap in P2AttachPointList)
        {
            GameObject _matrix = ap.GetComponent<AttachPointScript>().matrix;

            int i = (int)Util.worldToMatrix(_matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
            int j = (int)Util.worldToMatrix(_matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;

            List<GameObject> _adjacentBallArray = _matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(i, j);

            foreach (GameObject _go in _adjacentBallArray)
            {
                _go.layer = LayerMask.NameToLayer("Ball");
            }
        }
    }

    /// <summary>
    /// Returns every ball on both players' grids to the inactive layer.
    /// </summary>
    public override void clearBallLayers()
    {
        // Reset the ball layer
        foreach(GameObject ap in P1AttachPointList)
        {
            GameObject _matrix = ap.GetComponent<AttachPointScript>().matrix;
            List<GameObject> _all = _matrix.GetComponent<MatrixScript>().getMatrixBallList();

            foreach (GameObject _go in _all)
            {
                _go.layer = LayerMask.NameToLayer("InactiveBall");
            }
        }

        foreach (GameObject ap in P2AttachPointList)
        {
            GameObject _matrix = ap.GetComponent<AttachPointScript>().matrix;
            List<GameObject> _all = _matrix.GetComponent<MatrixScript>().getMatrixBallList();

            foreach (GameObject _go in _all)
            {
                _go.layer = LayerMask.NameToLayer("InactiveBall");
            }
        }
    }
}
