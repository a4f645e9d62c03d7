using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using clientPlatform;
using PlatformStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the platform tests: the server stand-in with this game's key, leaderboard and goals, the code's host
/// mapped to it, and the MainGUI object that the scenes hold.
/// </summary>
public abstract class PlatformScene : GameTest {
	// The game keeps its account and queue on the device's card, /sdcard here: the platform tests of concurrent
	// runs take turns on it, and each test is a device of its own.
	const string card = "/sdcard";
	readonly FileStream turn;
	readonly bool hadCard;
	protected readonly PlatformServer server = new PlatformServer("YOUR_GAME_KEY", "YOUR_GAME_SECRET");

	// The frame loop holds the test's thread while the client and the server answer on pool threads; a machine
	// with few cores would otherwise wait for the pool to grow.
	static PlatformScene() { ThreadPool.SetMinThreads(16, 16); }

	protected PlatformScene() {
		while(turn == null) {
			try { turn = new FileStream(Path.Combine(Path.GetTempPath(), "bubble-sdcard.lock"), FileMode.OpenOrCreate, FileAccess.Write, FileShare.None); }
			catch(IOException) { Thread.Sleep(20); }
		}
		hadCard = Directory.Exists(card);
		WWW.hostMap["platform.example"] = server.address;
		SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
		server.leaderboards["sp_1_1"] = "LB_SP_1_1";
		server.goals.Add(new PlatformServer.Goal { key = "goal_world01", name = "ACH_WORLD01", position = 1 });
		server.goals.Add(new PlatformServer.Goal { key = "goal_25combo", name = "ACH_25COMBO", position = 2 });
		server.ad = new PlatformServer.Ad { key = "ad", type = "648x540", urlAndroid = "https://store.example/ad", image = new byte[] { 1, 2, 3 } };
		NewRun();
	}

	public override void Dispose() {
		server.Dispose();
		NewRun();
		base.Dispose();
		if(!hadCard && Directory.Exists(card)) Directory.Delete(card, true);
		turn.Dispose();
	}

	/// <summary>What a new start of the app begins from: a fresh engine and the platform classes' static state
	/// (PlatformGUI.Awake reads the ids in once a run).</summary>
	protected static void NewRun() {
		Engine.Reset();
		((IDictionary) typeof(ID).GetField("IDDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Authentication auth = (Authentication) typeof(Scripts).GetField("auth", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		auth.userKey = auth.userPass = null;
		TextBox.waiting = TextBox.createBox = TextBox.endCreatingBox = false;
		TextBox.layout = null;
	}

	/// <summary>The object tagged MainGUI with PlatformGUI; its Start logs in.</summary>
	protected static PlatformGUI NewPlatformGUI() {
		// A TextBox of the scene's own, so a pop-up opened by a press answers the next press, not the same one.
		new GameObject("TextBox").AddComponent<TextBox>();
		return new GameObject("MainGUI") { tag = "MainGUI" }.AddComponent<PlatformGUI>();
	}

	/// <summary>The code's host pointed at a port where nothing listens.</summary>
	protected static void Offline() {
		PlatformServer gone = new PlatformServer(null, null);
		gone.Dispose();
		WWW.hostMap["platform.example"] = gone.address;
	}

	/// <summary>Presses the GUI button with that text (or texture name) and runs that frame and the next.</summary>
	protected static void Press(string text) {
		GUIInput.click = text;
		Frames(2);
	}

	/// <summary>Types into the first text field of the next frame.</summary>
	protected static void Type(string text) {
		GUIInput.typed = text;
		GUIInput.typedField = 0;
	}

	/// <summary>Runs frames (the server answers meanwhile) until done holds.</summary>
	protected static void Until(Func<bool> done) {
		for(DateTime end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end;) Wait(1);
		Assert.True(done(), string.Join("\n", Engine.errors));
	}

	protected static void Wait(int frames) {
		for(int i = 0; i < frames; i++) {
			Engine.Frame(1f / 30f);
			Thread.Sleep(2);
		}
	}

	/// <summary>The text of the pop-up on screen.</summary>
	protected static string PopUp() { return TextBox.layout == null ? null : (string) TextBox.layout["mainText"]; }
}
