// The start: a short host doing the engine's part for the first scenes. It builds each scene the scripts ask
// for from the game's own classes, runs frames on the engine stand-in and prints the scene flow and the log.
using System;
using System.IO;
using UnityEngine;

static class Program {

	static int logged;

	static void Main() {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "bubble-example");
		Engine.Reset();

		GameObject setup = new GameObject("GameSetup") { tag = "GameSetup" };
		setup.AddComponent<GameSetup>();
		setup.AddComponent<Settings>();
		setup.AddComponent<SaveAndLoad>();
		setup.AddComponent<IABAndroidEventListener>();
		setup.AddComponent<AudioManager>();
		Scene("SplashScreen");
		new GameObject("Splash").AddComponent<SplashScreenScript>();

		for(int frame = 0; frame < 600; frame++) {
			Engine.Frame(1f / 30f);
			Print();
			string next = Engine.TakeScene();
			if(next == null) continue;
			Scene(next);
			if(next == "BubbleSplashScreen") BubbleSplashScreen();
			else if(next == "LoadingScene") new GameObject("Loading").AddComponent<LoadingSceneScript>().loadingSprite = new GameObject("LoadingSprite").AddComponent<Sprite>();
			else break;
		}
		foreach(Exception e in Engine.errors) Console.WriteLine("error: " + e.Message);
	}

	static void Scene(string name) {
		Console.WriteLine("scene: " + name);
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
	}

	// The tap screen: its two buttons, then a tap on the first one at its point on the screen.
	static void BubbleSplashScreen() {
		BubbleSplashScreenScript screen = new GameObject("BubbleSplashScreen").AddComponent<BubbleSplashScreenScript>();
		screen.tapButton = Button("TapButton", new Vector3(0, -2, 5));
		screen.G4M3Button = Button("G4M3Button", new Vector3(0, -8, 5));
		Engine.Frame(1f / 30f);
		Input.Click(Screen.width / 2f, Screen.height / 2f - 2f * Screen.height / 20f);
		Console.WriteLine("tap at the screen point of TapButton");
	}

	static Button3D Button(string name, Vector3 position) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.localScale = new Vector3(4, 2, 1);
		return go.AddComponent<Button3D>();
	}

	static void Print() {
		for(; logged < Debug.logs.Count; logged++) Console.WriteLine("  log: " + Debug.logs[logged]);
	}
}
