/*
 * Runs an in-game level editor and defines the level file format, driven by an on-screen filename
 * field plus Stop and Save buttons. saveLevel finds scene objects by tag and writes attach points,
 * spawners, obstacles, defeat lines and bosses as attributes of a Level XML document under the
 * chosen name. The first loadLevel overload reads such a document from Resources into plain info
 * lists and passes them to the second overload. That overload instantiates prefabs through the
 * factories and registers the results with the GameStateScript it is given. Floats are written by
 * the XML writer in its culture-independent form and parsed back with
 * CultureInfo.InvariantCulture, so files read the same under any locale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;

public class GUILevelEditorScript : MonoBehaviour {

	/// <summary>
	/// Base name, without extension, of the file saveLevel writes; it is edited live through the
	/// text field in OnGUI.
	/// </summary>
	private string filename = "level_1";

	private GameManagerScript gameManager;

	public AttachPointFactory attachPointFactory; // set at editor

	public ObstacleFactory obstacleFactory; // set at editor

	public BossFactory bossFactory; // set at editor

	public GameObject defeatLinePrefab; // set at editor

	// Use this for initialization
	void Start () {
		// Both references come from tag lookups, so objects tagged GameManager and
		// AttachPointFactory must exist when Start runs; the lookup replaces any
		// attachPointFactory assigned in the inspector.
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		attachPointFactory = GameObject.FindGameObjectWithTag("AttachPointFactory").GetComponent<AttachPointFactory>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI(){
		// Make a text field that modifies filename.
		filename = GUI.TextField(new Rect(Screen.width*0.1f, Screen.height*0.9f, Screen.width*0.5f, Screen.height*0.025f), filename);
		
		// GUI.Button returns true only on the frame the click completes, so each press runs its
		// action once.
		if (GUI.Button(new Rect((Screen.width*0.2f), Screen.height*0.95f, (Screen.width*0.1f), Screen.height*0.05f), "Stop")) {
			clearLevel();
		}

		if (GUI.Button(new Rect((Screen.width*0.3f), Screen.height*0.95f, (Screen.width*0.1f), Screen.height*0.05f), "Save")) {
			saveLevel();			
		}
	}

	/// <summary>
	/// Builds the whole document in memory first, then writes it after a hand-written UTF-8
	/// declaration; the XML writer adds no declaration of its own because WriteStartDocument is
	/// never called.
	/// </summary>
	public void saveLevel() {
		string xmlString = string.Empty;
		
		string path = DataBase.CreateFolder("Data/Levels");
		
		// FileMode.Create creates the file or truncates it to empty; nothing is written through
		// this stream, and the text goes out through the second stream below.
		using (FileStream fos = new FileStream(path + "/" + filename + ".xml", FileMode.Create)) {
			StringWriter stringWriter = new StringWriter();
			using(XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter)){
				xmlWriter.WriteStartElement("Level");
				{
					xmlWriter.WriteStartElement("Background");
					{
						// The background is stored as the name of the main texture on the
						// Background-tagged object; loadLevel looks that name up under
						// Textures/Backgrounds, so the texture must exist there under the same
						// name.
						string backgroundName = GameObject.FindGameObjectWithTag("Background").renderer.material.GetTexture("_MainTex").name;
						xmlWriter.WriteStartAttribute("name");
						xmlWriter.WriteValue(backgroundName);
						xmlWriter.WriteEndAttribute();
					}
					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement("AttachPoints");
					{
						// FindGameObjectsWithTag returns only active objects, so disabled attach
						// points are not saved.
						GameObject[] attachPointArray = GameObject.FindGameObjectsWithTag("AttachPoint");
						foreach (GameObject attachPoint in attachPointArray) {
							// exclude boss childs
							if (!attachPoint.GetComponent<AttachPointScript>().isBossChild) {
								xmlWriter.WriteStartElement("AttachPoint");
								{
									xmlWriter.WriteStartAttribute("posx");
									xmlWriter.WriteValue(attachPoint.transform.position.x);
									xmlWriter.WriteEndAttribute();
								}
								
								{
									xmlWriter.WriteStartAttribute("posy");
									xmlWriter.WriteValue(attachPoint.transform.position.y);
									xmlWriter.WriteEndAttribute();
								}

								{
									xmlWriter.WriteStartAttribute("prefabName");
									// Component.name is the name of the GameObject, and this is
									// the string getAttachPointPrefab receives on load.
									xmlWriter.WriteValue(attachPoint.GetComponent<AttachPointScript>().name);
									xmlWriter.WriteEndAttribute();
								}
								
								{
									xmlWriter.WriteStartAttribute("matrixName");
									// Only the matrix asset's name is stored, and loadLevel
									// reloads it from Data/Matrices; each attach point needs a
									// child named BallMatrix that carries a MatrixScript.
									xmlWriter.WriteValue(attachPoint.transform.FindChild("BallMatrix").GetComponent<MatrixScript>().XmlMatrixData.name);
									xmlWriter.WriteEndAttribute();
								}
								
								xmlWriter.WriteEndElement();
							}
						}
					}
					xmlWriter.WriteEndElement();
					
					xmlWriter.WriteStartElement("Spawners");
					{
						GameObject[] spawnerArray = GameObject.FindGameObjectsWithTag("Spawner");
						foreach (GameObject spawner in spawnerArray) {
							xmlWriter.WriteStartElement("Spawner");
							{
								xmlWriter.WriteStartAttribute("posx");
								xmlWriter.WriteValue(spawner.transform.position.x);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("posy");
								xmlWriter.WriteValue(spawner.transform.position.y);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("prefabName");
								xmlWriter.WriteValue(spawner.GetComponent<SpawnerScript>().prefabName);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("initTime");
								xmlWriter.WriteValue(spawner.GetComponent<SpawnerScript>().initTime);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("spawnTime");
								xmlWriter.WriteValue(spawner.GetComponent<SpawnerScript>().spawnTime);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("randomBias");
								xmlWriter.WriteValue(spawner.GetComponent<SpawnerScript>().randomBias);
								xmlWriter.WriteEndAttribute();
							}

							{
								xmlWriter.WriteStartAttribute("maxSpawnEnemies");
								xmlWriter.WriteValue(spawner.GetComponent<SpawnerScript>().maxSpawnEnemies);
								xmlWriter.WriteEndAttribute();
							}
														
							{
								string[] fileArray = spawner.GetComponent<SpawnerScript>().matrixNameArray;
								
								// Names are joined with commas, e.g. {"m1","m2","m3"} becomes
								// "m1,m2,m3", and loadLevel splits on the same comma. Element 0 is
								// read directly, so the array must hold at least one name, and a
								// name containing a comma would come back as two.
								string listString = fileArray[0];
								
								for (int i=1; i<fileArray.Length; i++) {
									Debug.Log(i);
									listString = listString + "," + fileArray[i];
								}
								
								xmlWriter.WriteStartAttribute("matrixNameList");
								xmlWriter.WriteValue(listString);
								xmlWriter.WriteEndAttribute();
							}

							{
								xmlWriter.WriteStartAttribute("numColors");
								xmlWriter.WriteValue(spawner.GetComponent<SpawnerScript>().numColors);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("speed");
								xmlWriter.WriteValue(spawner.GetComponent<SpawnerScript>().speed);
								xmlWriter.WriteEndAttribute();
							}

							xmlWriter.WriteEndElement();
						}
					}
					xmlWriter.WriteEndElement();
					
					xmlWriter.WriteStartElement("Obstacles");
					{
						GameObject[] obstacleArray = GameObject.FindGameObjectsWithTag("Obstacle");
						foreach (GameObject obstacle in obstacleArray) {
							xmlWriter.WriteStartElement("Obstacle");
							{
								xmlWriter.WriteStartAttribute("posx");
								xmlWriter.WriteValue(obstacle.transform.position.x);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("posy");
								xmlWriter.WriteValue(obstacle.transform.position.y);
								xmlWriter.WriteEndAttribute();
							}

							{
								xmlWriter.WriteStartAttribute("rotation");
								// Only the z Euler angle is kept, so any rotation about x or y is
								// lost; loadLevel reapplies this angle about Vector3.forward.
								xmlWriter.WriteValue(obstacle.transform.rotation.eulerAngles.z);
								xmlWriter.WriteEndAttribute();
							}
														
							{
								xmlWriter.WriteStartAttribute("scale");
								// Scale is saved as one number taken from localScale.x and is
								// restored on all three axes, so a non-uniform scale does not
								// survive a save and load.
								xmlWriter.WriteValue(obstacle.transform.localScale.x);
								xmlWriter.WriteEndAttribute();
							}
														
							{
								xmlWriter.WriteStartAttribute("prefabName");
								xmlWriter.WriteValue(obstacle.GetComponent<ObstacleScript>().name);
								xmlWriter.WriteEndAttribute();
							}
							xmlWriter.WriteEndElement();
						}
					}
					xmlWriter.WriteEndElement();
					
					xmlWriter.WriteStartElement("DefeatLines");
					{
						GameObject[] defeatLineArray = GameObject.FindGameObjectsWithTag("DefeatLine");
						foreach (GameObject defeatLine in defeatLineArray) {
							xmlWriter.WriteStartElement("DefeatLine");
							{
								xmlWriter.WriteStartAttribute("posx");
								xmlWriter.WriteValue(defeatLine.transform.position.x);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("posy");
								xmlWriter.WriteValue(defeatLine.transform.position.y);
								xmlWriter.WriteEndAttribute();
							}
							xmlWriter.WriteEndElement();
						}
					}
					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement("Bosses");
					{
						GameObject[] bossArray = GameObject.FindGameObjectsWithTag("Boss");
						foreach (GameObject boss in bossArray) {
							xmlWriter.WriteStartElement("Boss");
							{
								xmlWriter.WriteStartAttribute("posx");
								xmlWriter.WriteValue(boss.transform.position.x);
								xmlWriter.WriteEndAttribute();
							}
							
							{
								xmlWriter.WriteStartAttribute("posy");
								xmlWriter.WriteValue(boss.transform.position.y);

								xmlWriter.WriteStartAttribute("prefabName");
								xmlWriter.WriteValue(boss.GetComponent<BossEntityScript>().prefabName);
								
								xmlWriter.WriteEndAttribute();
							}
							xmlWriter.WriteEndElement();
						}
					}
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				// Flush pushes any buffered output into the StringWriter before its text is read.
				xmlWriter.Flush();
				xmlString = stringWriter.ToString();
			}
		}
		
		// serialize string to file
		using (FileStream xmlFile = new FileStream (path + "/" + filename + ".xml", FileMode.OpenOrCreate)) {
			// OpenOrCreate does not truncate on its own, but the stream above has just emptied the
			// file, so the new text replaces the old content.
			using (StreamWriter xmlStreamWriter = new StreamWriter(xmlFile)) {
				// The quote characters build <?xml version="1.0" encoding="UTF-8"?>, which matches
				// StreamWriter's default UTF-8 encoding.
				xmlStreamWriter.WriteLine("<?xml version="+'"'+"1.0"+'"'+" encoding="+'"'+"UTF-8"+'"'+"?>");
				xmlStreamWriter.WriteLine(xmlString);
			}
		}
		
		Debug.Log("Level saved");
	}

   /// <summary>
   /// Loads a TextAsset from Resources at Data/Levels/ plus the name, so filename carries no
   /// extension; if no asset is found, xmlDoc is null and reading its text throws. The parameter
   /// hides the field of the same name, so loading neither uses nor changes the name typed in the
   /// editor.
   /// </summary>
   public void loadLevel(GameStateScript gameState, string filename) {
		Debug.Log("Level: " + filename);

		XmlDocument xDoc = new XmlDocument();
		// loads the xmlDoc			
		Debug.Log("Data/Levels/" + filename);
		TextAsset xmlDoc = Resources.Load("Data/Levels/"+filename) as TextAsset;
		// creates xmlReader from textFile position
		using ( XmlReader xmlReader = XmlReader.Create(new StringReader(xmlDoc.text)) ) {
			xDoc.Load(xmlReader);
		
			///////////////////////////////////////////////////////////////////////////////
			// Background
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList backgroundList = xDoc.GetElementsByTagName("Background");
			
			// GetElementsByTagName searches the whole document by exact name, so "AttachPoint"
			// does not match the "AttachPoints" wrapper. If there are several Background elements
			// the last one wins; if there are none, backgroundName stays empty.
			string backgroundName = string.Empty;
			foreach (XmlElement backgroundNode in backgroundList) {
				backgroundName = backgroundNode.GetAttribute("name");
			}
			
			///////////////////////////////////////////////////////////////////////////////
			// AttachPoint
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList attachPointList = xDoc.GetElementsByTagName("AttachPoint");
			
			List<AttachPointInfo> aPointList = new List<AttachPointInfo>();
			
			foreach (XmlElement attachPointNode in attachPointList) {				
				AttachPointInfo attachPointInfo = new AttachPointInfo();
				// GetAttribute returns an empty string for a missing attribute, and float.Parse
				// throws on that, so every numeric attribute here is required except obstacle
				// scale.
				attachPointInfo.posx = float.Parse(attachPointNode.GetAttribute("posx"), CultureInfo.InvariantCulture);
				attachPointInfo.posy = float.Parse(attachPointNode.GetAttribute("posy"), CultureInfo.InvariantCulture);
				attachPointInfo.prefabName = attachPointNode.GetAttribute("prefabName");
				attachPointInfo.matrixName = attachPointNode.GetAttribute("matrixName");
				
				Debug.Log("Prefab Name: " + attachPointInfo.prefabName);
				Debug.Log("Matrix Name: " + attachPointInfo.matrixName);
				
				aPointList.Add(attachPointInfo);
			}
			
			///////////////////////////////////////////////////////////////////////////////
			// Obstacle
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList obstacleList = xDoc.GetElementsByTagName("Obstacle");
			
			List<ObstacleInfo> oList = new List<ObstacleInfo>();
			
			foreach (XmlElement obstacleNode in obstacleList) {				
				ObstacleInfo obstacleInfo = new ObstacleInfo();
				obstacleInfo.posx = float.Parse(obstacleNode.GetAttribute("posx"), CultureInfo.InvariantCulture);
				obstacleInfo.posy = float.Parse(obstacleNode.GetAttribute("posy"), CultureInfo.InvariantCulture);
				obstacleInfo.rotation = float.Parse(obstacleNode.GetAttribute("rotation"), CultureInfo.InvariantCulture);
				// A missing scale attribute falls back to 1, so files without it still load.
				if (obstacleNode.GetAttribute("scale") == string.Empty) {
					obstacleInfo.scale = 1f;
				} else {
					obstacleInfo.scale = float.Parse(obstacleNode.GetAttribute("scale"), CultureInfo.InvariantCulture);
				}
				
				obstacleInfo.prefabName = obstacleNode.GetAttribute("prefabName");
				
				Debug.Log("Obstacle Name: " + obstacleInfo.prefabName);
				
				oList.Add(obstacleInfo);
			}

			///////////////////////////////////////////////////////////////////////////////
			// DefeatLine
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList defeatLineList = xDoc.GetElementsByTagName("DefeatLine");
			
			List<DefeatLineInfo> dLineList = new List<DefeatLineInfo>();
			
			foreach (XmlElement defeatLineNode in defeatLineList) {				
				DefeatLineInfo defeatLineInfo = new DefeatLineInfo();
				defeatLineInfo.posx = float.Parse(defeatLineNode.GetAttribute("posx"), CultureInfo.InvariantCulture);
				defeatLineInfo.posy = float.Parse(defeatLineNode.GetAttribute("posy"), CultureInfo.InvariantCulture);
				
				dLineList.Add(defeatLineInfo);
			}

			///////////////////////////////////////////////////////////////////////////////
			// Spawner
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList spawnerList = xDoc.GetElementsByTagName("Spawner");
			
			List<SpawnerInfo> sList = new List<SpawnerInfo>();
			
			foreach (XmlElement spawnerNode in spawnerList) {				
				SpawnerInfo spawnerInfo = new SpawnerInfo();
				spawnerInfo.posx = float.Parse(spawnerNode.GetAttribute("posx"), CultureInfo.InvariantCulture);
				spawnerInfo.posy = float.Parse(spawnerNode.GetAttribute("posy"), CultureInfo.InvariantCulture);
				spawnerInfo.prefabName = spawnerNode.GetAttribute("prefabName");
				spawnerInfo.initTime = float.Parse(spawnerNode.GetAttribute("initTime"), CultureInfo.InvariantCulture);
				spawnerInfo.spawnTime = float.Parse(spawnerNode.GetAttribute("spawnTime"), CultureInfo.InvariantCulture);
				spawnerInfo.randomBias = float.Parse(spawnerNode.GetAttribute("randomBias"), CultureInfo.InvariantCulture);
				// The integer attributes are parsed with the current culture, unlike the floats;
				// saveLevel writes them as plain digits.
				spawnerInfo.maxSpawnEnemies = int.Parse(spawnerNode.GetAttribute("maxSpawnEnemies"));
				spawnerInfo.matrixNameList = spawnerNode.GetAttribute("matrixNameList");
				spawnerInfo.numColors = int.Parse(spawnerNode.GetAttribute("numColors"));
				spawnerInfo.speed = float.Parse(spawnerNode.GetAttribute("speed"), CultureInfo.InvariantCulture);
				
				sList.Add(spawnerInfo);
			}
			
			///////////////////////////////////////////////////////////////////////////////
			// Boss
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList bossList = xDoc.GetElementsByTagName("Boss");
			
			List<BossInfo> boList = new List<BossInfo>();
			
			foreach (XmlElement bossNode in bossList) {				
				BossInfo bossInfo = new BossInfo();
				bossInfo.posx = float.Parse(bossNode.GetAttribute("posx"), CultureInfo.InvariantCulture);
				bossInfo.posy = float.Parse(bossNode.GetAttribute("posy"), CultureInfo.InvariantCulture);
				bossInfo.prefabName = bossNode.GetAttribute("prefabName");
				
				boList.Add(bossInfo);
			}

			///////////////////////////////////////////////////////////////////////////////
			// SpecialBall
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList specialBallList = xDoc.GetElementsByTagName("SpecialBall");
			
			List<SpecialBallInfo> sbList = new List<SpecialBallInfo>();
			
			foreach (XmlElement specialBallNode in specialBallList) {				
				SpecialBallInfo specialBallInfo = new SpecialBallInfo();
				// type holds the integer value of a BallScript.BallType member and is cast
				// straight to the enum. saveLevel writes no SpecialBall, FirstBall or Page
				// elements, so these come only from files edited by other means.
				specialBallInfo.type = (BallScript.BallType) int.Parse(specialBallNode.GetAttribute("type"));
				specialBallInfo.prob= float.Parse(specialBallNode.GetAttribute("prob"), CultureInfo.InvariantCulture);
				
				sbList.Add(specialBallInfo);
			}

			///////////////////////////////////////////////////////////////////////////////
			// FirstBall
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList firstBallList = xDoc.GetElementsByTagName("FirstBall");
			
			// With no FirstBall element the first ball stays REGULAR_BALL; with several, the last
			// one wins.
			BallScript.BallType fBallType = BallScript.BallType.REGULAR_BALL;
			
			foreach (XmlElement firstBallNode in firstBallList) {				
				fBallType = (BallScript.BallType) int.Parse(firstBallNode.GetAttribute("type"));
			}
			
			///////////////////////////////////////////////////////////////////////////////
			// Page
			///////////////////////////////////////////////////////////////////////////////
			
			XmlNodeList pageList = xDoc.GetElementsByTagName("Page");
			
			List<string> pList = new List<string>();
			
			foreach (XmlElement pageNode in pageList) {				
				pList.Add(pageNode.GetAttribute("name"));
			}

			// Parsing finishes before this call, so a bad attribute throws before any object is
			// spawned.
			loadLevel(gameState, backgroundName, aPointList, oList, dLineList, sList, boList, sbList, fBallType, pList);
		}
	}
	
	/// <summary>
	/// Builds the level from parsed data in this order: background, attach points, obstacles,
	/// defeat lines, spawners, bosses, then game state settings. Each prefab name goes through a
	/// factory lookup and the result is placed at the stored x and y. Attach points, defeat lines,
	/// spawners and bosses are registered with gameState, while obstacles are only instantiated.
	/// </summary>
	public void loadLevel(GameStateScript gameState, string backgroundName,  List<AttachPointInfo> attachPointList, List<ObstacleInfo> obstacleList, List<DefeatLineInfo> defeatLineList, List<SpawnerInfo> spawnerList, List<BossInfo> bossList, List<SpecialBallInfo> ballList, BallScript.BallType firstBallType, List<string> pageList) {
		// retrieve AttachPointFactory
		attachPointFactory = GameObject.FindGameObjectWithTag("AttachPointFactory").GetComponent<AttachPointFactory>();
		
		// load background
		GameObject.FindGameObjectWithTag("Background").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Backgrounds/" + backgroundName) as Texture2D);
		
		// load attachpoints
		foreach (AttachPointInfo attachPointInfo in attachPointList) {	
			Debug.Log("Name: " + attachPointInfo.prefabName);
			GameObject aPointPrefab = attachPointFactory.getAttachPointPrefab(attachPointInfo.prefabName);
			GameObject aPoint = Instantiate(aPointPrefab) as GameObject;
			aPoint.transform.position = new Vector3(attachPointInfo.posx, attachPointInfo.posy, 0.25f);
			// application dependent
			aPoint.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().XmlMatrixData = Resources.Load("Data/Matrices/" + attachPointInfo.matrixName) as TextAsset;
			
			// Registration happens after the matrix asset is assigned, so gameState receives a
			// fully configured attach point.
			gameState.addAttachPoint(aPoint);
		}

		// load obstacles
		foreach (ObstacleInfo obstacleInfo in obstacleList) {
			GameObject obstacleFab = obstacleFactory.getObstaclePrefab(obstacleInfo.prefabName);
			GameObject obstacle = Instantiate(obstacleFab) as GameObject;
			obstacle.transform.position = new Vector3(obstacleInfo.posx, obstacleInfo.posy, 0);
			obstacle.transform.localScale = new Vector3(obstacleInfo.scale, obstacleInfo.scale, obstacleInfo.scale);
			// Rotate with an axis and an angle works in local space by default, so the stored z
			// angle is added to whatever rotation the prefab already has.
			obstacle.transform.Rotate(Vector3.forward, obstacleInfo.rotation);
		}

		// load defeatLines
		foreach (DefeatLineInfo defeatLineInfo in defeatLineList) {
			GameObject defeatLine = Instantiate(defeatLinePrefab) as GameObject;
			defeatLine.transform.position = new Vector3(defeatLineInfo.posx, defeatLineInfo.posy, 0);
			
			gameState.addDefeatLine(defeatLine.GetComponent<Sprite>());
		}
		
		// load spawners
		foreach (SpawnerInfo spawnerInfo in spawnerList) {
			GameObject spawnerPrefab = attachPointFactory.getAttachPointPrefab(spawnerInfo.prefabName);
			GameObject spawner = Instantiate(spawnerPrefab) as GameObject;
			spawner.transform.position = new Vector3(spawnerInfo.posx, spawnerInfo.posy, 0);
			spawner.GetComponent<SpawnerScript>().initTime = spawnerInfo.initTime;
			spawner.GetComponent<SpawnerScript>().spawnTime = spawnerInfo.spawnTime;
			spawner.GetComponent<SpawnerScript>().maxSpawnEnemies =spawnerInfo.maxSpawnEnemies;
			spawner.GetComponent<SpawnerScript>().randomBias = spawnerInfo.randomBias;
			
			// Splitting reverses the join in saveLevel, so "m1,m2,m3" becomes the three names m1,
			// m2 and m3.
			string[] matrixNameArray = spawnerInfo.matrixNameList.Split(new char[] {',',});
			
			spawner.GetComponent<SpawnerScript>().matrixNameArray = matrixNameArray;
			spawner.GetComponent<SpawnerScript>().numColors = spawnerInfo.numColors;
			spawner.GetComponent<SpawnerScript>().speed = spawnerInfo.speed;
			// Every loaded spawner is explicitly set running; the file stores no stopped state.
			spawner.GetComponent<SpawnerScript>().isStopped = false;

			gameState.addSpawner(spawner);
		}
		
		// load bosses
		foreach (BossInfo bossInfo in bossList) {
			Debug.Log("Boss: " + bossInfo.prefabName);
			GameObject bossPrefab = bossFactory.getBossPrefab(bossInfo.prefabName);
			GameObject boss = Instantiate(bossPrefab) as GameObject;
			boss.transform.position = new Vector3(bossInfo.posx, bossInfo.posy, 0);
			
			gameState.addBoss(boss);
		}

		// set special balls
		foreach (SpecialBallInfo ballInfo in ballList) {
			// Special balls are added one at a time, while the tutorial page list is assigned by
			// reference and replaces any earlier list on gameState.
			gameState.addSpecialBall(ballInfo);
		}
		
		// set tutorial pages
		gameState.tutorialPageList = pageList;

		// set first ball type
		gameState.firstBallType = firstBallType;
	}
	
	/// <summary>
	/// Stop removes only AttachPoint-tagged objects, leaving spawners, obstacles, defeat lines and
	/// bosses in place. Destroy takes effect at the end of the frame, so the objects can still be
	/// found by tag until then.
	/// </summary>
	public void clearLevel() {
		GameObject[] attachPointArray = GameObject.FindGameObjectsWithTag("AttachPoint");
		for (int i=0; i<attachPointArray.Length; i++) {
			Destroy(attachPointArray[i]);
		}
	}
}
