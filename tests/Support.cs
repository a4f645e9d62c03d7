using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and a fresh data folder for each test, and the few objects and inputs that
/// scenes share.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "bubble-tests-" + Guid.NewGuid().ToString("N"));
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	protected GameTest() {
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		Application.dataPath = dataPath;
	}

	public virtual void Dispose() {
		Engine.Reset();
		CultureInfo.CurrentCulture = culture;
		if(Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	/// <summary>The persistent object tagged "GameSetup" that the first scene holds.</summary>
	protected static GameSetup NewGameSetup() {
		GameObject go = new GameObject("GameSetup") { tag = "GameSetup" };
		GameSetup setup = go.AddComponent<GameSetup>();
		go.AddComponent<Settings>();
		go.AddComponent<SaveAndLoad>();
		go.AddComponent<IABAndroidEventListener>();
		go.AddComponent<AudioManager>();
		return setup;
	}

	protected static Camera NewCamera(float x = 0, float y = 0) {
		GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.transform.position = new Vector3(x, y, -10);
		return go.AddComponent<Camera>();
	}

	protected static T NewButton<T>(string name, float x, float y, float z = 0) where T : Component {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		return go.AddComponent<T>();
	}

	protected static Button3D NewButton(string name, float x, float y) { return NewButton<Button3D>(name, x, y); }

	/// <summary>A left click on the screen point where the main camera shows the object.</summary>
	protected static void Click(Component target) {
		Camera cam = Camera.main;
		float unit = 2f * cam.orthographicSize / Screen.height;
		Vector3 p = target.transform.position - cam.transform.position;
		Input.Click(p.x / unit + Screen.width / 2f, p.y / unit + Screen.height / 2f);
		Engine.Frame(0.02f);
	}

	protected static void Frames(int n, float dt = 1f / 30f) {
		for(int i = 0; i < n; i++) Engine.Frame(dt);
	}

	/// <summary>Runs frames until the scripts ask for a scene, and gives its name (null if none came).</summary>
	protected static string NextScene(int maxFrames = 300) {
		for(int i = 0; i < maxFrames && Engine.pendingScene == null; i++) Engine.Frame(1f / 30f);
		return Engine.TakeScene();
	}

	protected static void NoErrors() {
		Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
	}
}
