/*
 * Exercises the front end: the main menu and its turning station, the custom level panel, options,
 * credits, save slots, calibration, the debug menu, the comic, the congratulations screen and
 * achievements. Scenes are assembled in code, and Wire fills a script's missing public fields with
 * objects spread along y = -40 so that each click reaches one object. Press clicks and then runs
 * 120 frames so camera moves finish. Persistence tests save, call Engine.Reset, build a new
 * GameSetup and check that the values come back, some under a locale whose decimal separator is a
 * comma.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FrontEndTests : GameTest {

	/// <summary>
	/// Shared by every Wire call and never reset, so wired objects keep moving right by 2 and never
	/// overlap, even across screens and tests.
	/// </summary>
	static int placed;

	// Fills the script's unset Button3D, TextMesh, Sprite, GameObject and Transform fields the way the scene wires
	// them, each object at its own point so a click reaches only it.
	static T Wire<T>(T script) where T : Component {
		foreach(FieldInfo f in typeof(T).GetFields()) {
			Type t = f.FieldType;
			// Fields already set, such as panels joined before the menu itself is wired, are
			// skipped, as are fields of any type not listed.
			if(f.GetValue(script) != null || !(t == typeof(Button3D) || t == typeof(TextMesh) || t == typeof(Sprite) || t == typeof(GameObject) || t == typeof(Transform))) continue;
			GameObject go = new GameObject(f.Name);
			// The third object wired in a run sits at (4, -40, 0).
			go.transform.position = new Vector3(placed++ * 2, -40, 0);
			// A GameObject field gets the new object, a Transform field its transform, and every
			// other type a component of that type added to it.
			f.SetValue(script, t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : go.AddComponent(t));
		}
		return script;
	}

	// A click, then frames until the camera has settled (the menu moves it before the buttons look for clicks).
	static void Press(Component button) { Click(button); Frames(120); }

	static void AssertCameraAt(Transform t) {
		Vector3 c = Camera.main.transform.position;
		// Only x and y are compared, because the camera keeps its own depth (z -10 at the start);
		// within 0.1 counts as arrived, and the message shows the camera's position.
		Assert.True(Vector3.Distance(new Vector3(c.x, c.y, 0), t.position) <= 0.1f, c + " is not at " + t.name);
	}

	/// <summary>
	/// The first music track's volume: the options tests expect 0 with music off and 1 with it on.
	/// </summary>
	static float MusicVolume { get { return Settings.GetComponent<AudioManager>().musicList[0].audio.volume; } }
	/// <summary>
	/// Looked up by tag on every use, so after Engine.Reset it returns the new setup's Settings.
	/// </summary>
	static Settings Settings { get { return GameObject.FindGameObjectWithTag("GameSetup").GetComponent<Settings>(); } }

	// The main menu scene: station, custom-level panel, options and credits joined to the menu.
	MainMenuFrontEndScript NewMenu() {
		NewGameSetup();
		NewCamera();
		MainMenuFrontEndScript menu = new GameObject("MainMenu").AddComponent<MainMenuFrontEndScript>();
		menu.buttonTargets = Enumerable.Range(0, 4).Select(i => new GameObject("Target" + i).transform).ToArray();
		// The four section targets sit at x 0, 5, 10 and 15 with y 10, and the camera travels to
		// one of them when a section opens.
		for(int i = 0; i < 4; i++) menu.buttonTargets[i].position = new Vector3(i * 5, 10, 0);
		menu.customLevel = Wire(new GameObject("CustomLevel").AddComponent<CustomLevelScript>());
		menu.customLevel.mainMenu = menu;
		menu.options = Wire(new GameObject("Options").AddComponent<OptionScript>());
		menu.options.mainMenu = menu;
		menu.CreditsWindow = Wire(new GameObject("Credits").AddComponent<CreditsWindowScript>());
		menu.CreditsWindow.mainMenu = menu;
		// The menu is wired last, so the panels joined above are kept by Wire's null check.
		Wire(menu);
		menu.estacion.gameObject.AddComponent<StationScript>().menu = menu;
		Frames(1);
		// The station gets a TurnLeft and a TurnRight clip for the turns that the side buttons
		// start.
		foreach(string turn in new[] { "TurnLeft", "TurnRight" }) menu.estacion.AddClip(new Texture2D(64, 64), turn, 0, 3, null, 1, 4, 1, 24);
		return menu;
	}

	[Fact]
	public void MainMenuTurnsTheStationAndGoesToTheSection() {
		MainMenuFrontEndScript menu = NewMenu();
		Press(menu.MainLeftButton);
		// The sections form a ring of four: from the start, one left gives achievements and one
		// right gives multiplayer, so left then right twice ends on multiplayer.
		Assert.Equal("achievements", menu.button.off.name);
		Assert.False(menu.isTurning);
		Press(menu.MainRightButton);
		Press(menu.MainRightButton);
		Assert.Equal("multiplayer", menu.button.off.name);
		// Opening multiplayer moves the camera to target 1.
		Press(menu.button);
		NoErrors();
		AssertCameraAt(menu.buttonTargets[1]);
	}

	[Fact]
	public void MainMenuIgnoresInputWhileTheStationTurns() {
		MainMenuFrontEndScript menu = NewMenu();
		Click(menu.MainLeftButton);
		// A single frame after the click the station is still turning, so the press below comes in
		// while isTurning is true.
		Frames(1);
		Assert.True(menu.isTurning);
		Press(menu.button);
		// The camera has not moved from its starting point, so the press was ignored.
		Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
	}

	[Fact]
	public void SinglePlayerSurvivalGoesThroughTheCustomLevelPanel() {
		MainMenuFrontEndScript menu = NewMenu();
		Press(menu.SPSurvivalButton);
		AssertCameraAt(menu.CustomLevelTarget);
		Assert.Equal("SURVIVAL MODE", menu.customLevel.titleText.text);
		// Play goes through LoadingScene, and the GameSetup keeps the survival scene as the one to
		// load after it.
		Click(menu.customLevel.PlayButton);
		Assert.Equal("LoadingScene", NextScene());
		NoErrors();
		Assert.Equal("SPSurvivalModeScene", GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>().sceneToLoadName);
	}

	[Theory]
	[InlineData("SPTiltButton", "TiltModeScene")]
	[InlineData("MPTugOfWarButton", "TugOfWarModeScene")]
	public void TiltAndTugOfWarLoadThroughLoadingScene(string button, string scene) {
		MainMenuFrontEndScript menu = NewMenu();
		// The button is fetched by field name, so the theory can pass button names as strings.
		Click((Button3D) typeof(MainMenuFrontEndScript).GetField(button).GetValue(menu));
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal(scene, GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>().sceneToLoadName);
	}

	[Fact]
	public void MultiplayerModesStayClosedWhileLockedThenGoLocalOrOnline() {
		MainMenuFrontEndScript menu = NewMenu();
		// Hidden first, so the assertion below shows the press is what opens the window.
		menu.MPLocalModeNotAvailableWindow.SetActiveRecursively(false);
		Press(menu.MPLocalButton);
		Press(menu.MPSurvivalButton);
		Assert.True(menu.MPLocalModeNotAvailableWindow.active);
		// While locked, no mode is chosen.
		Assert.Equal("", menu.currentModeName);
		Press(menu.MPLocalCloseStoreButton);
		Assert.False(menu.MPLocalModeNotAvailableWindow.active);
		// Once unlocked, the same button chooses its mode.
		Settings.isGameUnlocked = true;
		Press(menu.MPSurvivalButton);
		Assert.Equal("MPSurvivalModeScene", menu.currentModeName);
		Press(menu.MPOnlineButton);
		// Choosing online hides Tug of War.
		Assert.False(menu.MPTugOfWarButton.gameObject.active);
		Press(menu.MPTimeAttackButton);
		NoErrors();
		Assert.Equal("MP3GTimeAttackModeScene", menu.currentModeName);
	}

	[Fact]
	public void OptionsOkSavesAndTheNextStartReadsThem() {
		MainMenuFrontEndScript menu = NewMenu();
		// Two steps right from the start reach options, as two steps left do in the Cancel test.
		Press(menu.MainRightButton);
		Press(menu.MainRightButton);
		Press(menu.button);
		Press(menu.options.MusicButton);
		Assert.Equal("music_off", menu.options.MusicButton.off.name);
		Press(menu.options.OKButton);
		NoErrors();
		// Engine.Reset and a fresh GameSetup stand in for the next start, which must read music
		// off and SFX still on from what OK saved.
		Engine.Reset();
		NewGameSetup();
		Frames(1);
		Assert.False(Settings.MusicOn);
		Assert.True(Settings.SFXOn);
	}

	[Fact]
	public void OptionsCancelRestoresTheValuesShownAtOpening() {
		MainMenuFrontEndScript menu = NewMenu();
		Press(menu.MainLeftButton);
		Press(menu.MainLeftButton);
		Press(menu.button);
		Press(menu.options.MusicButton);
		Press(menu.options.SFXButton);
		Assert.False(Settings.SFXOn);
		Assert.Equal(0, MusicVolume);
		// Cancel puts back both flags and the volume, and the camera returns to the menu's own
		// position.
		Press(menu.options.CancelButton);
		Assert.True(Settings.MusicOn && Settings.SFXOn);
		Assert.Equal(1, MusicVolume);
		AssertCameraAt(menu.transform);
	}

	// The save slot screen: three slots, the icon (load) button inside each slot's load group.
	LoadGameScript NewSlotScreen() {
		NewCamera();
		LoadGameScript screen = Wire(new GameObject("LoadGame").AddComponent<LoadGameScript>());
		// Each row has three buttons 3 apart at x -3, 0 and 3, at the given height.
		Func<string, float, GameObject[]> row = (name, y) => Enumerable.Range(0, 3).Select(i => NewButton(name + i, i * 3 - 3, y).gameObject).ToArray();
		screen.NewGameButtons = row("New", 4);
		screen.DeleteGameButtons = row("Delete", 0);
		screen.IconButtons = row("Icon", 2);
		// Each icon button is placed under its own Load object; LoadGameButtons holds those
		// parents and gameText puts a TextMesh on each.
		screen.LoadGameButtons = screen.IconButtons.Select(b => { GameObject g = new GameObject("Load"); b.transform.parent = g.transform; return g; }).ToArray();
		screen.gameText = screen.LoadGameButtons.Select(g => g.AddComponent<TextMesh>()).ToArray();
		Frames(1);
		return screen;
	}

	[Fact]
	public void NewGameIsSavedAndLoadedFromItsSlotOnTheNextStart() {
		GameSetup setup = NewGameSetup();
		Press(NewSlotScreen().NewGameButtons[1].GetComponent<Button3D>());
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("ComicScene", setup.sceneToLoadName);
		Assert.Equal(0, setup.lastUnlockedWorld);
		// Unlocking world index 2, level index 4 shows as "3-5" in the slot after the restart, and
		// lastUnlockedWorld becomes 2.
		setup.levelInfo[2, 4].unlocked = true;
		setup.survivalInfo["10_6"] = 120;
		setup.timeAttackInfo["12_8"] = 45;
		setup.GetComponent<SaveAndLoad>().Save();
		Engine.Reset();
		setup = NewGameSetup();
		LoadGameScript screen = NewSlotScreen();
		Assert.Equal("3-5", screen.gameText[1].text);
		// Nothing was saved to slot 0, so its icon button is inactive.
		Assert.False(screen.IconButtons[0].active);
		// Loading a saved slot goes straight to SpaceMap, with no loading scene, and brings back
		// the slot number and the saved values.
		Click(screen.IconButtons[1].GetComponent<Button3D>());
		Assert.Equal("SpaceMap", NextScene());
		NoErrors();
		Assert.Equal(1, setup.currentGameSlot);
		Assert.Equal(2, setup.lastUnlockedWorld);
		Assert.True(setup.levelInfo[2, 4].unlocked);
		Assert.Equal(new object[] { 120, 45 }, new[] { setup.survivalInfo["10_6"], setup.timeAttackInfo["12_8"] });
	}

	[Fact]
	public void DeleteAsksFirstAndNoKeepsTheSlot() {
		GameSetup setup = NewGameSetup();
		Frames(1);
		// With no slot chosen the save lands in gamedata0.sav, the file this test then watches.
		setup.GetComponent<SaveAndLoad>().Save();
		string file = Path.Combine(dataPath, "gamedata0.sav");
		LoadGameScript screen = NewSlotScreen();
		Press(screen.DeleteGameButtons[0].GetComponent<Button3D>());
		Assert.True(screen.areYouSureWindow.active);
		// No closes the question and leaves the file on disk.
		Press(screen.noButton);
		Assert.False(screen.areYouSureWindow.active);
		Assert.True(File.Exists(file));
		Press(screen.DeleteGameButtons[0].GetComponent<Button3D>());
		// Yes deletes the file, and the slot shows its new-game button again instead of its load
		// group.
		Press(screen.siButton);
		NoErrors();
		Assert.False(File.Exists(file));
		Assert.True(screen.NewGameButtons[0].active);
		Assert.False(screen.LoadGameButtons[0].active);
	}

	[Fact]
	public void CalibrationSavesAndGoesToTheMainMenu() {
		NewGameSetup();
		Wire(new GameObject("Calibrate").AddComponent<CalibrateSceneScript>());
		Frames(1);
		// Cleared after the first frame so the screen calibrates whatever the stored settings
		// held.
		Settings.isCalibrated = false;
		Input.acceleration = new Vector3(-0.4f, 0, 0);
		Frames(1);
		// Thirty frames tilted one way do not end calibration.
		Assert.Null(NextScene(30));
		Input.acceleration = new Vector3(0.4f, 0, 0);
		// Tilting the other way ends it, sends the game to the main menu and writes
		// IsCalibrated="true" to settings.data.
		Assert.Equal("MainSceneFrontEnd", NextScene());
		NoErrors();
		Assert.Contains("IsCalibrated=\"true\"", File.ReadAllText(Path.Combine(dataPath, "Data", "settings.data")));
	}

	[Fact]
	public void CreditsScrollAndBackResetsThem() {
		MainMenuFrontEndScript menu = NewMenu();
		CreditsWindowScript credits = menu.CreditsWindow;
		// The credit text sits at the window's origin with one title 2.6 below it.
		credits.texts.transform.parent = credits.transform;
		credits.texts.transform.localPosition = new Vector3(0, 0, 0);
		TextMesh title = new GameObject("Title").AddComponent<TextMesh>();
		title.transform.parent = credits.texts.transform;
		title.transform.localPosition = new Vector3(0, -2.6f, 0);
		credits.titles = new[] { title };
		Press(menu.CreditsButton);
		AssertCameraAt(menu.CreditsTarget);
		// Opening the credits scrolls the text upward past 0.5 and shows the title.
		Assert.True(credits.texts.transform.localPosition.y > 0.5f);
		Assert.True(title.renderer.enabled);
		Press(menu.CreditsBackButton);
		// Back puts the text at 0 (checked to one decimal place), hides the title and returns the
		// camera to target 0.
		Assert.Equal(0, credits.texts.transform.localPosition.y, 1);
		Assert.False(title.renderer.enabled);
		AssertCameraAt(menu.buttonTargets[0]);
	}

	[Fact]
	public void DebugMenuLoadsTheScenesItNames() {
		NewGameSetup();
		string[] asked = new[] { "Single Player Mode", "Single Player Level Editor", "Matrix Editor", "Multi Player Mode" }.Select(b => {
			// A fresh debug menu for each button; one frame lets its GUI draw before the click is
			// named and NextScene(1) reports the scene it asks for.
			new GameObject("Menu").AddComponent<MainMenuScript>();
			Frames(1);
			GUIInput.click = b;
			return NextScene(1);
		}).ToArray();
		NoErrors();
		Assert.Equal(new[] { "SinglePlayerScene", "MainScene", "MatrixEditor", "LocalOnlineScene" }, asked);
	}

	[Fact]
	public void ComicPagesThenTheSpaceMap() {
		GameSetup setup = NewGameSetup();
		ComicSceneScript comic = Wire(new GameObject("Comic").AddComponent<ComicSceneScript>());
		// Six comic frames, only the first active, each with a ReadableText child.
		comic.frames = Enumerable.Range(0, 6).Select(i => new GameObject("Frame" + i)).ToArray();
		comic.texts = comic.frames.Select(f => {
			f.transform.parent = comic.transform;
			ReadableText t = new GameObject("Text").AddComponent<ReadableText>();
			t.transform.parent = f.transform;
			f.SetActiveRecursively(f == comic.frames[0]);
			return t;
		}).ToArray();
		Frames(30);
		string first = comic.texts[0].GetComponent<TextMesh>().text;
		// After 30 frames the first text is still being typed out, between 6 and 14 characters
		// long.
		Assert.True(first.Length > 5 && first.Length < 15, first);
		Frames(300);
		Assert.EndsWith("life forms!", comic.texts[0].GetComponent<TextMesh>().text);
		// With the first text complete, a click hides the first frame.
		Input.Click(0, 0);
		Frames(1);
		Assert.False(comic.frames[0].active);
		// Ten clicks in all bring up the sixth frame's text; one more leaves through LoadingScene
		// for SpaceMap.
		for(int i = 0; i < 9; i++) { Input.Click(0, 0); Frames(1); }
		Assert.StartsWith("Now Klopex", comic.texts[5].GetComponent<TextMesh>().text);
		Input.Click(0, 0);
		Assert.Equal("LoadingScene", NextScene(1));
		NoErrors();
		Assert.Equal("SpaceMap", setup.sceneToLoadName);
	}

	[Fact]
	public void CongratsMarksTheGameBeatenForTheNextStart() {
		NewGameSetup();
		new GameObject("Congrats").AddComponent<CongratsScreenScript>();
		Frames(1);
		// One click leaves for the main menu, and the next start reads isGameBeaten as true, so
		// the screen has saved it.
		Input.Click(0, 0);
		Assert.Equal("MainSceneFrontEnd", NextScene(1));
		Engine.Reset();
		NewGameSetup();
		Frames(1);
		Assert.True(Settings.isGameBeaten);
	}

	[Fact]
	public void StarsUnlockTheAchievementAndItsPageShowsIt() {
		GameSetup setup = NewGameSetup();
		Frames(1);
		// Three stars on each of nine levels in world 0 gives 27 stars, which completes the
		// 25-star achievement and puts the 50-star one at 27 / 50 = 0.54.
		for(int l = 0; l < 9; l++) setup.levelInfo[0, l].stars = 3;
		setup.calculatePlayerStars();
		Frames(31);
		Assert.Equal(27 / 50f, Settings.AchivementList.Single(a => a.IconName == "ACH_50STARS").Progression, 3);
		Settings.SaveSettings();
		Engine.Reset();
		// The next start on a machine whose locale writes decimals with a comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		NewGameSetup();
		Frames(31);
		Assert.True(Settings.AchivementList.Single(a => a.IconName == "ACH_25STARS").Done);
		// The saved progression must read back as 0.54 under the comma locale, compared to three
		// decimal places.
		Assert.Equal(27 / 50f, Settings.AchivementList.Single(a => a.IconName == "ACH_50STARS").Progression, 3);
		NewCamera();
		AchievementWindowScript window = Wire(new GameObject("Achievements").AddComponent<AchievementWindowScript>());
		// Four title rows and four icons make one page of the achievement list.
		window.titles = Enumerable.Range(0, 4).Select(i => new GameObject("Title" + i).AddComponent<TextMesh>()).ToArray();
		window.icons = Enumerable.Range(0, 4).Select(i => new GameObject("Icon" + i).renderer).ToArray();
		Frames(1);
		Assert.Equal("Complete World 1", window.titles[0].text);
		for(int i = 0; i < 4; i++) Press(window.DownButton);
		NoErrors();
		Assert.Equal("Get 110 stars", window.titles[3].text);
		// A completed achievement shows its own icon, while an unfinished one shows the texture
		// with the _d suffix.
		Assert.Equal("ACH_25STARS", window.icons[1].material.mainTexture.name);
		Assert.Equal("ACH_50STARS_d", window.icons[2].material.mainTexture.name);
		// One step up puts "Complete World 10" on the top row.
		Press(window.UpButton);
		Assert.Equal("Complete World 10", window.titles[0].text);
		// With sixteen entries the last page shows entries 12 to 15.
		Settings.AchivementList.RemoveAt(16);
		Press(window.DownButton);
		NoErrors();
		// After the removal, stepping down again reaches the last page, with "Get 50 stars" on its
		// bottom row.
		Assert.Equal("Get 50 stars", window.titles[3].text);
	}
}
