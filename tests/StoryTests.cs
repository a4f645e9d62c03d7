using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoryTests : GameTest {

	static T Node<T>(string name, float x, float y) where T : Component {
		T node = NewButton<T>(name, x, y);
		node.gameObject.AddComponent<BoxCollider>();
		return node;
	}

	static Sprite NewSprite(string name) { return new GameObject(name).AddComponent<Sprite>(); }

	// Progress as a save slot keeps it: the map scenes read it back from the file.
	static GameSetup SavedGame(System.Action<GameSetup> progress) {
		GameSetup setup = NewGameSetup();
		Frames(1);
		progress(setup);
		setup.GetComponent<SaveAndLoad>().Save();
		return setup;
	}

	// SpaceMap: worlds 1-3 and treks 0-1; trek 0 cleared, so world 2 is open and the camera starts there.
	[Fact]
	public void WorldMapOpensWorldsByProgressAndLoadsTheTappedOne() {
		GameSetup setup = SavedGame(s => { s.spaceTrekCleared[0].unlocked = s.spaceTrekCleared[0].cleared = true; s.spaceTrekCleared[1].unlocked = true; });
		setup.lastUnlockedWorld = 1;
		Camera cam = NewCamera();
		WorldCamera map = cam.gameObject.AddComponent<WorldCamera>();
		var worlds = new List<WorldScript>();
		var treks = new List<WorldAsteroidScript>();
		for(int i = 0; i < 3; i++) {
			WorldScript w = Node<WorldScript>("World" + (i + 1), 0, 8 * i);
			w.worldIndex = i + 1; w.camera = map; w.glow = NewSprite("Glow"); w.path = new GameObject("Path");
			worlds.Add(w);
			WorldAsteroidScript a = Node<WorldAsteroidScript>("Trek" + i, 4, 8 * i + 4);
			a.spaceTrekIndex = i; a.spaceTrekTime = 60; a.camera = map; a.glow = NewSprite("Glow");
			a.path = new GameObject("TrekPath"); a.cautionIcon = new GameObject("Caution");
			treks.Add(a);
		}
		map.worldList = worlds.ConvertAll(w => w.transform).ToArray();
		map.spaceTrekList = treks.ConvertAll(a => a.transform).ToArray();
		Frames(90);
		Assert.Equal(8f, cam.transform.position.y, 0);
		Assert.True(worlds[1].path.active);
		Assert.False(worlds[2].path.active);
		Assert.False(treks[1].path.active);
		Assert.True(treks[1].cautionIcon.renderer.enabled);
		Click(worlds[2]);
		Click(treks[1]);
		Assert.Null(Engine.pendingScene);
		Click(worlds[0]);
		Assert.Same(worlds[0].transform, map.target);
		Frames(90);
		Assert.Equal(0f, cam.transform.position.y, 0);
		Click(worlds[0]);
		Assert.Equal("World1", Engine.TakeScene());
		NoErrors();
	}

	// The camera starts at the world or trek that progress (or a tilt return target, used once) points at.
	[Theory]
	[InlineData(0, -1, "World1")]
	[InlineData(2, -1, "Trek1")]
	[InlineData(1, 0, "Trek0")]
	[InlineData(1, 9, "World10")]
	public void WorldCameraStartsAtTheTargetThatProgressGives(int lastWorld, int tiltTarget, string target) {
		GameSetup setup = NewGameSetup();
		Frames(1);
		setup.lastUnlockedWorld = lastWorld;
		setup.tiltTargetIndex = tiltTarget;
		WorldCamera map = NewCamera().gameObject.AddComponent<WorldCamera>();
		map.worldList = new Transform[10];
		map.spaceTrekList = new Transform[9];
		for(int i = 0; i < 10; i++) map.worldList[i] = NewButton<Sprite>("World" + (i + 1), 0, 5).transform;
		for(int i = 0; i < 9; i++) map.spaceTrekList[i] = NewButton<Sprite>("Trek" + i, 0, 5).transform;
		Frames(1);
		Assert.Equal(target, map.target.name);
		Assert.Equal(-1, setup.tiltTargetIndex);
		NoErrors();
	}

	[Fact]
	public void TrekTappedTwiceLoadsTheTiltSceneWithItsTime() {
		GameSetup setup = SavedGame(s => s.spaceTrekCleared[0].unlocked = true);
		setup.lastUnlockedWorld = 1;
		Camera cam = NewCamera();
		WorldCamera map = cam.gameObject.AddComponent<WorldCamera>();
		WorldAsteroidScript trek = Node<WorldAsteroidScript>("Trek0", 0, 0);
		trek.spaceTrekTime = 45; trek.camera = map; trek.glow = NewSprite("Glow");
		trek.path = new GameObject("TrekPath"); trek.cautionIcon = new GameObject("Caution");
		map.worldList = new[] { new GameObject("World1").transform };
		map.spaceTrekList = new[] { trek.transform };
		Frames(2);
		Click(trek);
		Click(trek);
		Assert.Equal("LoadingScene", Engine.TakeScene());
		Assert.Equal("TiltModeScene", setup.sceneToLoadName);
		Assert.True(setup.isStoryMode);
		Assert.Equal(45, setup.spaceTrekTime);
		NoErrors();
	}

	static LevelButtonScript LevelButton(WorldBackScript scene, int level, float x) {
		LevelButtonScript b = Node<LevelButtonScript>("Level" + level, x, 0);
		b.world = 1; b.level = level; b.worldScene = scene;
		b.levelName = "W1L" + level; b.levelMode = "SinglePlayerModeScene"; b.matrixNumBalls = 11;
		foreach(string child in new[] { "Star1", "Star2", "Star3", "Challenge" }) new GameObject(child).transform.parent = b.transform;
		return b;
	}

	static string Texture(LevelButtonScript b, string child) {
		Texture t = b.transform.FindChild(child).renderer.material.GetTexture("_MainTex");
		return t == null ? null : t.name;
	}

	// World1 after a first win of level 1: its stars and challenge show, the dotted path reveals level 2, which
	// unlocks (saved) and then loads its mode through LoadingScene.
	[Fact]
	public void WorldSceneRevealsThePathAfterAWinAndLoadsTheNextLevel() {
		GameSetup setup = NewGameSetup();
		Frames(1);
		LevelInfo won = setup.levelInfo[0, 0];
		won.score = 900; won.stars = 2; won.challenge = true;
		setup.hasToUnlockLevels = true;
		NewCamera();
		WorldBackScript scene = new GameObject("WorldBack").AddComponent<WorldBackScript>();
		scene.worldIndex = 1;
		LevelButtonScript first = LevelButton(scene, 1, -3), second = LevelButton(scene, 2, 3);
		PathScript path = new GameObject("Path").AddComponent<PathScript>();
		path.dotList = new[] { new GameObject("Dot1").AddComponent<DotScript>(), new GameObject("Dot2").AddComponent<DotScript>() };
		path.level = second;
		first.pathList.Add(path);
		second.inPath = path;
		Frames(1);
		Assert.Equal(new[] { "estrella_blanca", "estrella_blanca", null, "icono_reto" },
			new[] { Texture(first, "Star1"), Texture(first, "Star2"), Texture(first, "Star3"), Texture(first, "Challenge") });
		Assert.False(second.gameObject.active);
		Click(first);
		Assert.Null(Engine.pendingScene);
		Frames(75);
		Assert.True(second.gameObject.active && scene.areAllLevelsUnlocked());
		Assert.True(path.dotList[1].renderer.enabled);
		Assert.Equal(1f, path.dotList[1].renderer.material.GetColor("_TintColor").a);
		setup.GetComponent<SaveAndLoad>().Load();
		Assert.True(setup.levelInfo[0, 1].unlocked);
		Click(second);
		Assert.Equal("LoadingScene", Engine.TakeScene());
		Assert.Equal("SinglePlayerModeScene", setup.sceneToLoadName);
		Assert.Equal(new object[] { 1, 2, "W1L2", 11 }, new object[] { setup.currentWorld, setup.currentLevel, setup.currentLevelName, setup.matrixWidth });
		NoErrors();
	}

	// BossDefeatedScene: the boss of currentWorld+currentLevel shows, the stamp lands after 0.75 s, a click routes on.
	[Theory]
	[InlineData(10, 11, "1011", "CongratsScreen")]
	[InlineData(10, 9, "1009", "World10")]
	[InlineData(5, 11, "511", "SpaceMap")]
	public void BossDefeatedSceneShowsTheBossAndRoutesOn(int world, int level, string shown, string next) {
		GameSetup setup = NewGameSetup();
		Frames(1);
		setup.currentWorld = world; setup.currentLevel = level;
		BossDefeatedSceneScript scene = new GameObject("BossDefeated").AddComponent<BossDefeatedSceneScript>();
		var bosses = new Dictionary<string, GameObject>();
		foreach(string id in new[] { "511", "711", "811", "911", "1009", "1010", "1011" }) {
			GameObject boss = bosses[id] = new GameObject("boss" + id);
			boss.renderer.enabled = false;
			typeof(BossDefeatedSceneScript).GetField("boss" + id).SetValue(scene, boss);
		}
		scene.defeatedStamp = new GameObject("Stamp");
		scene.defeatedStamp.AddComponent<StampScript>();
		scene.defeatedStamp.renderer.enabled = false;
		Frames(30);
		Assert.Single(bosses.Values, b => b.renderer.enabled);
		Assert.True(bosses[shown].renderer.enabled);
		Assert.True(scene.defeatedStamp.renderer.enabled);
		Assert.Null(Engine.pendingScene);
		Input.Click(0, 0);
		Assert.Equal(next, NextScene());
		NoErrors();
	}

	LevelScene.Level lv;
	GameObject Part(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.AddComponent<Sprite>();
		return go;
	}

	// Makes the object an attach point (tag AttachPoint) with its BallMatrix, whose texts come as the ceiling's.
	MatrixScript Matrix(GameObject ap) {
		ap.tag = "AttachPoint";
		GameObject matrix = Part("BallMatrix", ap);
		ap.AddComponent<AttachPointScript>().matrix = matrix;
		MatrixScript m = matrix.AddComponent<MatrixScript>(), ceil = lv.factory.discreteCeilPrefab.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>();
		m.dynamicText = ceil.dynamicText;
		m.dynamicComboPrefab = ceil.dynamicComboPrefab;
		return m;
	}

	// TiltModeScene: the level scene's setup, pool and HUD (its cannon, preview and hold off) with the ship, a spawner
	// of one minion (an attach point whose matrix holds four yellows) and a spawner of one asteroid, all at rest.
	void Trek(float minionShotTime) {
		lv = LevelScene.Build<TiltModeStateScript>("");
		lv.setup.spaceTrekIndex = 2;
		lv.setup.spaceTrekTime = 3;
		foreach(string p in new[] { "P1Cannon", "P1Preview", "P1Hold" }) lv.parts[p].SetActiveRecursively(false);
		TiltModeStateScript state = (TiltModeStateScript) lv.state;
		state.gameEndText = lv.Get<DynamicTextScript>("levelClear");
		state.spaceTrekDefeatLine = NewSprite("DefeatLine");
		SpaceTrekCannonScript ship = state.cannonScript = NewButton<SpaceTrekCannonScript>("Ship", 0, -7);
		ship.tag = "Ship";
		ship.gameObject.AddComponent<BoxCollider>();
		ship.gameObject.AddComponent<HitMovementScript>();
		ship.shootPoint = Part("ShootPoint", ship.gameObject).transform;
		ship.shootPoint.position = new Vector3(0, -6, 0);
		ship.ship = NewSprite("ShipSprite"); ship.shipFire = NewSprite("Fire"); ship.explosion = NewSprite("Explosion");
		ship.speed = 5; ship.leftBound = -4; ship.rightBound = 4;

		GameObject minion = new GameObject("Minion");
		SpaceTrekMinionScript minionScript = minion.AddComponent<SpaceTrekMinionScript>();
		minionScript.timeBetweenShots = minionShotTime;
		minionScript.explosion = minion.AddComponent<Sprite>();
		minion.AddComponent<HitMovementScript>();
		GameObject bullet = new GameObject("Bullet") { tag = "Bullet" };
		bullet.AddComponent<BoxCollider>();
		bullet.AddComponent<Sprite>();
		bullet.AddComponent<BulletScript>().speed = 10;
		minionScript.bulletPrefab = Engine.AsPrefab(bullet);
		MatrixScript m = Matrix(minion);
		m.isSTMatrix = true;
		m.XmlMatrixData = Resources.Load("Data/Matrices/matrix_minion") as TextAsset;
		SpaceTrekMinionSpawnerScript minions = state.minionSpawner = NewButton<SpaceTrekMinionSpawnerScript>("Minions", 2, 6);
		minions.minion01 = minions.minion02 = minions.minion03 = Engine.AsPrefab(minion);
		minions.spawnTime = 0.3f; minions.maxSpawnEnemies = 1;

		GameObject planet = new GameObject("Planet") { tag = "Planet" };
		planet.AddComponent<PlanetScript>().scorePrefab = lv.pool.scorePrefab;
		planet.AddComponent<BoxCollider>();
		AsteroidSpawnerScript asteroids = state.asteroidSpawner = NewButton<AsteroidSpawnerScript>("Asteroids", 0, 3);
		asteroids.spawnEnemy = Engine.AsPrefab(planet);
		asteroids.spawnTime = 0.3f; asteroids.maxSpawnEnemies = 1;
		Frames(20);
	}

	// The ship fires up at the asteroid (5 points), moves with the axis to its bound and with the tilt back, pops the
	// minion; past the trek time with no minion left the trek is cleared, saved, and the map loads.
	[Fact]
	public void SpaceTrekClearedWhenTheTimeIsUpAndNoMinionIsLeft() {
		Trek(100);
		SpaceTrekCannonScript ship = ((TiltModeStateScript) lv.state).cannonScript;
		GameObject planet = GameObject.FindGameObjectWithTag("Planet");
		BallScript shot = ship.GetComponentInChildren<BallScript>();
		Click(ship);
		ArcadeTests.Hit(shot);
		Assert.True(planet == null);
		Assert.Equal("5", lv.Get<TextMesh>("score").text);
		Input.axes["Horizontal"] = 1;
		Frames(60);
		Assert.Equal(4f, ship.transform.position.x);
		Input.axes["Horizontal"] = 0;
		Input.acceleration = new Vector3(0, 1, 0);
		Frames(15);
		Assert.InRange(ship.transform.position.x, 1f, 2f);
		Input.acceleration = Vector3.zero;
		MatrixScript matrix = lv.Matrix();
		GameObject target = matrix.getMatrixBall(3, 0);
		shot = ship.GetComponentInChildren<BallScript>();
		ship.shootBall((target.transform.position - shot.transform.position).normalized);
		ArcadeTests.Hit(shot);
		Frames(30);
		Assert.Empty(lv.state.attachPointList);
		Assert.True(matrix == null);
		Assert.Equal("SpaceMap", NextScene());
		lv.setup.GetComponent<SaveAndLoad>().Load();
		Assert.True(lv.setup.spaceTrekCleared[2].cleared);
		NoErrors();
	}

	[Fact]
	public void SpaceTrekEndsWhenAMinionBulletHitsTheShip() {
		Trek(0.3f);
		Frames(15);
		GameObject bullet = GameObject.FindGameObjectWithTag("Bullet");
		Assert.True(bullet.transform.position.y < 6);
		Assert.Equal("LoadingScene", NextScene());
		Assert.True(bullet == null);
		Assert.Equal("SpaceMap", lv.setup.sceneToLoadName);
		Assert.False(lv.setup.spaceTrekCleared[2].cleared);
		NoErrors();
	}

	// The boss level of a world, Data/Levels/level_<world>11 (a defeat line and the boss it names), with the boss
	// prefab as the scene holds it: root > entity (tag BossEntity: the boss script, HitMovementScript, BlinkScript) >
	// the life bar, the attach point (tag AttachPoint) with its matrix of matrix_boss (four yellows; and an attach ball
	// at 4,0 for Boss08) and parts named after the script's fields; setUp sets the prefab's own values. Runs past the banner.
	T BossLevel<T>(int world, float life, System.Action<T, Dictionary<string, GameObject>> setUp = null, int level = 11) where T : BossScript {
		lv = LevelScene.Build<SinglePlayerModeStateScript>("level_" + world + "11", world, level);
		GameObject root = new GameObject("Boss"), entity = Part("Entity", root);
		entity.tag = "BossEntity";
		T boss = entity.AddComponent<T>();
		entity.AddComponent<HitMovementScript>();
		entity.AddComponent<BlinkScript>();
		var parts = new Dictionary<string, GameObject> { ["bossEntity"] = entity };
		foreach(string n in "life attachPoint body head fire leftMotor rightMotor leftMotorExplosion rightMotorExplosion interior laterales mandibulas boss brain eye bubbles mouth rays legs arms left right leftPoint rightPoint".Split(' '))
			parts[n] = Part(n, entity);
		// What shots touch, below the matrix and off the way to its middle: the boss, and left of it the part that drops them.
		BoxCollider hit = entity.AddComponent<BoxCollider>();
		hit.center = new Vector3(0, -2, 0);
		hit.size = new Vector3(0.4f, 0.4f, 1);
		foreach(string n in new[] { "body", "mandibulas", "arms" }) {
			parts[n].transform.localPosition = new Vector3(-1.3f, -2, 0);
			parts[n].AddComponent<BoxCollider>();
		}
		LifeScript bar = parts["life"].AddComponent<LifeScript>();
		bar.bar = bar.transform;
		bar.maxLife = life;
		MatrixScript m = Matrix(parts["attachPoint"]);
		parts["matrix"] = m.gameObject;
		m.XmlMatrixData = Resources.Load("Data/Matrices/matrix_boss") as TextAsset;
		m.randomBallColorList.Add(BallScript.BallColor.EYE_YELLOW);
		LevelScene.Wire(boss, parts);
		if(setUp != null) setUp(boss, parts);
		typeof(BossFactory).GetField("boss" + world + "11Prefab").SetValue(lv.bosses, Engine.AsPrefab(root));
		Frames(80);
		return (T) lv.state.bossList[0];
	}

	// Taps with a yellow loaded at the target (a part, an obstacle or a ball of a matrix) and gives the shot's direction
	// as it passes or leaves the target if it flies on, zero if it stopped there; a shot still loose leaves through an
	// end line.
	Vector2 Shoot(GameObject target) {
		lv.cannon.createBall(BallScript.BallColor.EYE_YELLOW, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		BallScript shot = lv.cannon.ball.GetComponent<BallScript>();
		Click(target.transform);
		Assert.True(shot.isMoving);
		Vector2 aim = shot.direction;
		for(int i = 0; i < 300 && shot.isMoving && !shot.isInstanceDead && shot.direction == aim
			&& ((Vector2) (shot.transform.position - target.transform.position)).magnitude > 0.3f; i++) Engine.Frame(0.01f);
		Vector2 on = shot.isMoving && !shot.isInstanceDead ? shot.direction : Vector2.zero;
		Frames(30);
		return on;
	}

	GameObject Cell(BossScript boss, int ix) { return boss.attachPointList[0].matrix.GetComponent<MatrixScript>().getMatrixBall(ix, 0); }

	// At zero life the boss is dead, its bar empty, and the level complete: the panel opens and the world counts as cleared.
	void Defeated(BossScript boss) {
		Assert.True(boss.isBossDead && boss.life.life == 0);
		Assert.Equal(-0.9f, boss.life.bar.localPosition.x, 4);
		Frames(100);
		Assert.True(lv.parts["guiLevelComplete"].active);
		Assert.Equal(lv.setup.currentWorld, lv.setup.lastUnlockedWorld);
		NoErrors();
	}

	// Boss07 (world 1): only popping yellows hurts it, 20 a pop; its matrix refills when cleared.
	[Fact]
	public void Boss07IsHurtByPoppedYellows() {
		Boss07Script boss = BossLevel<Boss07Script>(1, 20);
		Assert.True(boss.isActive);
		Shoot(Cell(boss, 3));
		Assert.NotNull(Cell(boss, 3));
		Defeated(boss);
	}

	// The boss of world 10 level 9 (key "1009") beaten, the exit goes to BossDefeatedScene.
	[Fact]
	public void TheBossOfWorld10Level9BeatenExitsToBossDefeatedScene() {
		Boss07Script boss = BossLevel<Boss07Script>(10, 20, level: 9);
		Shoot(Cell(boss, 3));
		Frames(100);
		Assert.True(boss.isBossDead && lv.parts["guiLevelComplete"].active);
		Click(lv.Get<GUILevelCompleteScript>("guiLevelComplete").exitTickButton);
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("BossDefeatedScene", lv.setup.sceneToLoadName);
	}

	// Boss02 (world 2): its body drops shots; emptying both motor cells (0,0 and 2,0) makes it vulnerable, then a shot
	// at it hurts.
	[Fact]
	public void Boss02IsHurtByAShotOnceBothMotorsAreOut() {
		Boss02Script boss = BossLevel<Boss02Script>(2, 30, (b, parts) => {
			b.leftMotorIndex = new Vector2(0, 0); b.rightMotorIndex = new Vector2(2, 0); b.damageValue = 30;
			parts["body"].AddComponent<Boss02BodyScript>();
			parts["attachPoint"].AddComponent<Boss02CeilScript>();
		});
		Assert.True(Shoot(boss.body) == Vector2.zero);
		Assert.Equal(30, boss.life.life);
		Shoot(Cell(boss, 3));
		Assert.False(boss.leftMotor.active || boss.rightMotor.active);
		Shoot(boss.gameObject);
		Defeated(boss);
	}

	// Boss03 (world 3): its closed jaws drop shots; clearing its matrix hurts it.
	[Fact]
	public void Boss03IsHurtWhenItsMatrixIsCleared() {
		Boss03Script boss = BossLevel<Boss03Script>(3, 25, (b, parts) => {
			b.damageValue = 25; b.ojos = new[] { parts["head"].GetComponent<Sprite>() };
			parts["mandibulas"].AddComponent<Boss03MandibulaScript>().boss = b;
			parts["attachPoint"].AddComponent<Boss03CeilScript>().boss = b;
		});
		Assert.True(Shoot(boss.mandibulas) == Vector2.zero);
		Assert.Equal(25, boss.life.life);
		Shoot(Cell(boss, 3));
		Defeated(boss);
	}

	// Boss04 (world 4): clearing its matrix takes its attach point away (Boss04Ceil); a shot at it hurts.
	[Fact]
	public void Boss04IsHurtByAShot() {
		Boss04Script boss = BossLevel<Boss04Script>(4, 40, (b, parts) => {
			b.damageValue = 40;
			parts["attachPoint"].AddComponent<Boss04CeilScript>().boss = b;
		});
		Shoot(Cell(boss, 3));
		Assert.False(boss.attachPoint.gameObject.active);
		Shoot(boss.gameObject);
		Defeated(boss);
	}

	// Boss08 (world 5): popping the balls around its screw (the attach ball at 4,0) lights the screw's red zone; with
	// every zone lit it is hurt, 50, and refills its matrix; the screw shot again while it blinks hurts it only once
	// the blink is over.
	[Fact]
	public void Boss08IsHurtWhenEveryScrewIsOut() {
		Boss08Script boss = BossLevel<Boss08Script>(5, 60, (b, parts) => {
			b.screwIndexList = new[] { new Vector2(4, 0) };
			b.redZoneList = new[] { parts["rays"] };
			parts["matrix"].GetComponent<MatrixScript>().XmlMatrixData = Resources.Load("Data/Matrices/matrix_boss08") as TextAsset;
			SmoothRandomMovementScript move = b.gameObject.AddComponent<SmoothRandomMovementScript>();
			move.xBias = move.yBias = 0;
		});
		Shoot(Cell(boss, 3));
		Assert.True(boss.redZoneList[0].renderer.enabled);
		Assert.Equal(10, boss.life.life);
		Assert.NotNull(Cell(boss, 4));
		Shoot(Cell(boss, 3));
		Assert.Null(Cell(boss, 4));
		Assert.Equal(10, boss.life.life);
		Frames(120);
		Defeated(boss);
	}

	// Boss06 (world 6): popping balls of the colour its eye shows hurts it, but not again while it shakes and blinks.
	[Fact]
	public void Boss06IsHurtByPoppedBallsOfItsColour() {
		Boss06Script boss = BossLevel<Boss06Script>(6, 70, (b, parts) => b.damageValue = 35);
		Assert.Equal("ball_0", boss.eye.renderer.material.GetTexture("_MainTex").name);
		Shoot(Cell(boss, 3));
		Assert.Equal(35, boss.life.life);
		Shoot(Cell(boss, 3));
		Assert.Equal(35, boss.life.life);
		Frames(100);
		Shoot(Cell(boss, 3));
		Defeated(boss);
	}

	// Boss09 (world 10): its arms drop shots; a shot at it hurts (20) and drops its matrix, then it is invulnerable
	// through the shake and the blink, after which the matrix is back.
	[Fact]
	public void Boss09IsHurtByShotsBetweenItsBlinks() {
		Boss09Script boss = BossLevel<Boss09Script>(10, 40, (b, parts) => parts["arms"].AddComponent<Boss09ArmScript>());
		Assert.True(Shoot(boss.arms.gameObject) == Vector2.zero);
		Assert.True(Shoot(boss.gameObject) == Vector2.zero);
		Assert.Equal(20, boss.life.life);
		Assert.Equal(0.5f, boss.life.bar.localScale.x);
		Assert.Null(Cell(boss, 3));
		Assert.True(Shoot(boss.gameObject) != Vector2.zero);
		Assert.Equal(20, boss.life.life);
		Frames(110);
		Assert.NotNull(Cell(boss, 3));
		Shoot(boss.gameObject);
		Defeated(boss);
	}

	// World 2 level 5 (Data/Levels/level_25): a bird (MinionGlobo) and a falling minion (MinionArana) holding
	// matrix_minion, a spawner of one invader ship (MinionNave) and the obstacles: bouncer, pies, laser beam, trompeta.
	void MinionLevel() {
		lv = LevelScene.Build<SinglePlayerModeStateScript>("level_25", 2, 5);
		GameObject Prefab(GameObject go, string tag) { go.tag = tag; go.AddComponent<BoxCollider>(); go.AddComponent<Sprite>(); return Engine.AsPrefab(go); }
		GameObject bird = new GameObject("Globo");
		bird.AddComponent<BirdScript>();
		Matrix(bird);
		lv.factory.minionGloboPrefab = Prefab(bird, "AttachPoint");
		GameObject arana = new GameObject("Arana");
		arana.AddComponent<Minion01Script>();
		Matrix(arana);
		lv.factory.minionAranaPrefab = Prefab(arana, "AttachPoint");
		GameObject nave = new GameObject("Nave");
		MinionNaveScript naveScript = nave.AddComponent<MinionNaveScript>();
		naveScript.alien = naveScript.tentacles = naveScript.explosion = Part("Alien", nave).GetComponent<Sprite>();
		nave.AddComponent<HitMovementScript>();
		Matrix(nave);
		GameObject spawner = new GameObject("Spawner");
		spawner.AddComponent<SpawnerScript>().spawnEnemy = Prefab(nave, "AttachPoint");
		lv.factory.spawnerPrefab = Prefab(spawner, "Spawner");

		GameObject bouncer = new GameObject("Bouncer");
		bouncer.AddComponent<MinionBouncerScript>();
		lv.obstacles.minionBouncerPrefab = Prefab(bouncer, "Obstacle");
		GameObject pies = new GameObject("Pies");
		pies.AddComponent<MinionPiesScript>();
		Part("Pie", pies).AddComponent<PieMinionPiesScript>().gameObject.AddComponent<BoxCollider>();
		lv.obstacles.minionPiesPrefab = Prefab(pies, "Obstacle");
		GameObject laser = new GameObject("Laser");
		LaserBeamScript beam = laser.AddComponent<LaserBeamScript>();
		beam.beam = Part("Beam", laser).GetComponent<Sprite>();
		beam.timeBetweenOffs = 4;
		beam.timeOff = 10;
		GameObject module = Part("Module", laser);
		module.transform.localPosition = new Vector3(0, 1.5f, 0);
		module.AddComponent<LaserBeamModuleScript>();
		module.AddComponent<BoxCollider>();
		lv.obstacles.minionLaserBeamPrefab = Prefab(laser, "Obstacle");
		GameObject trompeta = new GameObject("Trompeta");
		MinionTrompetaScript spit = trompeta.AddComponent<MinionTrompetaScript>();
		spit.mouth = Part("Mouth", trompeta).transform;
		spit.timeBetweenPukings = 1;
		lv.obstacles.minionTrompetaPrefab = Prefab(trompeta, "Obstacle");
		Frames(80);
	}

	static GameObject Find(string name) { return GameObject.Find(name + "(Clone)"); }

	// The bouncer sends a shot away in its sector's direction, the pies turn it along their edge, the laser beam drops it
	// while on and lets it pass while off, the module always drops it; the pies turn and the trompeta spits while the
	// level runs.
	[Fact]
	public void ObstaclesTurnOrDropTheShotsWhileTheLevelRuns() {
		MinionLevel();
		GameObject pies = Find("Pies"), mouth = Find("Trompeta").transform.FindChild("Mouth").gameObject;
		GameObject laser = Find("Laser");
		Assert.Equal(Vector2.zero, Shoot(laser));
		Assert.Equal(Vector2.zero, Shoot(laser.transform.FindChild("Module").gameObject));
		Frames(60);
		Assert.NotEqual(Vector2.zero, Shoot(laser));
		Assert.Equal(new Vector2(0, -1), Shoot(Find("Bouncer")));
		Vector3 aim = pies.transform.position - lv.cannon.ballPoint.position;
		Vector2 turned = Shoot(pies.transform.FindChild("Pie").gameObject);
		Assert.InRange(Vector3.Dot(turned, aim), -0.2f, 0.2f);
		Assert.True(pies.transform.eulerAngles.z > 10);
		Assert.Contains(GameObject.FindGameObjectsWithTag("Ball"), b => Vector3.Distance(b.transform.position, mouth.transform.position) < 1.5f);
		NoErrors();
	}

	// The bouncer moved beside a slanted shot's path: entering from its right (left) side, the shot goes straight right (left).
	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void TheBouncerSendsAShotFromItsSideStraightBack(int side) {
		MinionLevel();
		GameObject bouncer = Find("Bouncer");
		bouncer.transform.position = new Vector3(-3 * side, -5, 0);
		float reach = 0.5f + 0.3375f * lv.setup.ballSize;
		Vector3 contact = bouncer.transform.position + new Vector3(side * reach, 0, 0), from = lv.cannon.ballPoint.position;
		GameObject aim = new GameObject("Aim");
		aim.transform.position = from + (contact - from) * 2;
		Assert.Equal(new Vector2(side, 0), Shoot(aim));
		NoErrors();
	}

	// Cleared (the bouncer in the way to the ship taken off), the bird flies off, the falling minion goes and the
	// spawned ship explodes; with the spawner done and every matrix empty the level is complete.
	[Fact]
	public void MinionsLeaveWhenClearedAndTheSpawnerLevelCompletes() {
		MinionLevel();
		Frames(10);
		GameObject bird = Find("Globo"), arana = Find("Arana"), nave = Find("Nave");
		Assert.Equal(new[] { bird, arana, nave }, lv.state.attachPointList);
		Assert.True(nave.transform.position.y < 5 && arana.transform.position.y < 8);
		Find("Bouncer").SetActiveRecursively(false);
		foreach(GameObject minion in new[] { bird, arana, nave }) Shoot(minion.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getMatrixBall(3, 0));
		Frames(30);
		Assert.True(bird.transform.position.y > 9 && arana == null && nave == null);
		Assert.DoesNotContain(nave, lv.state.attachPointList);
		Frames(60);
		Assert.True(lv.parts["guiLevelComplete"].active);
		NoErrors();
	}
}
