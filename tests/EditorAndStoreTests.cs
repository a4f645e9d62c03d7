/*
 * Exercises the matrix editor, the level editor, the store screen and the locked-game routes to
 * the thanks screen inside the test engine that GameTest provides. Each test builds its scene by
 * hand from tagged objects and components, runs frames, and drives input with screen clicks,
 * object clicks or GUIInput. It then checks the scene, the files written under dataPath, and the
 * events and banner that FlurryAndroid records. The constructor clears FlurryAndroid's static
 * state and Dispose restores Engine.resourcesPath, which one test points at dataPath.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EditorAndStoreTests : GameTest {
	/// <summary>
	/// Captured at construction so Dispose can put it back after the level editor test redirects it
	/// to dataPath; otherwise later tests would read resources from the data folder.
	/// </summary>
	readonly string resources = Engine.resourcesPath;

	public EditorAndStoreTests() {
		// These FlurryAndroid fields are static, so without this reset events, the banner and the
		// count asserted in ScreensAskForBannersOnlyWhileLocked would carry over from earlier
		// tests.
		FlurryAndroid.events.Clear();
		FlurryAndroid.currentBanner = null;
		FlurryAndroid.bannersShown = 0;
	}

	public override void Dispose() {
		Engine.resourcesPath = resources;
		base.Dispose();
	}

	static GameObject Part(string tag, float x = 0, float y = 0) {
		// The name and the tag are the same string, so later lookups by tag find the part.
		GameObject go = new GameObject(tag) { tag = tag };
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	// A screen with its own Button3Ds, objects and texts, in a scene with a camera and the game state.
	static T NewScreen<T>() where T : MonoBehaviour {
		NewCamera();
		Part("GameState").AddComponent<GameStateScript>();
		T screen = new GameObject(typeof(T).Name).AddComponent<T>();
		int i = 0;
		foreach(FieldInfo f in typeof(T).GetFields()) {
			// Buttons go on a grid four wide with 1.3 between cells, starting at (-2, -3); x reads
			// i before the i++ in y raises it, so the sixth button (i = 5) sits at (-0.7, -1.7).
			// Separate positions let a click reach one button only.
			if(f.FieldType == typeof(Button3D)) f.SetValue(screen, NewButton(f.Name, -2 + i % 4 * 1.3f, -3 + i++ / 4 * 1.3f));
			else if(f.FieldType == typeof(GameObject)) f.SetValue(screen, new GameObject(f.Name));
			else if(f.FieldType == typeof(TextMesh) || f.FieldType == typeof(Sprite)) f.SetValue(screen, new GameObject(f.Name).AddComponent(f.FieldType));
		}
		// One frame lets the screen run its start-up code before the test touches it.
		Frames(1);
		return screen;
	}

	static void Press(string guiButton) {
		// Names the GUI button to report as clicked; the frame that follows lets the GUI code read
		// it.
		GUIInput.click = guiButton;
		Frames(1);
	}

	[Fact]
	public void MatrixEditorPaintsSavesClearsAndLoadsAMatrixTheGameReads() {
		Part("GameManager").AddComponent<GameManagerScript>();
		NewGameSetup();
		NewCamera();
		GameObject ball = new GameObject("EditorBall") { tag = "MatrixEditorBall" };
		ball.AddComponent<BoxCollider>();
		ball.AddComponent<BallInfoScript>();
		GameObject go = Part("MatrixEditor", -2.5f, 4);
		go.AddComponent<GUIMatrixEditorScript>();
		MatrixManagerScript manager = go.AddComponent<MatrixManagerScript>();
		go.AddComponent<MatrixEditorScript>().matrixEditorBall = Engine.AsPrefab(ball);
		Frames(1);
		Input.Click(0.45f * Screen.width, 0.09f * Screen.height); // the colour's Next
		Frames(1);
		// The click above moved the editor's colour on to EYE_BLUE, so clicking this cell paints
		// it with that colour.
		BallInfoScript cell = GameObject.FindGameObjectsWithTag("MatrixEditorBall")[13].GetComponent<BallInfoScript>();
		Click(cell);
		Assert.Equal(BallScript.BallColor.EYE_BLUE, cell.color);
		// Save, Clear and Load make a round trip: Clear sets the cell to BALL_NONE and Load must
		// bring back the saved colour on the same cell object.
		Press("Save");
		Press("Clear");
		Assert.Equal(BallScript.BallColor.BALL_NONE, cell.color);
		Press("Load");
		Assert.Equal(BallScript.BallColor.EYE_BLUE, cell.color);
		int width = 0;
		// The saved file is parsed directly with the game's own reader, apart from the editor,
		// which also sets the width passed by ref to 10.
		BallInfo read = GameManagerScript.readXMLMatrixDataByData(File.ReadAllText(dataPath + "/Data/matriz1.xml"), ref width)[0];
		Assert.Equal(10, width);
		Assert.Equal(new object[] { BallScript.BallColor.EYE_BLUE, cell.ix, cell.iy }, new object[] { read.color, read.ix, read.iy });
		// Loading by name gives exactly one ball for the saved matrix and an empty result, not a
		// failure, for a name that was never written.
		Assert.Single(manager.readXMLMatrixData("matriz1"));
		Assert.Empty(manager.readXMLMatrixData("never_saved"));
		NoErrors();
	}

	[Fact]
	public void LevelEditorSavesTheLevelAndLoadLevelReadsItBack() {
		NewGameSetup();
		Part("GameManager").AddComponent<GameManagerScript>();
		GameStateScript state = Part("GameState").AddComponent<GameStateScript>();
		Part("Background").renderer.material.SetTexture("_MainTex", new Texture2D(4, 4) { name = "space" });
		// The matrix stays inactive: it fills itself only in a whole level scene.
		GameObject ap = Part("AttachPoint", 1, 2), matrix = new GameObject("BallMatrix") { active = false };
		matrix.transform.parent = ap.transform;
		matrix.AddComponent<MatrixScript>().XmlMatrixData = new TextAsset { name = "editor_m" };
		AttachPointScript aps = ap.AddComponent<AttachPointScript>();
		// Setting a component's name renames its GameObject, so the attach point carries the same
		// name as the factory field it is assigned to below.
		aps.name = "DiscreteCeilPrefab";
		aps.matrix = matrix;
		SpawnerScript spawner = Part("Spawner", -1, 1).AddComponent<SpawnerScript>();
		spawner.prefabName = "SpawnerPrefab";
		spawner.matrixNameArray = new[] { "a", "b" };
		spawner.speed = 1.5f;
		spawner.initTime = 10;
		GameObject obstacle = Part("Obstacle", 2, 0);
		obstacle.AddComponent<ObstacleScript>().name = "BlackHolePrefab";
		GameObject boss = Part("Boss", 0, 3);
		boss.AddComponent<BossEntityScript>().prefabName = "Boss111Prefab";
		GameObject line = Part("DefeatLine", 0, -3);
		line.AddComponent<Sprite>();
		AttachPointFactory factory = Part("AttachPointFactory").AddComponent<AttachPointFactory>();
		GUILevelEditorScript editor = new GameObject("Editor").AddComponent<GUILevelEditorScript>();
		editor.obstacleFactory = new GameObject("Obstacles").AddComponent<ObstacleFactory>();
		editor.bossFactory = new GameObject("Bosses").AddComponent<BossFactory>();
		// The parts are placed as copies of the prefabs that the factories hand to loadLevel.
		foreach(GameObject prefab in new[] { ap, spawner.gameObject, obstacle, boss, line }) Object.Instantiate(Engine.AsPrefab(prefab));
		Transform placed = GameObject.FindGameObjectWithTag("Obstacle").transform;
		// Rotation and scale are changed on a placed copy, so the save must record them for
		// loading to give back 30 degrees and scale 2.
		placed.Rotate(Vector3.forward, 30);
		placed.localScale = new Vector3(2, 2, 2);
		factory.discreteCeilPrefab = ap;
		factory.spawnerPrefab = spawner.gameObject;
		editor.obstacleFactory.blackHolePrefab = obstacle;
		editor.bossFactory.boss111Prefab = boss;
		editor.defeatLinePrefab = line;
		Frames(1);
		// The text typed into field 0 gives the level the name that Save writes and loadLevel
		// later reads.
		GUIInput.typed = "editor_test";
		GUIInput.typedField = 0;
		Press("Save");
		Press("Stop");
		// Stop removes the placed attach points; the other placed parts are destroyed by hand
		// next, so after loading each tag lookup finds only the loaded object.
		Assert.Empty(GameObject.FindGameObjectsWithTag("AttachPoint"));
		foreach(string tag in new[] { "Spawner", "Obstacle", "Boss", "DefeatLine" }) Object.Destroy(GameObject.FindGameObjectWithTag(tag));
		Frames(1);

		DataBase.CreateFolder("Data/Matrices");
		// The attach point refers to matrix editor_m, so an empty matrix of width 10 is written
		// under Data/Matrices and resourcesPath is pointed at dataPath, where loadLevel then finds
		// both the level and the matrix.
		editor.gameObject.AddComponent<MatrixManagerScript>().writeXMLMatrixData("Matrices/editor_m", 10, new List<GameObject>());
		Engine.resourcesPath = dataPath;
		// A machine whose locale writes decimals with a comma reads the same level.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		editor.loadLevel(state, "editor_test");
		GameObject loaded = state.attachPointList[0];
		// The attach point was placed at z 0 but comes back at depth 0.25, while x and y come from
		// the saved (1, 2).
		Assert.Equal(new Vector3(1, 2, 0.25f), loaded.transform.position);
		Assert.Equal("editor_m", loaded.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().XmlMatrixData.name);
		SpawnerScript s = state.spawnerList[0].GetComponent<SpawnerScript>();
		// The matrix names come back in order, and speed 1.5, saved before the culture changed,
		// must still parse as 1.5.
		Assert.Equal(new object[] { new Vector3(-1, 1, 0), "a,b", 1.5f }, new object[] { s.transform.position, string.Join(",", s.matrixNameArray), s.speed });
		Transform o = GameObject.FindGameObjectWithTag("Obstacle").transform;
		// The angle goes through a quaternion on the way back, so it is rounded before it is
		// compared with 30.
		Assert.Equal(new object[] { new Vector3(2, 0, 0), 30f, 2f }, new object[] { o.position, Mathf.Round(o.eulerAngles.z), o.localScale.x });
		Assert.Equal(new Vector3(0, 3, 0), GameObject.FindGameObjectWithTag("Boss").transform.position);
		Assert.Equal(new Vector3(0, -3, 0), state.defeatLine.transform.position);
		NoErrors();
	}

	[Fact]
	public void StoreAnswersUnpaidAndTheGameStaysLocked() {
		GameSetup setup = NewGameSetup();
		BuyTheGameScript store = NewScreen<BuyTheGameScript>();
		// The outcome depends on the machine's connection, so both branches are asserted.
		bool online = Util.HasInternet();
		Click(store.BuyTheGameButton);
		Frames(1);
		// Offline the store says so and asks the billing nothing.
		Assert.Equal(online ? "We were unable to\nprocess the purchase." : "There is no connection\nto internet.", store.haveBoughtGameText.text);
		// A purchaseFailedEvent is logged only when the store was online and asked the billing.
		Assert.Equal(online, Debug.logs.Exists(l => l.StartsWith("purchaseFailedEvent")));
		// Calling the billing directly gives the failure message whatever the connection.
		IABAndroid.purchaseProduct("galvivel_galactic_bubble_full_version");
		Frames(1);
		Assert.Equal("We were unable to\nprocess the purchase.", store.haveBoughtGameText.text);
		IABAndroid.restoreTransactions();
		Frames(1);
		Assert.Equal("We were unable to\nrestore the purchase.", store.haveBoughtGameText.text);
		// The game stays locked both in memory and in settings.data.
		Assert.False(setup.GetComponent<Settings>().isGameUnlocked);
		Assert.Contains("IsGameUnlocked=\"false\"", File.ReadAllText(dataPath + "/Data/settings.data"));
		Assert.True(store.RestorePurchaseBox.active);
		NoErrors();
	}

	[Fact]
	public void AStorePurchaseUnlocksTheGameOnDiskAndHidesTheStore() {
		GameSetup setup = NewGameSetup();
		BuyTheGameScript store = NewScreen<BuyTheGameScript>();
		// The success event is raised directly, as the billing would raise it, without any
		// purchase call.
		IABAndroidManager.raisePurchaseSucceeded("galvivel_galactic_bubble_full_version");
		Frames(1);
		Assert.Equal("You have bought\nthe game correctly.", store.haveBoughtGameText.text);
		// Both the store and the restore box must be hidden; the || fails the assertion if either
		// one is still active.
		Assert.False(store.storeObject.active || store.RestorePurchaseBox.active);
		Assert.Contains("IsGameUnlocked=\"true\"", File.ReadAllText(dataPath + "/Data/settings.data"));
		Assert.Contains("LugarDeCompra", FlurryAndroid.events);
		Assert.Null(FlurryAndroid.currentBanner);
		NoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ScreensAskForBannersOnlyWhileLocked(bool unlocked) {
		// The unlock flag is set before the screen is built, so the screen's start-up sees it.
		NewGameSetup().GetComponent<Settings>().isGameUnlocked = unlocked;
		NewScreen<BuyTheGameScript>();
		Frames(1);
		// While locked, two banner requests are counted and the last one is
		// SINGLE_PLAYER_FRONTEND; once unlocked none are made.
		Assert.Equal(unlocked ? 0 : 2, FlurryAndroid.bannersShown);
		Assert.Equal(unlocked ? null : "SINGLE_PLAYER_FRONTEND", FlurryAndroid.currentBanner);
	}

	[Fact]
	public void LockedGameSendsLevel211AndTheFullGameButtonToTheThanksScreenThenToTheMenu() {
		GameSetup setup = NewGameSetup();
		GUILevelCompleteScript complete = NewScreen<GUILevelCompleteScript>();
		// World 2, level 11 is the level from which a locked game is sent to the thanks screen.
		setup.currentWorld = 2;
		setup.currentLevel = 11;
		FlurryAndroid.currentBanner = "SINGLE_PLAYER_ENDLEVEL";
		Click(complete.exitTickButton);
		Assert.Equal(new[] { "LoadingScene", "ThanksPurchaseScreen" }, new[] { NextScene(), setup.sceneToLoadName });
		Assert.Null(FlurryAndroid.currentBanner);
		// Cleared so the next assertion shows that the pause screen's full-game button sets the
		// target again.
		setup.sceneToLoadName = "";
		Click(NewScreen<GUIPauseScript>().fullGameButton);
		Assert.Equal(new[] { "LoadingScene", "ThanksPurchaseScreen" }, new[] { NextScene(), setup.sceneToLoadName });
		// Continue on the thanks screen goes through LoadingScene to the main menu and records the
		// ThanksPurchaseScene event.
		Click(NewScreen<ThanksPurchaseScreenScript>().continueButton);
		Assert.Equal(new[] { "LoadingScene", "MainSceneFrontEnd" }, new[] { NextScene(), setup.sceneToLoadName });
		Assert.Contains("ThanksPurchaseScene", FlurryAndroid.events);
		NoErrors();
	}
}
