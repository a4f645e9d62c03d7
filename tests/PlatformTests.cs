using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using clientPlatform;
using PlatformStandIn;
using UnityEngine;
using Xunit;

public class PlatformTests : PlatformScene {

	// Logged in, with the user, the leaderboard names and the ad in; a second user fetch that the names may ask
	// for is let land too.
	PlatformGUI LoggedIn() {
		PlatformGUI gui = NewPlatformGUI();
		Until(() => gui.getted_User && gui.typeButton != "" && gui.gettedAd);
		Wait(10);
		return gui;
	}

	// The screen as the main menu opens it, expanded by the G4M3 button.
	static void OpenScreen(PlatformGUI gui) {
		gui.currentGUIMethod = gui.MainScreen;
		Press("button_bellavo");
	}

	/// <summary>
	/// Reads a non-public instance field by reflection; a wrong name makes GetField return null and
	/// the GetValue call then throws, so typos fail the test loudly.
	/// </summary>
	static T Field<T>(object o, string name) {
		return (T) o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	// ---- Log in, profile, pop-ups and the connection error ----

	[Fact]
	public void FirstStartCreatesAUserAndTheNextReadsItBack() {
		PlatformGUI gui = LoggedIn();
		// The first login leaves exactly one server user, whose nick is the one the client shows.
		Assert.Single(server.users);
		Assert.Equal(server.users[0].nick, gui.nick);
		NewRun();
		gui = LoggedIn();
		NoErrors();
		// After the second start the count is still one, so the client reused the stored account
		// instead of registering again.
		Assert.Single(server.users);
	}

	[Fact]
	public void ProfileRefusesATakenNickAndStoresAFreeOne() {
		// Seeded before login, so the taken nick sits at index 0 and the test's own user lands at
		// index 1, which is the entry checked at the end.
		server.users.Add(new PlatformServer.User { key = "k", password = "p", nick = "Taken" });
		PlatformGUI gui = LoggedIn();
		gui.currentGUIMethod = gui.UpdateProfileScreen;
		// Two frames let the profile screen draw its text field and button before typing and
		// pressing.
		Frames(2);
		Type("Taken");
		Press("Update");
		Until(() => PopUp() == "That nick is taken.");
		// The refusal also sets the private errorNick flag, besides the pop-up.
		Assert.True(Field<bool>(gui, "errorNick"));
		Type("Ana");
		Press("Update");
		Until(() => gui.nick == "Ana");
		NoErrors();
		Assert.Equal("Ana", server.users[1].nick);
	}

	[Fact]
	public void CountryAndRegionPickedFromTheListsAreStored() {
		PlatformGUI gui = LoggedIn();
		OpenScreen(gui);
		Press("Global");
		// The list box layout entry only becomes a string array once the country list has arrived,
		// so the pattern match doubles as the wait.
		Until(() => TextBox.layout["listBox"] is string[] l && l.Contains("France"));
		// Every row of the country list is a country of its own, and each one gives the regions to pick from.
		string[] countries = (string[]) TextBox.layout["listBox"];
		Assert.DoesNotContain(countries, string.IsNullOrEmpty);
		Assert.Equal(countries.Length, countries.Distinct().Count());
		Assert.All(countries, c => Assert.True(gui.sc.getRegions(c)?.Length > 0, c));
		Press("France");
		Until(() => TextBox.layout["listBox"] is string[] l && l.Contains("Normandy"));
		// The region list shown is exactly what getRegions gives for the chosen country, in the
		// same order.
		Assert.Equal(gui.sc.getRegions("France"), (string[]) TextBox.layout["listBox"]);
		Press("Normandy");
		Until(() => gui.region == "Normandy");
		NoErrors();
		Assert.Equal("France", gui.country);
		Assert.Equal("Normandy", server.users[0].region);
		// The profile editor's country list scrolled down to pick a country, then the dialog after the update:
		// its button answers.
		gui.currentGUIMethod = gui.UpdateProfileScreen;
		Frames(1);
		Press("France");
		// A moved touch of 400 units scrolls the open country list far enough for a lower entry to
		// be pressed; the touch is cleared right after so later frames do not keep scrolling.
		Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, 400) });
		Press("Bolivia");
		Input.touches.Clear();
		Press("Update");
		// The wait includes endCreatingBox, so the dialog has finished opening before its Yes
		// button is pressed.
		Until(() => PopUp() == "Your profile has been updated." && TextBox.endCreatingBox);
		Press("Yes");
		NoErrors();
		// createBox false after Yes shows the dialog was closed by its button.
		Assert.False(TextBox.createBox);
		Assert.Equal("Bolivia", server.users[0].country);
	}

	[Fact]
	public void LoadingAndPlatformObjectsAlreadyInTheSceneAreTheOnesUsed() {
		new GameObject("Loading").AddComponent<Loading>();
		Scripts sdk = new GameObject("Platform").AddComponent<Scripts>();
		PlatformGUI gui = LoggedIn();
		NoErrors();
		// Both objects exist before the GUI starts, and Assert.Same proves the GUI adopted that
		// Scripts component rather than making its own.
		Assert.Same(sdk, gui.sc);
	}

	[Fact]
	public void ConnectionErrorOkGoesToTheMainMenuThroughLoading() {
		GameSetup setup = NewGameSetup();
		NewCamera();
		ConnectionErrorScript screen = new GameObject("ConnectionError").AddComponent<ConnectionErrorScript>();
		screen.OKButton = NewButton("OK", 0, -2);
		screen.text = new GameObject("Text").AddComponent<TextMesh>();
		Frames(2);
		// OK requests LoadingScene; adding a LoadingSceneScript with a sprite then stands in for
		// that scene, which moves on to the main menu.
		Click(screen.OKButton);
		Assert.Equal("LoadingScene", NextScene());
		new GameObject("Loading").AddComponent<LoadingSceneScript>().loadingSprite = new GameObject("Sprite").AddComponent<Sprite>();
		Assert.Equal("MainSceneFrontEnd", NextScene());
		NoErrors();
	}

	[Fact]
	public void WithoutTheServerTheScreenShowsConnectionFailedAndOnceBackThePlatformButtonMakesOneUser() {
		Offline();
		PlatformGUI gui = NewPlatformGUI();
		Until(() => PopUp() == "Could not connect to the server.");
		// A click on the ad without an account is answered with the connection error too.
		gui.clickAd("ad");
		// The wait ends on either a log line starting with "clickBanner failed" or an engine
		// error; NoErrors then rules out the second case.
		Until(() => Debug.logs.Exists(l => l.StartsWith("clickBanner failed")) || Engine.errors.Count > 0);
		NoErrors();
		Assert.False(gui.getted_User);
		// The server back, the platform button makes one user, keeps its account on the card and shows its ranking.
		WWW.hostMap["platform.example"] = server.address;
		// Keeping the current ranking object lets the wait below tell when a new ranking response
		// has replaced it.
		Responses.ScoreGetRankingResponse noRanking = gui.GASresponse;
		// Accept dismisses the connection error so the platform button underneath can be pressed.
		Press("Accept");
		Press("button_bellavo");
		Until(() => gui.getted_User && gui.GASresponse != noRanking);
		// Thirty extra frames let any follow-up requests settle before the single-user check.
		Wait(30);
		AccountManager card = new GameObject("Card").AddComponent<AccountManager>();
		Frames(1);
		NoErrors();
		Assert.Single(server.users);
		Assert.Equal(server.users[0].nick, gui.nick);
		// A card component created afterwards reads back the same key the server holds, so the
		// account was stored locally.
		Assert.Equal(server.users[0].key, card.getUser().key);
	}

	[Fact]
	public void AnAccountsFileThatCannotBeOpenedLeadsToANewUser() {
		LoggedIn();
		NewRun();
		// Holding accounts.xml open with FileShare.None during the second start keeps the client
		// from reading it, so it registers another user: two in total.
		using(new FileStream("/sdcard/CalvoTia/accounts.xml", FileMode.Open, FileAccess.ReadWrite, FileShare.None)) LoggedIn();
		NoErrors();
		Assert.Equal(2, server.users.Count);
	}

	[Fact]
	public void ATimedPopUpClosedByItsButtonLeavesTheNextOneOnScreen() {
		TextBox box = new GameObject("TextBox").AddComponent<TextBox>();
		// The first box has a one-second lifetime and is closed early by OK; forty frames later,
		// well past that second, the second box must still be up, so the first one's expiry does
		// not close its successor.
		box.StartCoroutine(TextBox.NewBox(new Hashtable { { "finalSize", new Vector4(20, 30, 80, 70) }, { "mainText", "First" }, { "lifetime", 1f }, { "buttons", new[] { "OK" } } }));
		Press("OK");
		box.StartCoroutine(TextBox.NewBox(new Hashtable { { "finalSize", new Vector4(20, 30, 80, 70) }, { "mainText", "Second" }, { "buttons", new[] { "OK" } } }));
		Frames(40);
		Assert.True(TextBox.createBox);
		Assert.Equal("Second", PopUp());
	}

	// ---- Scores, leaderboards, achievements, the offline queue, the ad and the version check ----

	[Fact]
	public void AnEmptyLeaderboardKeyIsRefusedWithoutARequest() {
		PlatformGUI gui = LoggedIn();
		// Counting operations before and after proves that the empty key never reached the server.
		int asked = server.operations.Count;
		gui.StartCoroutine(gui.SetScore("", 500));
		Until(() => PopUp() == "Unknown leaderboard.");
		Assert.Equal(asked, server.operations.Count);
		// A notice that comes meanwhile waits until the message is answered.
		gui.StartCoroutine(gui.SetAchievement("goal_25stars"));
		// The achievement notice is queued, so the box on screen is still the leaderboard message
		// until Accept is pressed.
		Until(() => TextBox.endCreatingBox);
		Assert.Equal("Unknown leaderboard.", PopUp());
		Press("Accept");
		Until(() => PopUp() == "Get 25 stars done!!");
	}

	[Fact]
	public void LeaderboardShowsPagesOf30InScoreOrderWithTheOwnPosition() {
		// Thirty-five players scoring 0 to 3400 in steps of 100, plus the own 1650, make 36
		// scores; descending, 1650 comes 19th, so page one runs 3400 down to 600 (30 rows) and
		// page two holds 500 to 0 (6 rows).
		for(int i = 0; i < 35; i++) {
			server.users.Add(new PlatformServer.User { key = "u" + i, nick = "P" + i });
			server.scores.Add(new PlatformServer.Score { key = "s" + i, leaderboard = "sp_1_1", player = "u" + i, value = 100 * i });
		}
		PlatformGUI gui = LoggedIn();
		gui.StartCoroutine(gui.SetScore("sp_1_1", 1650));
		Until(() => server.scores.Count == 36);
		OpenScreen(gui);
		Until(() => gui.GASresponse.rankingScores.Count == 30);
		long[] shown = gui.GASresponse.rankingScores.Select(s => s.value).ToArray();
		// Comparing the page with its own descending sort checks the server order without listing
		// every value.
		Assert.Equal(shown.OrderByDescending(v => v), shown);
		Assert.Equal(3400, shown[0]);
		Assert.Equal(1650, gui.GASresponse.bestPlayerScoreValue);
		Assert.Equal(50, gui.GASresponse.bestPlayerScoreRelativePosition);
		// The down arrow and the header's settings button both have empty text: the settings screen opens
		// too, and Cancel comes back to the next page.
		Press("");
		Press("Cancel");
		Until(() => gui.GASresponse.rankingScores.Count == 6);
		NoErrors();
		Assert.Equal(new long[] { 500, 400, 300, 200, 100, 0 }, gui.GASresponse.rankingScores.Select(s => s.value));
		// Another filter starts from the top of its ranking.
		Press("All time");
		Press("Weekly");
		Until(() => gui.GASresponse.rankingScores.Count == 30);
		Assert.Equal(3400, gui.GASresponse.rankingScores[0].value);
	}

	[Fact]
	public void WeeklyRankingLeavesOutOlderScores() {
		server.users.Add(new PlatformServer.User { key = "old", nick = "Old" });
		// Dated eight days back, this score appears in the all-time list but falls outside the
		// weekly window.
		server.scores.Add(new PlatformServer.Score { key = "s", leaderboard = "sp_1_1", player = "old", value = 900, time = DateTime.Now.AddDays(-8) });
		PlatformGUI gui = LoggedIn();
		gui.StartCoroutine(gui.SetScore("sp_1_1", 10));
		Until(() => server.scores.Count == 2);
		OpenScreen(gui);
		Until(() => gui.GASresponse.rankingScores.Count == 2);
		Press("All time");
		Press("Weekly");
		Until(() => gui.GASresponse.rankingScores.Count == 1);
		NoErrors();
		Assert.Equal(10, gui.GASresponse.rankingScores[0].value);
	}

	[Fact]
	public void AchievementFromTheTrackerIsSubmittedAndListed() {
		PlatformGUI gui = NewPlatformGUI();
		// The tracker lives on the GameSetup object; waiting for StatList makes sure its stats are
		// loaded before one is set.
		Settings settings = NewGameSetup().GetComponent<Settings>();
		Until(() => gui.getted_User && settings.StatList.Count > 0);
		// Raising the first stat to 1 completes the first achievement, which SubmitAchievements
		// then sends.
		settings.StatList[0].Value = 1;
		Until(() => settings.AchivementList[0].Done);
		gui.StartCoroutine(gui.SubmitAchievements());
		Until(() => server.achieved.Count == 1);
		Assert.Equal("goal_world01", server.achieved[0].goal);
		OpenScreen(gui);
		Press("challenges_n");
		// Two achievements in total, one of them achieved by this player, as the assertions on the
		// private response check.
		Until(() => Field<Responses.AchievementGetAllResponse>(gui, "achieveResponse").total == 2);
		NoErrors();
		Responses.AchievementGetAllResponse shown = Field<Responses.AchievementGetAllResponse>(gui, "achieveResponse");
		Assert.Equal(1, shown.myAchievements);
		Assert.True(shown.achievements[0].achieved);
	}

	[Fact]
	public void EachLeaderboardIsPickedByItsEnglishNameAndTheAchievementNoticeNamesTheAchievement() {
		GameSetup setup = NewGameSetup();
		Frames(1);
		// The game's server holds every leaderboard the game reads in, named by its label; the time attack ones
		// come first in the list, so the one picked below is among the rows on screen.
		foreach(string id in setup.SPLeaderBoardIDs.Cast<string>().Concat(setup.SurvivalLeaderBoardIDs.Values.Cast<string>())
			.Concat(setup.TimeAttackLeaderBoardIDs.Values.Cast<string>()).Where(id => id != null).OrderByDescending(id => id))
			server.leaderboards[id] = "LB_" + id.ToUpper();
		PlatformGUI gui = LoggedIn();
		OpenScreen(gui);
		Press("World 1 - Level 1");
		// The list box is waited on by its row count, so the next press comes only once the full
		// list is shown.
		Until(() => TextBox.layout["listBox"] is string[] l && l.Length == 71);
		Press("Time attack 14 balls, 12 colours");
		Until(() => gui.typeButton == "Time attack 14 balls, 12 colours");
		gui.StartCoroutine(gui.SetAchievement("goal_25stars"));
		Until(() => PopUp() == "Get 25 stars done!!");
		NoErrors();
	}

	[Fact]
	public void ScoreAndAchievementMadeOfflineAreQueuedAndSentByTheNextRun() {
		Offline();
		PlatformGUI gui = NewPlatformGUI();
		Until(() => gui.logged);
		gui.StartCoroutine(gui.SetScore("sp_1_1", 700));
		gui.StartCoroutine(gui.SetAchievement("goal_world01"));
		gui.StartCoroutine(gui.SubmitAchievements());
		gui.StartCoroutine(gui.SetBot("classic", 40, "match"));
		gui.StartCoroutine(gui.sc.setConfigPlayer(new byte[] { 1 }, r => { }));
		// The five calls leave four entries in Batch.lista, which is how the test knows everything
		// offline has been queued.
		Until(() => gui.GetComponent<Batch>().lista.Count == 4);
		NewRun();
		WWW.hostMap["platform.example"] = server.address;
		gui = NewPlatformGUI();
		// The new run with the server reachable must drain the queue; the loop ends only when the
		// queue is empty and the score and achievement have arrived.
		Until(() => server.scores.Count > 0 && server.achieved.Count > 0 && gui.GetComponent<Batch>().lista.Count == 0);
		NoErrors();
		// A tuple compares the score value and its player in a single assertion.
		Assert.Equal((700L, server.users[0].key), (server.scores.Single().value, server.scores[0].player));
		Assert.Equal("goal_world01", server.achieved.Single().goal);
		Assert.Equal("match", server.bots.Single().match);
		Assert.Contains(Requests.SDKRequest.PLAYER_SET_CONFIGURATION, server.operations);
	}

	[Fact]
	public void ScoresQueuedWhileOfflineAreAllSentAfterTheNextAnswer() {
		PlatformGUI gui = LoggedIn();
		Offline();
		gui.StartCoroutine(gui.SetScore("sp_1_1", 100));
		gui.StartCoroutine(gui.SetScore("sp_1_1", 200));
		Until(() => gui.GetComponent<Batch>().lista.Count == 2);
		WWW.hostMap["platform.example"] = server.address;
		// Two answers in quick succession send the queue once.
		gui.StartCoroutine(gui.SetScore("sp_1_1", 300));
		gui.StartCoroutine(gui.SetScore("sp_1_1", 400));
		// Scores 300 and 400 are answered while the earlier two are still queued; the final check
		// demands exactly four values, so a queue flushed twice would show as duplicates.
		Until(() => gui.GetComponent<Batch>().lista.Count == 0 && server.scores.Count >= 4);
		// Thirty frames give a second flush time to land before that check.
		Wait(30);
		NoErrors();
		Assert.Equal(new long[] { 100, 200, 300, 400 }, server.scores.Select(s => s.value).OrderBy(v => v));
	}

	[Fact]
	public void AScoreRefusedForAChangedPasswordIsSentOnceUnderANewUser() {
		PlatformGUI gui = LoggedIn();
		// Changing the stored password on the server makes the client's saved credentials fail.
		server.users[0].password = "changed";
		gui.StartCoroutine(gui.SetScore("sp_1_1", 500));
		Until(() => server.users.Count == 2 && server.scores.Count > 0 && gui.GetComponent<Batch>().lista.Count == 0);
		Wait(30);
		NoErrors();
		// Single shows the score went out once, and under the new user rather than the old one.
		Assert.Equal(server.users[1].key, server.scores.Single().player);
	}

	[Fact]
	public void PlatformAdIsShownInTheMenusCrossAdWindow() {
		GameSetup setup = NewGameSetup();
		NewCamera();
		PlatformGUI gui = LoggedIn();
		MainMenuFrontEndScript menu = new GameObject("Menu").AddComponent<MainMenuFrontEndScript>();
		// Every public Button3D, GameObject and TextMesh field of the menu is filled with a fresh
		// object, so the menu runs without a scene file.
		foreach(FieldInfo f in typeof(MainMenuFrontEndScript).GetFields()) {
			if(f.FieldType == typeof(Button3D)) f.SetValue(menu, NewButton(f.Name, 0, 20));
			if(f.FieldType == typeof(GameObject)) f.SetValue(menu, new GameObject(f.Name));
			if(f.FieldType == typeof(TextMesh)) f.SetValue(menu, new GameObject(f.Name).AddComponent<TextMesh>());
		}
		// The other buttons sit at height 20; moving the ad link alone to -2 means a click lands
		// only on it.
		menu.adLinkButton.transform.position = new Vector3(0, -2, 0);
		Frames(2);
		Assert.True(menu.crossAdWindow.active);
		Click(menu.adLinkButton);
		Frames(1);
		NoErrors();
		// Application.urlsOpened records the links opened; the ad's link must be among them.
		Assert.Contains("https://store.example/ad", Application.urlsOpened);
	}

	[Fact]
	public void WithoutAnAdAnOutdatedVersionGetsTheUpdateLink() {
		server.ad = null;
		server.minimalVersion = "1.0";
		server.getterAndroid = "https://store.example/game";
		PlatformGUI gui = NewPlatformGUI();
		// The wait requires a linkText entry and a fully opened box before the link button is
		// pressed.
		Until(() => TextBox.layout != null && TextBox.layout.ContainsKey("linkText") && TextBox.endCreatingBox);
		Press("Get the new version");
		NoErrors();
		Assert.Contains("https://store.example/game", Application.urlsOpened);
	}

	// ---- Cache and cipher ----

	[Fact]
	public void TheCacheReplacesAKeyPutAgain() {
		Cache.put("again", "1");
		Cache.put("again", "2");
		// A second put replaces the first value; null is the default passed to get for a missing
		// key.
		Assert.Equal("2", Cache.get("again", null));
	}

	[Fact]
	public void AesWithoutCompressionGivesBackTheTextAlone() {
		EncrypterAES aes = new EncrypterAES(256, false);
		// A round trip through encryptString and decryptString with compression off must return
		// the input unchanged.
		Assert.Equal("abc", aes.decryptString(aes.encryptString("abc")));
	}
}
