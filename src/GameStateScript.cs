/*
 * Base game-mode controller that tracks the level's attach points, spawners and bosses, decides
 * when a level is complete and drives pause. Subclasses override the virtual hooks, several of
 * which are empty here. After a ball settles, ballRelocated checks for completion. It then either
 * sends LevelComplete to this GameObject or tells each cannon to load a new ball.
 * calculateLevelBallColorList gathers the distinct colors still on the matrices into
 * ballColorList, which getBallColorList returns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameStateScript : MonoBehaviour
{
	

	protected GameSetup gameSetup;
	private GameStateScript gameState;
	
	public List<BallScript.BallColor> ballColorList;

	public BallScript.BallType[] ballTypeArray;
	public float[] ballTypePercentArray;
	
	
	public List<GameObject> attachPointList;
	public List<GameObject> spawnerList;
	public List<BossScript> bossList;

	public Sprite defeatLine;

	protected bool isGameOver;
	protected bool isClear;

	protected int P1MaxCombo;
	protected int P1PoppedBallsScore;
	protected int P1DroppedBallsScore;
	protected int P2MaxCombo;
	protected int P2PoppedBallsScore;
	protected int P2DroppedBallsScore;

	public Button3D P1PauseButton;
	public Button3D P2PauseButton;

	public bool isPaused = false;

	public bool isBossLevel;

	public List<string> tutorialPageList;


	public BallScript.BallType firstBallType;

	protected PlatformGUI platformGUI;

	protected int numSkippedShots = 0;
	
	// Use this for initialization
	void Start ()
	{
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		GameObject mainGUIObject = GameObject.FindGameObjectWithTag("MainGUI");
		// If no object carries the MainGUI tag, platformGUI stays null, so code that uses it must
		// check for null.
		if(mainGUIObject == null){
			platformGUI = null;
		}else{
			platformGUI = mainGUIObject.GetComponent<PlatformGUI>();
		}
	}
	
	void Update ()
	{

	}
	
	void OnGUI()
	{

	}

	/// <summary>
	/// A null matrix still sets isGameOver; only the kill step is skipped.
	/// </summary>
	public virtual void gameOver(MatrixScript matrix){
		if(matrix != null){
			matrix.GetComponent<MatrixScript>().killMatrix();
		}
		isGameOver = true;
	}
	
	public virtual void ceilDown()
	{
	}
	
	public virtual void initGame()
	{
		// Replaces any earlier list. Attach points added through addAttachPoint before this call
		// are dropped unless they carry the AttachPoint tag.
		attachPointList = new List<GameObject>();
		GameObject[] attachPoints = GameObject.FindGameObjectsWithTag("AttachPoint");
		for(int i = 0; i < attachPoints.Length; i++){
			attachPointList.Add(attachPoints[i]);
		}
	}

	public void setBallColorList(List<BallScript.BallColor> list)
	{
		ballColorList = list;
	}

	/// <summary>
	/// Clears and refills ballColorList in place, so a list passed to setBallColorList is emptied
	/// as well. When a boss exists, only the first boss's attach points count; otherwise every
	/// entry in attachPointList counts.
	/// </summary>
	public virtual void calculateLevelBallColorList(){
		ballColorList.Clear();
		if(bossList.Count > 0){
			foreach(AttachPointScript att in bossList[0].GetComponent<BossScript>().attachPointList){
				List<BallScript.BallColor> colorList = att.matrix.GetComponent<MatrixScript>().getMatrixBallColorList();
				addBallColorList(colorList);
			}
		}else{
			foreach(GameObject att in attachPointList){
				List<BallScript.BallColor> colorList = att.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getMatrixBallColorList();
				addBallColorList(colorList);
			}
		}
	}

	/// <summary>
	/// Appends only colors not already present and keeps them in first-seen order. Merging [A, B]
	/// and then [B, C] gives [A, B, C].
	/// </summary>
	protected void addBallColorList(List<BallScript.BallColor> colorList){
		foreach(BallScript.BallColor color in colorList){
			if(!ballColorList.Contains(color)){
				ballColorList.Add(color);
			}
		}
	}

	/// <summary>
	/// Any boss means the level is incomplete. With spawners, each one must have spawned its
	/// maximum and every matrix must be empty. Without spawners, only the matrices are checked. A
	/// level with no bosses, spawners or attach points counts as complete.
	/// </summary>
	protected virtual bool checkIsLevelComplete(){
		//if any boss, is not complete
		if(bossList.Count > 0)
			return false;
		
		if(spawnerList.Count > 0){
			foreach(GameObject spawner in spawnerList)
			{
				if(spawner.GetComponent<SpawnerScript>().numSpawnedEnemies < spawner.GetComponent<SpawnerScript>().maxSpawnEnemies){
					return false;
				}
				foreach(GameObject attachPoint in attachPointList)
				{
					if(!attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().isEmpty()){
						return false;
					}
				}
			}
		}else{
			//if any matrix is not empty, is not complete
			foreach(GameObject attachPoint in attachPointList)
			{
				if(!attachPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().isEmpty()){
					return false;
				}
			}
		}
		
		return true;
	}

	public virtual void ballRelocated(GameObject matrix)
	{
		if(checkIsLevelComplete()){
			// With DontRequireReceiver, this call does nothing instead of raising an error when no
			// component on this GameObject defines LevelComplete.
			SendMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		}else{
			GameObject[] cannon = GameObject.FindGameObjectsWithTag("Cannon");
			for(int i= 0; i < cannon.Length; i++){
				cannon[i].GetComponent<CannonScript>().setNewBall();
			}
		}

	}

	public virtual void addAttachPoint(GameObject attachPoint){
		attachPointList.Add(attachPoint);
	}

	public virtual void addSpawner(GameObject spawner){
		// Each spawner is stopped as it registers.
		spawner.GetComponent<SpawnerScript>().isStopped = true;
		spawnerList.Add(spawner);
	}

	public virtual void addBoss(GameObject boss){
	}

	public virtual void addSpecialBall(SpecialBallInfo ball){
	}

	public void removeAttachPoint(GameObject attachPoint){
		attachPointList.Remove(attachPoint);
	}

	public virtual void addDefeatLine(Sprite line){
		defeatLine = line;
	}

	/// <summary>
	/// A time scale of 0 freezes time-scaled movement and WaitForSeconds; 1 restores normal speed.
	/// </summary>
	public virtual void setPause(bool pause){
		isPaused = pause;
		if(isPaused){
			Time.timeScale = 0;
		}else{
			Time.timeScale = 1;
		}
	}

	public virtual List<BallScript.BallColor> getBallColorList(PreviewScript preview){
		return ballColorList;
	}

	public virtual void checkBallLayers(Vector3 worldpos){
	}

	public virtual void clearBallLayers(){
	}
}
