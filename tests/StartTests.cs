/*
 * Walks the start-up flow: splash screen, tap screen, LoadingScene, then the menu or calibration.
 * Each scene's script is added by hand, and NextScene reads back the scene it asks for. RunStart
 * builds that chain for either calibration value and returns the three names in order. Another
 * test checks that the second button opens a link rather than starting a scene.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {

	static BubbleSplashScreenScript TapScreen() {
		NewCamera();
		BubbleSplashScreenScript screen = new GameObject("BubbleSplashScreen").AddComponent<BubbleSplashScreenScript>();
		screen.tapButton = NewButton("TapButton", 0, -2);
		// Placed below the tap button, so a click on one never hits the other.
		screen.G4M3Button = NewButton("G4M3Button", 0, -6);
		Frames(2);
		return screen;
	}

	// Splash -> BubbleSplashScreen -> (tap) LoadingScene -> the scene that Settings.isCalibrated picks.
	string[] RunStart(bool calibrated) {
		GameSetup setup = NewGameSetup();
		new GameObject("Splash").AddComponent<SplashScreenScript>();
		string first = NextScene();
		BubbleSplashScreenScript screen = TapScreen();
		// Set before the tap, because the scene LoadingScene picks follows this flag.
		setup.GetComponent<Settings>().isCalibrated = calibrated;
		Click(screen.tapButton);
		string second = NextScene();
		new GameObject("Loading").AddComponent<LoadingSceneScript>().loadingSprite = new GameObject("Sprite").AddComponent<Sprite>();
		string third = NextScene();
		NoErrors();
		// The scene actually loaded must match the one GameSetup recorded as its target.
		Assert.Equal(third, setup.sceneToLoadName);
		return new[] { first, second, third };
	}

	[Fact]
	public void StartGoesFromSplashThroughLoadingToTheMainMenu() {
		Assert.Equal(new[] { "BubbleSplashScreen", "LoadingScene", "MainSceneFrontEnd" }, RunStart(true));
		Assert.True(DataBase.CheckFile("settings.data"));
	}

	[Fact]
	public void StartGoesToCalibrationWhenNotCalibrated() {
		Assert.Equal(new[] { "BubbleSplashScreen", "LoadingScene", "CalibrateScene" }, RunStart(false));
	}

	[Fact]
	public void ClickOutsideTheTapButtonDoesNotStart() {
		NewGameSetup();
		BubbleSplashScreenScript screen = TapScreen();
		Click(screen.G4M3Button);
		Frames(2);
		// No scene is pending, so that button did not start the game; it only opened a link.
		Assert.Null(Engine.pendingScene);
		Assert.Contains("http://g4m3studios.example/en/", Application.urlsOpened);
	}
}
