/*
 * Runs a two-board match where player 1 plays live on the left and player 2's board on the right
 * replays a recorded game fetched from the platform. Start loads the level, disables both players'
 * controls and asks the platform for the recording. WaitForMatch polls for it, parses it into
 * actionList and shows the goals panel. Update holds play until that panel closes, then enables
 * player 1 and replays each recorded action once the shared clock `time` passes its timestamp;
 * ShootBall, CannonBall, PreviewBall, HoldBall and NewLine stamp new actions with that same clock.
 * The first board cleared (ballRelocated) or lost (gameOver) ends the match, stops all controls
 * and starts exitScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MP3GClassicModeStateScript : GameStateScript {
	public GameObject P1Score;
	public GameObject P2Score;
	
	public ComboScript P1Combo;
	public ComboBarScript P1ComboBar;
	public Transform P1ComboSourcePosition;
	
	public ComboScript P2Combo;
	public ComboBarScript P2ComboBar;
	public Transform P2ComboSourcePosition;

	/// <summary>
	/// Match clock in seconds. It starts at 0 and is advanced by Update only after the goals panel
	/// closes, and it drives the HUD, the replay, the recorded timestamps and the saved result.
	/// </summary>
	private float time;
	
	public GameObject P1Cannon;
	public GameObject P2Cannon;

	public PreviewScript P1Preview;
	public PreviewScript P2Preview;

	public HoldScript P1Hold;
	public HoldScript P2Hold;


	public Text3D P1HUDTime;
	public Text3D P2HUDTime;

	/// <summary>
	/// Filled by addAttachPoint: each attach point given by the level goes to player 1, and its
	/// clone goes to player 2, so the two lists stay the same length.
	/// </summary>
	public List<GameObject> P1AttachPointList;
	public List<GameObject> P2AttachPointList;

	public List<MatrixScript> P1MatrixList;
	public List<MatrixScript> P2MatrixList;

	public List<MatrixScript> P1BallColorList;
	public List<MatrixScript> P2BallColorList;
	
	public DynamicTextScript P1GameEndText;
	public DynamicTextScript P2GameEndText;

	public Sprite P1DefeatLine;
	public Sprite P2DefeatLine;
	
	public GUILevelGoalsScript P1GuiLevelGoals;
	public GUILevelGoalsScript P2GuiLevelGoals;
	
	private bool drawGUILevelGoalInfo;
	private float closeInfoTime;
	
	public AlienScript P1Alien;
	public AlienScript P2Alien;
	
	public TextAsset XmlGameData;
	
	/// <summary>
	/// Recorded opponent actions in time order, consumed from the front by Update. It stays null
	/// until WaitForMatch receives a match.
	/// </summary>
	private List<ActionNode> actionList;

	/// <summary>
	/// Update does nothing until this is set, so the board cannot start before the recording
	/// exists.
	/// </summary>
	private bool hasReceivedMatch;
	
	public GameObject matchMaking;
	
	/// <summary>
	/// Seconds spent polling for the recording, in 0.25 s steps.
	/// </summary>
	private float elapsedTime;
	
	/// <summary>
	/// Set by playerLevelComplete. Together with isGameOver, it blocks Update and any second
	/// end-of-match handling.
	/// </summary>
	private bool isLevelComplete;
	
	public GUILevelCompleteScript P1GuiLevelComplete;
	
	void Start() {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("enterScene", "true");
		FlurryAndroid.logEvent("MP3GClassicModeScene", parameters, false);
	
		FlurryAndroid.destroyBanner();
		
		// Sets normal game speed, since Update advances the clock by Time.deltaTime.
		Time.timeScale = 1.0f;
		
		AudioManager.stopAllSFX();
		AudioManager.stopAllMusic();
		
		GameObject mainGuiGameObject = GameObject.FindGameObjectWithTag("MainGUI");
		if(mainGuiGameObject == null){
			platformGUI = null;
		}
		else{
			platformGUI = mainGuiGameObject.GetComponent<PlatformGUI>();
		}
		
		P1Score.GetComponent<DynamicScore>().init(0,true,"azul_plano",0.4f);
		P2Score.GetComponent<DynamicScore>().init(0,true,"azul_plano",0.4f);
		
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		Camera.mainCamera.GetComponent<GUILevelEditorScript>().loadLevel(this, gameSetup.currentLevelName);
		
		GameObject[] backgrounds = GameObject.FindGameObjectsWithTag("Background");
		for(int i=0;i<backgrounds.Length;i++){
			// Worlds are 1-based, so world 1 loads the texture "bg0".
			backgrounds[i].renderer.material.SetTexture("_MainTex",Resources.Load("Textures/Backgrounds/bg"+(gameSetup.currentWorld-1)) as Texture2D);
		}
		
		
		//Player2 disable controls
		P2Cannon.GetComponent<CannonControlScript>().enabled = false;
		// Player 2 stays disabled for the whole match, because its moves come only from replayed
		// actions.
		P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P2Hold.GetComponent<HoldScript>().enabled = false;
		
		//Player1 disable controls
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
				
		drawGUILevelGoalInfo = true;
		// Overwritten again when the match arrives, so the 2.5 s panel counts from then.
		closeInfoTime = Time.time+2.5f;
		
		P1Combo.GetComponent<ComboScript>().setMultiplier(1);
		P2Combo.GetComponent<ComboScript>().setMultiplier(1);
		
		time = 0;
		P1HUDTime.setValue((int)time);
		P2HUDTime.setValue((int)time);
		
		// Level info is indexed from 0 while world and level are 1-based. For example, world 2,
		// level 3 reads entry [1, 2].
		int botTime = (int)gameSetup.levelInfo[gameSetup.currentWorld - 1, gameSetup.currentLevel - 1].time;
		
		// Without the platform no recorded opponent can come, as when the fetch fails.
		if(platformGUI == null)
		{
			Application.LoadLevel("ConnectionErrorScene");
			return;
		}
		
		// Clearing the last result makes WaitForMatch wait for a fresh reply instead of a previous
		// one.
		platformGUI.lastMatch = string.Empty;
		// The key "SinglePlayer_" plus the level name is the same key under which the result is
		// saved in gameOver and playerLevelComplete.
		platformGUI.GetBot("SinglePlayer_"+gameSetup.currentLevelName, botTime);
		matchMaking.SetActiveRecursively(true);
		elapsedTime = 0;
		StartCoroutine(WaitForMatch());
	}
	
	private IEnumerator WaitForMatch()
	{
		Debug.Log("MATCH: " + platformGUI.lastMatch);
		// Polls four times a second. After more than 5 s (the 21st check) it loads the connection
		// error scene.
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
		// An empty string keeps the loop going, while a null result means no match came back.
		if(platformGUI.lastMatch == null)
		{
			Application.LoadLevel("ConnectionErrorScene");
			yield break;
		}
		
		// The recording becomes the opponent's action list that Update replays.
		actionList = GetComponent<SerializeGameScript>().loadActionList(platformGUI.lastMatch);
		
		hasReceivedMatch = true;
		matchMaking.SetActiveRecursively(false);
		
		//Setup GUI Level goals
		drawGUILevelGoalInfo = true;
		closeInfoTime = Time.time+2.5f;
			
		P1GuiLevelGoals.gameObject.SetActiveRecursively(true);
		P1GuiLevelGoals.init("Clear all the balls\nbefore P2");
		P2GuiLevelGoals.gameObject.SetActiveRecursively(true);
		P2GuiLevelGoals.init("Clear all the balls\nbefore P1");
		
		gameSetup.GetComponent<Settings>().StatList[9].Value ++;
	}
	
	void Update () {
		
		// The match has not started yet, or one side has already won or lost.
		if(!hasReceivedMatch || isGameOver || isLevelComplete) return;
		
		// While the goals panel shows, Update returns before advancing the clock, so `time` is
		// still 0 when player 1 gets control.
		if(drawGUILevelGoalInfo){
			//GUI to show level goals
			if(Time.time>closeInfoTime){
				drawGUILevelGoalInfo=false;
				// The color list is built only now, so the first preview and cannon ball use the
				// colors present on player 1's boards.
				calculateLevelBallColorList();
				P1Preview.setRandomPreviewColorAndType();
				P1Cannon.GetComponent<CannonScript>().setNewBall();
				
				P1GuiLevelGoals.gameObject.SetActiveRecursively(false);
				P2GuiLevelGoals.gameObject.SetActiveRecursively(false);
				
				//Player1 enable controls
				P1Cannon.GetComponent<CannonControlScript>().enabled = true;
				P1Cannon.GetComponent<CannonTimerScript>().enabled = true;
				P1Hold.GetComponent<HoldScript>().enabled = true;
				
				string bgMusicName = string.Empty;
				
				// Each of the two music tracks is chosen with equal chance.
				float musicRand = Random.Range(0.0f, 1.0f);
				if(musicRand < 0.5f)
				{
					bgMusicName = "INGAME";
				}
				else
				{
					bgMusicName = "INGAME_DOS";
				}
				
				AudioManager.SetAudioPlay(AudioManager.SoundType.Music, Resources.Load("Audio/Music/"+bgMusicName) as AudioClip, true);
			}
			else{
				return;
			}
		}
		
		if(actionList.Count>0){
			ActionNode action = actionList[0];
			// Runs every action whose timestamp is strictly below the current clock. For example,
			// with time 3.2 and actions at 1.0, 3.0 and 3.5, the first two run this frame and 3.5
			// waits. An action at 0 waits one frame, because 0 > 0 is false.
			while(actionList.Count > 0 && time > action.time){
				switch(action.actionNodeType){
				case ActionNodeType.CANNON_SHOT:
					P2Cannon.GetComponent<CannonScript>().shootBall(action.direction);
					break;
				case ActionNodeType.CANNON_BALL:
					P2Cannon.GetComponent<CannonScript>().createBall(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
					break;
				case ActionNodeType.PREVIEW_BALL:
					P2Preview.setPreviewColorAndType(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
					break;
				case ActionNodeType.HOLD_BALL:
					P2Hold.setHoldBall(action.color, BallScript.BallType.REGULAR_BALL, 1, false, 0);
					break;
				}
				
				// Each action is removed after its switch runs. NEW_LINE nodes match no case and
				// are only removed.
				actionList.RemoveAt(0);
				if(actionList.Count>0)
					action = actionList[0];
			}
		}
		
		
		// The clock advances after the replay, so actions are compared against the value from
		// before this frame's delta.
		time += Time.deltaTime;
		P1HUDTime.setValue((int)time);
		P2HUDTime.setValue((int)time);
	}
	
	/// <summary>
	/// The early return keeps a second matrix reaching its loss state, or a loss after a board was
	/// cleared, from replaying the result, sounds and exit. Losing on player 1's board means
	/// player 2 wins, and the reverse.
	/// </summary>
	public override void gameOver(MatrixScript matrix) {
		
		if(isGameOver || isLevelComplete) return;
		base.gameOver(matrix);
		
		P1GameEndText.renderer.enabled=true;
		P2GameEndText.renderer.enabled=true;
		
		// The losing matrix decides the winner by which player's list contains it.
		if(P1MatrixList.Contains(matrix.GetComponent<MatrixScript>())){
			P1GameEndText.init("youLose",false);
			P2GameEndText.init("P2Wins",false);
			P1Alien.playAnimation("Lose","Idle", 0);
			P2Alien.playAnimation("Win3","Idle", 0);
		}
		else if(P2MatrixList.Contains(matrix.GetComponent<MatrixScript>())){
			P1GameEndText.init("P1Wins",false);
			P2GameEndText.init("youLose",false);
			P1Alien.playAnimation("Win3","Idle", 0);
			P2Alien.playAnimation("Lose","Idle", 0);
			
			// Caps the saved time at 500 s. For example, a clock of 612.3 is stored as 500.
			if(time > 500.0f)
				time = 500.0f;
			
			// Player 1's result is saved only in this branch, where player 2's board lost.
			GetComponent<SerializeGameScript>().saveClassicGameData(platformGUI, "SinglePlayer_"+gameSetup.currentLevelName, (int)time);
		}
		
		AudioManager.stopAllMusic();
		// All three sounds play whichever side wins.
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);
		
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
		P2Cannon.GetComponent<CannonControlScript>().enabled = false;
		P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P2Hold.GetComponent<HoldScript>().enabled = false;
		
		// Started by name, which the string form of StopCoroutine can match.
		StartCoroutine("exitScene");
	}
	
	/// <summary>
	/// Waits 5 s after the result so the end texts and animations can play, then opens player 1's
	/// level-complete panel with player 1's stats and the clock value.
	/// </summary>
	IEnumerator exitScene(){
		yield return new WaitForSeconds(5);
		
		P1GuiLevelComplete.gameObject.SetActiveRecursively(true);
		
		P1GuiLevelComplete.exitSceneName = "MainSceneFrontEnd";
		P1GuiLevelComplete.currentModeSceneName = "MP3GClassicModeScene";
		
		P1GuiLevelComplete.init(P1MaxCombo, P1PoppedBallsScore, P1DroppedBallsScore, (int)time, 0, false, false, false);
	}
	
	/// <summary>
	/// Called when a ball settles on a board. A board counts as cleared only when every one of that
	/// player's matrices is empty.
	/// </summary>
	public override void ballRelocated(GameObject matrix) {
		//is last ball in the matrix
		if(P1MatrixList.Contains(matrix.GetComponent<MatrixScript>()))
		{
			// If player 1's boards are not yet cleared, player 1 gets the next ball.
			if(checkPlayerHasCompleteLevel(P1AttachPointList))
				playerLevelComplete(true);
			else
				P1Cannon.GetComponent<CannonScript>().setNewBall();
		}
		else if(P2MatrixList.Contains(matrix.GetComponent<MatrixScript>()))
		{
			// No new ball is given here for player 2, because its cannon is fed by replayed
			// CANNON_BALL actions in Update.
			if(checkPlayerHasCompleteLevel(P2AttachPointList))
				playerLevelComplete(false);
		}
		
		// Puts every ball on both sides back on the "InactiveBall" layer once the shot has
		// settled.
		clearBallLayers();
	}
	
	/// <summary>
	/// Routes points to the player whose list holds the matrix. A matrix on neither list adds
	/// nothing.
	/// </summary>
	public void AddPoppedScore(MatrixScore matrixScore){
		
		if(P1MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
		{
			P1PoppedBallsScore += matrixScore.score;
			P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
		}
		else if(P2MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
		{
			P2PoppedBallsScore += matrixScore.score;
			P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
		}
		
	}
	
	public void AddDroppedScore(MatrixScore matrixScore){
		
		if(P1MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
		{
			P1DroppedBallsScore += matrixScore.score;
			P1Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
		}
		else if(P2MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
		{
			P2DroppedBallsScore += matrixScore.score;
			P2Score.GetComponent<DynamicScore>().addScoreIncremental(matrixScore.score);
		}
	}
	
	/// <summary>
	/// The matrix score is passed to the owning player's combo as a multiplier increase.
	/// </summary>
	public void AddComboMultiplier(MatrixScore matrixScore){
		if(P1MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
		{
			P1Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
		}
		else if(P2MatrixList.Contains(matrixScore.matrix.GetComponent<MatrixScript>()))
		{
			P2Combo.GetComponent<ComboScript>().addMultiplier(matrixScore.score);
		}
	}
	
	public override void addAttachPoint(GameObject attachPoint) {
		// The clone is made before the original is moved, so both start at the level's position.
		GameObject temp = Instantiate(attachPoint) as GameObject;
		// Shifts the clone right and the original left by 7.75, which puts the two boards 15.5
		// apart in x. Both also move by the same y and z.
		temp.transform.position+=new Vector3(7.75f, -1.75f, 0.25f);
		P2AttachPointList.Add(temp);
		P2MatrixList.Add(temp.GetComponentInChildren<MatrixScript>());
		// Links the clone's matrix to player 2's combo, combo bar, combo source point and alien,
		// so its effects show on the right side.
		temp.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().combo=P2Combo;
		temp.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboBar=P2ComboBar;
		temp.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboSourcePosition=P2ComboSourcePosition;
		temp.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().alien=P2Alien;
		
		attachPoint.transform.position+=new Vector3(-7.75f, -1.75f, 0.25f);
		P1AttachPointList.Add(attachPoint);
		P1MatrixList.Add(attachPoint.GetComponentInChildren<MatrixScript>());
		// The original goes to player 1 and is linked to player 1's combo, combo bar, combo source
		// point and alien.
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().combo=P1Combo;
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboBar=P1ComboBar;
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().comboSourcePosition=P1ComboSourcePosition;
		attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().alien=P1Alien;
	}
	
	public override void addDefeatLine(Sprite line) {
		// Mirrors addAttachPoint: the clone goes right for player 2 and the original goes left for
		// player 1. Both get the same y shift, but no z shift.
		P2DefeatLine = Instantiate(line) as Sprite;
		P2DefeatLine.transform.position+=new Vector3(7.75f, -1.75f, 0);
		P2DefeatLine.Play("IdleBlue", false, false, 0);
		
		P1DefeatLine = line;
		P1DefeatLine.transform.position+=new Vector3(-7.75f, -1.75f, 0);
		P1DefeatLine.Play("IdleBlue", false, false, 0);
	}
	
	public void MatrixFall(GameObject matrix) {
		matrix.GetComponent<MatrixScript>().addNewRandomLine();
	}
	
	/// <summary>
	/// Returns true only when every matrix in the list is empty. An empty list also returns true.
	/// </summary>
	private bool checkPlayerHasCompleteLevel(List<GameObject> playerAttachPointList)
	{
		for(int i = 0; i < playerAttachPointList.Count; i++)
		{
			if(!playerAttachPointList[i].GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().isEmpty())
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Player 1's game is saved only when player 1 wins, with the time taken, as gameOver saves it.
	/// Only the first board cleared, or lost, decides the match.
	/// </summary>
	private void playerLevelComplete(bool isPlayer1)
	{
		// If the match is already decided, a second cleared board is ignored.
		if(isGameOver || isLevelComplete) return;
		isLevelComplete = true;
		P1GameEndText.renderer.enabled=true;
		P2GameEndText.renderer.enabled=true;
		
		if(isPlayer1)
		{
			P1GameEndText.init("P1Wins",false);
			P2GameEndText.init("youLose",false);
			P1Alien.playAnimation("Win3","Idle", 0);
			P2Alien.playAnimation("Lose","Idle", 0);
			
			GetComponent<SerializeGameScript>().saveClassicGameData(platformGUI, "SinglePlayer_"+gameSetup.currentLevelName, (int)time);
		}
		else
		{
			P1GameEndText.init("youLose",false);
			P2GameEndText.init("P2Wins",false);
			P1Alien.playAnimation("Lose","Idle", 0);
			P2Alien.playAnimation("Win3","Idle", 0);
		}
		
		AudioManager.stopAllMusic();
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/20_stageClear") as AudioClip, false);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/540_animacionWin3") as AudioClip, false);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/570_animacionPerder") as AudioClip, false);
		
		P1Cannon.GetComponent<CannonControlScript>().enabled = false;
		P1Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P1Hold.GetComponent<HoldScript>().enabled = false;
		P2Cannon.GetComponent<CannonControlScript>().enabled = false;
		P2Cannon.GetComponent<CannonTimerScript>().enabled = false;
		P2Hold.GetComponent<HoldScript>().enabled = false;
		
		StartCoroutine("exitScene");
	}
	
	/// <summary>
	/// Rebuilds the shared color pool from player 1's matrices only. Each color appears once.
	/// </summary>
	public override void calculateLevelBallColorList() {
		//collect all ball colors from all attach points
		//remove all duplicates
		ballColorList.Clear();
		P2BallColorList.Clear();
		
		for(int i = 0; i < P1AttachPointList.Count; i++)
		{
			List<BallScript.BallColor> matrixColorList = P1AttachPointList[i].GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getMatrixBallColorList();
			addBallColorList(matrixColorList, ref ballColorList);
		}
	}
	
	/// <summary>
	/// Appends only the colors not already in playerColorList, so repeated calls build one list
	/// without duplicates.
	/// </summary>
	private void addBallColorList(List<BallScript.BallColor> colorList, ref List<BallScript.BallColor> playerColorList)
	{
		for(int i = 0; i < colorList.Count; i++)
		{
			if(!playerColorList.Contains(colorList[i]))
			{
				playerColorList.Add(colorList[i]);
			}
			
		}
	}
	
	/// <summary>
	/// Only player 1's preview draws from the level colors. Any other preview gets a new empty
	/// list, because player 2's colors come from the replay.
	/// </summary>
	public override List<BallScript.BallColor> getBallColorList(PreviewScript preview) {
		if(preview == P1Preview)
			return ballColorList;
		
		return new List<BallScript.BallColor>();
	}
	
	/// <summary>
	/// For each board on both sides, converts the world point to that matrix's cell and moves only
	/// the balls next to that cell onto the "Ball" layer. clearBallLayers later resets them.
	/// </summary>
	public override void checkBallLayers(Vector3 worldpos) {
		for(int i = 0; i < P1AttachPointList.Count; i++)
		{
			GameObject matrix = P1AttachPointList[i].GetComponent<AttachPointScript>().matrix;
			int x = (int)(Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x);
			int y = (int)(Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y);
			List<GameObject> adjacentBallList = matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x,y);
			
			for(int j = 0; j < adjacentBallList.Count; j++) {
				adjacentBallList[j].layer = LayerMask.NameToLayer("Ball");
			}
		}
		
		for(int i = 0; i < P2AttachPointList.Count; i++)
		{
			GameObject matrix = P2AttachPointList[i].GetComponent<AttachPointScript>().matrix;
			int x = (int)(Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).x);
			int y = (int)(Util.worldToMatrix(matrix, worldpos.x, worldpos.y, gameSetup.ballSize).y);
			List<GameObject> adjacentBallList = matrix.GetComponent<MatrixScript>().getAdjacentBallsArray(x,y);
			
			for(int j = 0; j < adjacentBallList.Count; j++) {
				adjacentBallList[j].layer = LayerMask.NameToLayer("Ball");
			}
		}
	}
	
	public override void clearBallLayers() {
		for(int i = 0; i < P1AttachPointList.Count; i++)
		{
			GameObject matrix = P1AttachPointList[i].GetComponent<AttachPointScript>().matrix;
			List<GameObject> matrixBallList = matrix.GetComponent<MatrixScript>().getMatrixBallList();
			for(int j = 0; j < matrixBallList.Count; j++) {
				matrixBallList[j].layer = LayerMask.NameToLayer("InactiveBall");
			}
		}
		
		for(int i = 0; i < P2AttachPointList.Count; i++)
		{
			GameObject matrix = P2AttachPointList[i].GetComponent<AttachPointScript>().matrix;
			List<GameObject> matrixBallList = matrix.GetComponent<MatrixScript>().getMatrixBallList();
			for(int j = 0; j < matrixBallList.Count; j++) {
				matrixBallList[j].layer = LayerMask.NameToLayer("InactiveBall");
			}
		}
	}
	
	public void ShootBall(Vector2 direction)
	{
		Debug.Log("shoot ball");
		// Each recorder stamps the action with the current match clock. Replaying the recording
		// later then fires it at the same offset in Update.
		ActionNode action = new ActionNode(ActionNodeType.CANNON_SHOT);
		action.time = time;
		action.direction = direction;
		
		GetComponent<SerializeGameScript>().addNewAction(action);
	}
	
	public void CannonBall(BallScript.BallColor color)
	{
		ActionNode action = new ActionNode(ActionNodeType.CANNON_BALL);
		action.time = time;
		action.color = color;
		
		GetComponent<SerializeGameScript>().addNewAction(action);
	}
	
	public void PreviewBall(BallScript.BallColor color)
	{
		ActionNode action = new ActionNode(ActionNodeType.PREVIEW_BALL);
		action.time = time;
		action.color = color;
		
		GetComponent<SerializeGameScript>().addNewAction(action);
	}
	
	public void HoldBall(BallScript.BallColor color)
	{
		ActionNode action = new ActionNode(ActionNodeType.HOLD_BALL);
		action.time = time;
		action.color = color;
		
		GetComponent<SerializeGameScript>().addNewAction(action);
	}
	
	public void NewLine(BallInfo[] matrixInfo)
	{
		// Stores the new line's ball layout for the recording. Update's replay switch has no case
		// for this type.
		ActionNode action = new ActionNode(ActionNodeType.NEW_LINE);
		action.time = time;
		action.matrixInfo = matrixInfo;
		
		GetComponent<SerializeGameScript>().addNewAction(action);
	}
}
