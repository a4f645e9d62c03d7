using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the scene of a level the way the editor's scene holds it: the persistent GameSetup, GameManager, GameState
/// with the mode script and SerializeGameScript, the PoolManager with its prefabs, the main camera with
/// GUILevelEditorScript and the factories, one player's cannon, preview and hold, the HUD and the GUI panels (off),
/// the walls at the screen's edges and the end lines below and above it, where a loose ball leaves the game.
/// Build makes GameSetup when there is none and runs one frame for its Awake (an existing one must have had its
/// first frame), then builds the rest without running it: set fields and prefabs (factory, obstacles, bosses), then
/// run frames; the mode's Start loads the level in the first one.
/// Screen: the camera at (0, 0) shows x -5.6..5.6, y -10..10; the cannon's touch area covers x -5..5, y -6..10.
/// </summary>
public static class LevelScene {

	public class Level {
		public GameSetup setup;
		public GameStateScript state;
		public GameManagerScript manager;
		public Camera camera;
		public GUILevelEditorScript editor;
		public AttachPointFactory factory;
		public ObstacleFactory obstacles;
		public BossFactory bosses;
		public PoolManager pool;
		/// <summary>Scene parts by name; Wire sets the mode script's public fields of the same names.</summary>
		public Dictionary<string, GameObject> parts = new Dictionary<string, GameObject>();

		public T Get<T>(string name) where T : class { return parts[name].GetComponent<T>(); }
		public CannonScript cannon => Get<CannonScript>("P1Cannon");
		public PreviewScript preview => Get<PreviewScript>("P1Preview");
		public HoldScript hold => Get<HoldScript>("P1Hold");
		/// <summary>The matrix of the n-th attach point that the level loaded.</summary>
		public MatrixScript Matrix(int n = 0) { return state.attachPointList[n].GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>(); }
	}

	/// <summary>A story level of the given mode script: GameSetup's world, level and level name are set; the walls at the screen's edges unless left out.</summary>
	public static Level Build<T>(string levelName, int world = 1, int level = 1, bool walls = true) where T : GameStateScript {
		Level lv = new Level();
		GameObject setupGo = GameObject.FindGameObjectWithTag("GameSetup");
		if(setupGo == null) {
			setupGo = new GameObject("GameSetup") { tag = "GameSetup" };
			setupGo.AddComponent<GameSetup>();
			setupGo.AddComponent<Settings>();
			setupGo.AddComponent<SaveAndLoad>();
			setupGo.AddComponent<IABAndroidEventListener>();
			setupGo.AddComponent<AudioManager>();
			Engine.Frame(0.02f);
		}
		lv.setup = setupGo.GetComponent<GameSetup>();
		lv.setup.currentWorld = world;
		lv.setup.currentLevel = level;
		lv.setup.currentLevelName = levelName;
		lv.setup.isStoryMode = true;
		lv.setup.matrixWidth = GameManagerScript.minMatrixWidth;

		lv.manager = Obj("GameManager", 0, 0, tag: "GameManager").AddComponent<GameManagerScript>();
		GameObject stateGo = Obj("GameState", 0, 0, tag: "GameState");
		lv.state = stateGo.AddComponent<T>();
		stateGo.AddComponent<SerializeGameScript>();
		Obj("Background", 0, 0, 5, tag: "Background");

		lv.pool = Obj("PoolManager", 0, 0).AddComponent<PoolManager>();
		lv.pool.ballPrefab = BallPrefab();
		lv.pool.energyBallPrefab = Prefab<EnergyBallScript>("EnergyBall");
		lv.pool.scorePrefab = Prefab<DynamicScore>("Score");
		lv.pool.trailSpritePrefab = Prefab<TrailSprite>("TrailSprite");

		GameObject cam = Obj("Main Camera", 0, 0, -10, tag: "MainCamera");
		lv.camera = cam.AddComponent<Camera>();
		lv.editor = cam.AddComponent<GUILevelEditorScript>();
		GameObject factories = Obj("Factories", 0, 0, tag: "AttachPointFactory");
		lv.factory = factories.AddComponent<AttachPointFactory>();
		lv.editor.obstacleFactory = lv.obstacles = factories.AddComponent<ObstacleFactory>();
		lv.editor.bossFactory = lv.bosses = factories.AddComponent<BossFactory>();
		lv.factory.discreteCeilPrefab = CeilPrefab();
		GameObject line = Obj("DefeatLine", 0, 0, tag: "DefeatLine");
		line.AddComponent<Sprite>();
		line.AddComponent<BoxCollider>().size = new Vector3(12, 0.2f, 1);
		lv.editor.defeatLinePrefab = Engine.AsPrefab(line);
		if(walls) Walls(0);
		foreach(float y in new[] { -11f, 11f }) Obj("EndLine", 0, y, tag: "EndLine").AddComponent<BoxCollider>().size = new Vector3(12, 1, 2);

		Player(lv, "P1", 0);
		Hud(lv);
		Panels(lv);
		if(lv.state is SinglePlayerModeStateScript) ((SinglePlayerModeStateScript) lv.state).isLevel = true;
		Wire(lv.state, lv.parts);
		return lv;
	}

	/// <summary>Sets each public field of the target named like a part: the part itself or its component of the field's type.</summary>
	public static void Wire(Component target, Dictionary<string, GameObject> parts) {
		foreach(FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			GameObject go;
			if(!parts.TryGetValue(f.Name, out go)) continue;
			object value = f.FieldType == typeof(GameObject) ? go : (object) go.GetComponent(f.FieldType);
			if(value != null) f.SetValue(target, value);
		}
	}

	/// <summary>The walls at the screen's edges left and right of a board at x, where the shots turn.</summary>
	public static void Walls(float x) {
		foreach(float side in new[] { -1, 1 }) Obj("Wall", x + side * 5.5f, 0, -0.5f, tag: "Wall").AddComponent<BoxCollider>().size = new Vector3(0.2f, 20, 1);
	}

	/// <summary>Cannon (touch area, ball point, barrel, wheel, timer), preview and hold of one player, at x offset dx.</summary>
	public static void Player(Level lv, string p, float dx) {
		GameObject go = Obj(p + "Cannon", dx, 2, 1, tag: "Cannon");
		go.layer = LayerMask.NameToLayer("CannonLayer");
		go.AddComponent<BoxCollider>().size = new Vector3(10, 16, 1);
		CannonScript cannon = go.AddComponent<CannonScript>();
		CannonControlScript control = go.AddComponent<CannonControlScript>();
		CannonTimerScript timer = go.AddComponent<CannonTimerScript>();
		Obj("Timer", dx, -7, 0, go.transform);
		Transform barrel = Obj("Barrel", dx, -7, 0, go.transform).transform;
		cannon.ballPoint = Obj("BallPoint", dx, -7, 0, go.transform).transform;
		control.cannonScript = cannon;
		control.cannon = timer.cannon = barrel;
		control.wheel = Obj("Wheel", dx, -7, 0, go.transform).transform;
		cannon.cannonSprite = barrel.gameObject.AddComponent<Sprite>();

		GameObject preview = Obj(p + "Preview", dx + 4, -8.5f);
		preview.AddComponent<PreviewScript>();
		Children(preview, "PreviewBall", "PreviewComboMultiplier", "PreviewComboKeeper", "PreviewTimeValue");
		GameObject hold = Obj(p + "Hold", dx - 4, -8.5f);
		hold.AddComponent<BoxCollider>();
		HoldScript holdScript = hold.AddComponent<HoldScript>();
		holdScript.holdAnimation = hold.AddComponent<Sprite>();
		holdScript.cannonAnimation = cannon.cannonSprite;
		cannon.preview = preview;
		holdScript.cannon = go;
		holdScript.preview = preview.GetComponent<PreviewScript>();
		cannon.hold = hold;
		Children(hold, "HoldBall", "HoldComboMultiplier", "HoldComboKeeper", "HoldTimeValue");
		lv.parts[p + "Cannon"] = go;
		lv.parts[p + "Preview"] = preview;
		lv.parts[p + "Hold"] = hold;
		lv.parts[p + "PauseButton"] = Button(p + "PauseButton", dx + 5.2f, 9.3f, null).gameObject;
	}

	public static void Hud(Level lv) {
		lv.parts["score"] = Obj("score", -4, 9.3f);
		lv.parts["score"].AddComponent<DynamicScore>();
		lv.parts["hudTime"] = Obj("hudTime", -2, 9.3f);
		lv.parts["hudTime"].AddComponent<Text3D>();
		lv.parts["levelClear"] = Obj("levelClear", 0, 0, -2);
		lv.parts["levelClear"].AddComponent<DynamicTextScript>();
		GameObject combo = lv.parts["combo"] = Obj("combo", 2, 9.3f);
		combo.AddComponent<TextMesh>();
		combo.AddComponent<ComboScript>();
		combo.AddComponent<BeatEffectScript>();
		GameObject bar = lv.parts["comboBar"] = Obj("comboBar", -5.3f, 0);
		ComboBarScript comboBar = bar.AddComponent<ComboBarScript>();
		comboBar.esfera = Obj("esfera", -5.3f, 5, 0, bar.transform);
		comboBar.combo = combo.GetComponent<ComboScript>();
		comboBar.dynamicText = Prefab<DynamicTextScript>("DynamicText");
		lv.parts["comboSourcePosition"] = Obj("comboSourcePosition", -5.3f, 5);
		GameObject alien = lv.parts["alien"] = Obj("alien", 4, -6);
		AlienScript alienScript = alien.AddComponent<AlienScript>();
		alienScript.arms = Obj("arms", 4, -6, 0, alien.transform).AddComponent<Sprite>();
		alienScript.head = Obj("head", 4, -6, 0, alien.transform).AddComponent<Sprite>();
		lv.parts["P1Cannon"].GetComponent<CannonScript>().alien = alienScript;
	}

	/// <summary>The panels, inactive: level complete, pause (normal and full game alike), level goals, tutorial.</summary>
	public static void Panels(Level lv) {
		GameObject done = lv.parts["guiLevelComplete"] = Obj("guiLevelComplete", 0, 0, -3);
		GUILevelCompleteScript complete = done.AddComponent<GUILevelCompleteScript>();
		complete.retryButton = Button("Retry", -2, -3, done);
		complete.exitTickButton = Button("ExitTick", 2, -3, done);
		complete.exitCrossButton = Button("ExitCross", 2, -3, done);
		complete.shareBox = Obj("ShareBox", 0, -5, -3, done.transform);
		complete.shareButton = Button("Share", 0, -5, complete.shareBox);
		complete.maxCombo = Label("MaxCombo", done);
		complete.poppedBalls = Label("PoppedBalls", done);
		complete.droppedBalls = Label("DroppedBalls", done);
		complete.timeBonus = Label("TimeBonus", done);
		complete.totalScore = Label("TotalScore", done);
		complete.stars = new GameObject[3];
		for(int i = 0; i < 3; i++) (complete.stars[i] = Obj("Star" + i, i - 1, 3, -3, done.transform)).AddComponent<PopScript>();
		(complete.pet = Obj("Pet", 3, 3, -3, done.transform)).AddComponent<PopScript>();

		GameObject pause = lv.parts["guiPause"] = lv.parts["guiPauseNormal"] = lv.parts["guiPauseFullGame"] = Obj("guiPause", 0, 0, -3);
		GUIPauseScript pauseScript = pause.AddComponent<GUIPauseScript>();
		pauseScript.resumeButton = Button("Resume", 0, 2, pause);
		pauseScript.retryButton = Button("PauseRetry", 0, 0, pause);
		pauseScript.exitButton = Button("Exit", 0, -2, pause);
		pauseScript.fullGameButton = Button("FullGame", 0, -4, pause);

		GameObject goals = lv.parts["guiLevelGoals"] = Obj("guiLevelGoals", 0, 0, -3);
		goals.AddComponent<GUILevelGoalsScript>().text = goals.AddComponent<TextMesh>();

		GameObject tutorial = lv.parts["guiTutorial"] = Obj("guiTutorial", 0, 0, -3);
		GUITutorialScript tutorialScript = tutorial.AddComponent<GUITutorialScript>();
		tutorialScript.page = tutorial.renderer;
		tutorialScript.nextButton = Button("Next", 3, -6, tutorial);

		foreach(GameObject panel in new[] { done, pause, goals, tutorial }) panel.SetActiveRecursively(false);
	}

	/// <summary>A pooled ball, waiting above the screen: BallScript, Sprite with the eye ball animations, trail, collider and its badges.</summary>
	static GameObject BallPrefab() {
		GameObject ball = new GameObject("Ball") { tag = "Ball" };
		ball.transform.position = new Vector3(0, 25, 0);
		ball.AddComponent<BoxCollider>().size = new Vector3(0.675f, 0.675f, 1);
		ball.AddComponent<BallScript>();
		Sprite sprite = ball.AddComponent<Sprite>();
		sprite.texture = new Texture2D[] { new Texture2D(64, 64) };
		sprite.FPS = 20;
		sprite.XmlAnimData = Resources.Load("Animations/Balls/ball_anim") as TextAsset;
		ball.AddComponent<SpriteTrailScript>();
		Children(ball, "ComboMultiplier", "ComboKeeper", "TimeValue", "Frozen");
		return Engine.AsPrefab(ball);
	}

	/// <summary>DiscreteCeilPrefab: the attach point with its BallMatrix and the CeilObject that the shots move down.</summary>
	static GameObject CeilPrefab() {
		GameObject ap = new GameObject("DiscreteCeil") { tag = "AttachPoint" };
		AttachPointScript point = ap.AddComponent<AttachPointScript>();
		point.name = "DiscreteCeilPrefab";
		ap.AddComponent<CeilDiscreteMovementScript>();
		point.matrix = Obj("BallMatrix", 0, 0, 0, ap.transform);
		MatrixScript matrix = point.matrix.AddComponent<MatrixScript>();
		point.matrix.AddComponent<ShakeMatrixScript>();
		matrix.dynamicText = Prefab<DynamicTextScript>("DynamicText");
		GameObject combo = new GameObject("DynamicCombo");
		DynamicComboScript comboScript = combo.AddComponent<DynamicComboScript>();
		comboScript.digitArray = new[] { Obj("d0", 0, 0, 0, combo.transform), Obj("d1", 0, 0, 0, combo.transform) };
		comboScript.xdigit = Obj("x", 0, 0, 0, combo.transform);
		matrix.dynamicComboPrefab = Engine.AsPrefab(combo);
		GameObject ceil = Obj("CeilObject", 0, 0.1f, 0, ap.transform, "AttachFinalPoint");
		ceil.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 2);
		ceil.AddComponent<AttachFinalPointScript>().matrix = point.matrix;
		return Engine.AsPrefab(ap);
	}

	static GameObject Prefab<T>(string name) where T : Component {
		GameObject go = new GameObject(name);
		go.AddComponent<T>();
		return Engine.AsPrefab(go);
	}

	static GameObject Obj(string name, float x, float y, float z = 0, Transform parent = null, string tag = null) {
		GameObject go = new GameObject(name);
		if(tag != null) go.tag = tag;
		go.transform.position = new Vector3(x, y, z);
		if(parent != null) go.transform.parent = parent;
		return go;
	}

	static void Children(GameObject go, params string[] names) {
		foreach(string n in names) Obj(n, go.transform.position.x, go.transform.position.y, go.transform.position.z, go.transform);
	}

	static Button3D Button(string name, float x, float y, GameObject parent) {
		return Obj(name, x, y, -3, parent == null ? null : parent.transform).AddComponent<Button3D>();
	}

	static Text3D Label(string name, GameObject parent) {
		return Obj(name, 0, 0, -3, parent.transform).AddComponent<Text3D>();
	}
}
