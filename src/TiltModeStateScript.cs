/*
 * Runs the SpaceTrek tilt level. Start sets a fixed ball size, the score HUD, the target time and
 * looping audio. Each Update advances time and pauses on request, and in story mode it stops both
 * spawners once the target time passes. It completes the level when no attach points remain, and
 * shifts minion spawn odds by time band. gameOver and levelComplete each start a coroutine that
 * waits and loads the next scene. Ball-layer methods work across the matrix of every attach point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TiltModeStateScript : GameStateScript {

    public GameObject score;
    
    public DynamicTextScript gameEndText;

    /////////
    // SpaceTrek
    #region SpaceTrek

    public SpaceTrekMinionSpawnerScript minionSpawner;
    public AsteroidSpawnerScript asteroidSpawner;
    public Sprite spaceTrekDefeatLine;
    
    public int spaceTrekIndex;
    public float spaceTrekTargetTime;
    /// <summary>
    /// Seconds since Start; Update advances it every frame.
    /// </summary>
    public float time;

    public SpaceTrekCannonScript cannonScript;

    #endregion
    /////////

    public GUIPauseScript guiPause;
    public GUIPauseScript guiPauseNormal;
    public GUIPauseScript guiPauseFullGame;

    // Use this for initialization
    void Start () {
        gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();

        string enterID = "SpaceTrekModeScene - Level: " + spaceTrekIndex;
        Dictionary<string, string> tempDict = new Dictionary<string, string>();
        tempDict.Add("enterScene", "true");
        FlurryAndroid.logEvent(enterID, tempDict, false);

        Resources.UnloadUnusedAssets();
        FlurryAndroid.destroyBanner();
        Time.timeScale = 1;

        // Ball size is fixed as if the matrix were 11 balls wide, ignoring gameSetup.matrixWidth;
        // if minMatrixWidth is 11, the result is minBallSize.
        gameSetup.ballSize = GameManagerScript.minBallSize * 11f / GameManagerScript.minMatrixWidth;


        AudioManager.stopAllSFX();
        AudioManager.stopAllMusic();

        score.GetComponent<DynamicScore>().init(0, true, "azul_plano", 0.4f);

        spaceTrekIndex = gameSetup.spaceTrekIndex;
        spaceTrekTargetTime = gameSetup.spaceTrekTime;
		spaceTrekDefeatLine.Play("Idle",false,false,0);

        time = 0;

        guiPause = gameSetup.GetComponent<Settings>().isGameUnlocked ? guiPauseNormal : guiPauseFullGame;

        AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/SPACE_TREK") as AudioClip, true);
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/230_motorCohete") as AudioClip, true);
	}
	
	// Update is called once per frame
	void Update () {
        if(P1PauseButton.Pressed){
			setPause(true);
		}
		
        time += Time.deltaTime;

        // After the target time in story mode, spawning stops, and the level clears only once
        // attachPointList is empty; this is checked every frame. Outside story mode, this path
        // never clears the level.
        if (time > spaceTrekTargetTime && !isClear && gameSetup.isStoryMode) {
            minionSpawner.isStopped = true;
            asteroidSpawner.isStopped = true;

            if (attachPointList.Count == 0) {
                this.levelComplete();
            }
        }

        // Speed up minion spawn rate as time passes
        if (time > 70) {
            minionSpawner.minion01Prob = 0.0f;
            minionSpawner.minion02Prob = 0.5f;
            minionSpawner.minion03Prob = 0.5f;
        }
        else if (time > 65) {
            minionSpawner.minion01Prob = 0.2f;
            minionSpawner.minion02Prob = 0.4f;
            minionSpawner.minion03Prob = 0.4f;
        }
        else if (time > 60) {
            minionSpawner.minion01Prob = 0.3f;
            minionSpawner.minion02Prob = 0.4f;
            minionSpawner.minion03Prob = 0.3f;
        }
        else if (time > 55) {
            minionSpawner.minion01Prob = 0.4f;
            minionSpawner.minion02Prob = 0.4f;
            minionSpawner.minion03Prob = 0.2f;
        }
        else if (time > 50) {
            minionSpawner.minion01Prob = 0.5f;
            minionSpawner.minion02Prob = 0.3f;
            minionSpawner.minion03Prob = 0.2f;
        }
        else if (time > 45) {
            minionSpawner.minion01Prob = 0.6f;
            minionSpawner.minion02Prob = 0.2f;
            minionSpawner.minion03Prob = 0.2f;
        }
        else if (time > 40) {
            minionSpawner.minion01Prob = 0.7f;
            minionSpawner.minion02Prob = 0.2f;
            minionSpawner.minion03Prob = 0.1f;
        }
        else if (time > 35) {
            minionSpawner.minion01Prob = 0.8f;
            minionSpawner.minion02Prob = 0.2f;
            minionSpawner.minion03Prob = 0.0f;
        }
    }

    void OnGUI() {
    }

    public override void initGame () {
        base.initGame();

    }

    /// <summary>
    /// Ignored once the level has ended either way, so a loss cannot follow a clear.
    /// </summary>
    public override void gameOver(MatrixScript matrix)
    {
        if (this.isGameOver || this.isClear)
            return;

        base.gameOver(matrix);

        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/30_levelLost") as AudioClip, false);
        
        this.gameEndText.renderer.enabled = true;
        this.gameEndText.init("youLose", false);

        // The coroutine is started by name, so the string must match the method name.
        StartCoroutine("loseLevel");

    }

    public void levelComplete() {
        if (this.isGameOver || this.isClear)
            return;

        this.isClear = true;
        AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);

        this.gameEndText.renderer.enabled = true;
        this.gameEndText.init("levelClear", false);

        StartCoroutine("completeLevel");
    }


    //Coroutine that waits for 2.5 seconds : Losing level
    private IEnumerator loseLevel() {
        AudioManager.stopAllMusic();
        
        // Gives a time to appreciate the game over message
		yield return new WaitForSeconds(2.5f);
		

        string sceneToLoad;
        if (gameSetup.isStoryMode)
            sceneToLoad = "SpaceMap";
        else
            sceneToLoad = "MainSceneFrontEnd";

        gameSetup.sceneToLoadName = sceneToLoad;
        Application.LoadLevel("LoadingScene");
    }

    //Coroutine that waits for 2 seconds : Completing level
    private IEnumerator completeLevel() {
        AudioManager.stopAllMusic();

        // Gives a time to appreciate the game over message
        yield return new WaitForSeconds(2);

		spaceTrekDefeatLine.renderer.enabled = false;
        cannonScript.isLeaving = true;
        cannonScript.destroyBall();

        gameSetup.spaceTrekCleared[spaceTrekIndex].cleared = true;
        
        gameSetup.GetComponent<SaveAndLoad>().Save();

        // Gives a time to appreciate the game over message
        yield return new WaitForSeconds(2);
        Application.LoadLevel("SpaceMap");
    }

    /// <summary>
    /// Only updates the HUD; no separate score total is kept here.
    /// </summary>
    public void addScore(MatrixScore matrixScore)
    {
        score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
    }

    public override void setPause(bool pause) {
        base.setPause(pause);

        guiPause.gameObject.SetActiveRecursively(pause);
        guiPause.modeSceneName = "TiltModeScene";

        if (gameSetup.isStoryMode)
            guiPause.exitSceneName = "SpaceMap";
        else
            guiPause.exitSceneName = "MainSceneFrontEnd";

        //Game Control
        cannonScript.enabled = !pause;
        P1PauseButton.setIdle();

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
    /// Each attach point carries its own matrix, so the world position is converted into cells
    /// separately for each one.
    /// </summary>
    public override void checkBallLayers(Vector3 worldpos) {
       
        foreach (GameObject attachPoint in this.attachPointList) {
            GameObject matrix = attachPoint.GetComponent<AttachPointScript>().matrix;
            
            int x = (int) Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x;
            int y = (int) Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y;

            List<GameObject> leftBallList = matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x, y);

            foreach(GameObject ball in leftBallList)
                ball.layer = LayerMask.NameToLayer("Ball"); 

        }
    }

    /// <summary>
    /// Puts every ball of every attached matrix on the InactiveBall layer.
    /// </summary>
    public override void clearBallLayers() {
        foreach (GameObject attachPoint in attachPointList) {
            GameObject matrix = attachPoint.GetComponent<AttachPointScript>().matrix;

            List<GameObject> ballList = matrix.GetComponent<MatrixScript>().getMatrixBallList();

            foreach(GameObject ball in ballList)
                ball.layer = LayerMask.NameToLayer("InactiveBall");
        }
    }

}
