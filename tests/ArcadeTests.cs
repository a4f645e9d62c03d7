using System.Linq;
using System.Threading;
using PlatformStandIn;
using UnityEngine;
using Xunit;
using static BallScript.BallColor;

public class ArcadeTests : GameTest {
	/// <summary>
	/// The scene the running test built. Each test assigns it before reading parts through lv.Get
	/// or lv.parts.
	/// </summary>
	LevelScene.Level lv;

	// A click on the button, then frames until it takes clicks again.
	static void Tap(Button3D button) { Click(button); Frames(10); }

	// The n-th of the six colours that no random board holds.
	internal static BallScript.BallColor Odd(int n) { return (BallScript.BallColor) (6 + n % 6); }

	// Loads the cannon with a ball of the colour (worth tValue seconds) and fires it at the target ball.
	internal static BallScript Shot(CannonScript cannon, BallScript target, BallScript.BallColor color, int tValue = 0) {
		cannon.createBall(color, BallScript.BallType.REGULAR_BALL, 1, false, tValue);
		// Read before shootBall, because after the shot the cannon's ball field no longer names
		// this ball; the replay test expects it to be null once the recorded shot has flown.
		BallScript ball = cannon.ball.GetComponent<BallScript>();
		// The aim is the unit vector from the cannon's ball point to the target's centre. For
		// example, with equal z, an offset of (3, 4) gives (0.6, 0.8).
		cannon.shootBall((target.transform.position - cannon.ballPoint.position).normalized);
		// Returning the ball lets a caller aim its next shot at this one, as the time-attack tests
		// do to stack one chain of same-coloured balls.
		return Hit(ball);
	}

	// A flying ball: it flies until it stops (attached, dropped or gone), then the time to settle.
	internal static BallScript Hit(BallScript ball) {
		// At most 400 frames of 0.01 s each, so a ball that never stops gives up after 4 s of game
		// time instead of hanging the test.
		for(int i = 0; i < 400 && ball.isMoving && !ball.isInstanceDead; i++) Engine.Frame(0.01f);
		// These frames run however the flight ended, so pops, drops, sent balls and ceiling moves
		// can finish before the caller asserts.
		Frames(30);
		return ball;
	}

	[Fact]
	public void CustomLevelWrapsBallsAndColoursAndPlayLoadsTheModeChosenInTheMenu() {
		GameSetup setup = NewGameSetup();
		NewCamera();
		CustomLevelScript panel = new GameObject("CustomLevel").AddComponent<CustomLevelScript>();
		panel.BallsLeftButton = NewButton("BallsLeft", -3, 2);
		panel.BallsRightButton = NewButton("BallsRight", 3, 2);
		panel.ColorsLeftButton = NewButton("ColorsLeft", -3, 0);
		panel.ColorsRightButton = NewButton("ColorsRight", 3, 0);
		panel.PlayButton = NewButton("Play", 0, -3);
		panel.BackButton = NewButton("Back", 0, -5);
		panel.titleText = new GameObject("Title").AddComponent<TextMesh>();
		panel.ballsText = new GameObject("Balls").AddComponent<TextMesh>();
		panel.colorsText = new GameObject("Colors").AddComponent<TextMesh>();
		panel.mainMenu = new GameObject("MainMenu") { active = false }.AddComponent<MainMenuFrontEndScript>();
		// Play is expected to load whichever mode the main menu has current; the test checks this
		// below through sceneToLoadName.
		panel.mainMenu.currentModeName = "SPTimeAttackModeScene";
		Frames(1);
		// Balls start at 10, and one Left wraps from there round to 14.
		Assert.Equal("10", panel.ballsText.text);
		Tap(panel.BallsLeftButton);
		Tap(panel.ColorsLeftButton);
		Assert.Equal("14", panel.ballsText.text);
		Assert.Equal("12", panel.colorsText.text);
		// After one Left the colours show 12, and two Rights then give 7, so the first Right from
		// 12 wraps round to 6.
		Tap(panel.ColorsRightButton);
		Tap(panel.ColorsRightButton);
		Assert.Equal("7", panel.colorsText.text);
		// Set to true here, so the assertion below shows that Play itself clears story mode.
		setup.isStoryMode = true;
		Click(panel.PlayButton);
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("SPTimeAttackModeScene", setup.sceneToLoadName);
		// The balls value becomes matrixWidth and the colours value becomes numBallColors.
		Assert.True(setup.matrixWidth == 14 && setup.numBallColors == 7 && !setup.isStoryMode);
		NoErrors();
	}

	[Fact]
	public void SurvivalLowersTheCeilingEveryEightShotsAndEndsOnTheDefeatLineKeepingTheBestTime() {
		lv = ArcadeScene.Single<SurvivalModeStateScript>(typeof(CeilDiscreteSurvivalScript), "ceil");
		Frames(80);
		MatrixScript m = lv.Get<MatrixScript>("matrix");
		Assert.Equal(5, m.getMatrixNumLines());
		Assert.True(m.getMatrixBallColorList().All(c => (int) c < 6));
		BallScript top = m.getMatrixBall(0, 0).GetComponent<BallScript>();
		// Odd(i) for i = 0 to 6 gives 6, 7, ..., 11, 6. The repeated colour goes to columns 0 and
		// 6, far apart, so the seven shots make no same-coloured group.
		for(int i = 0; i < 7; i++) Shot(lv.cannon, m.getMatrixBall(i, 4).GetComponent<BallScript>(), Odd(i));
		Assert.Equal(0, top.iy);
		Shot(lv.cannon, m.getMatrixBall(7, 4).GetComponent<BallScript>(), Odd(7));
		// The eighth shot lowers the rows by two. The shots hang on row 5, under the five start
		// rows (0 to 4), so they now sit on row 7, where ArcadeScene puts the defeat line, and the
		// game is lost.
		Assert.Equal(2, top.iy);
		Frames(31);
		int time = lv.Get<Text3D>("hudTime").time;
		Assert.True(time > 3);
		// The best survival time is stored under the board's balls and colours; 10_6 here, the 6
		// being the colours ArcadeScene sets.
		Assert.Equal(time, (int) lv.setup.survivalInfo["10_6"]);
		Assert.Equal("youLose", lv.parts["levelClear"].renderer.material.mainTexture.name);
		Assert.False(lv.cannon.GetComponent<CannonControlScript>().enabled);
		Assert.Equal("MainSceneFrontEnd", NextScene());
		NoErrors();
	}

	[Fact]
	public void TimeAttackAddsLinesBelowSevenRaisesTheCeilingAddsThePoppedTimeAndEndsWhenTheClockRunsOut() {
		lv = ArcadeScene.Single<SPTimeAttackModeStateScript>(typeof(CeilTimeAttackScript), "P1Ceil");
		lv.setup.timeAttackInitTime = 40;
		Frames(80);
		MatrixScript m = lv.Get<MatrixScript>("matrix");
		Text3D clock = lv.Get<Text3D>("hudTime");
		Assert.Equal(6, m.getMatrixNumLines());
		Assert.Equal(39, clock.time);
		float y = m.transform.position.y;
		// The target (4, 5) is in the bottom of the six start rows (0 to 5), so the shot hangs
		// below it and makes a seventh row.
		BallScript ball = Shot(lv.cannon, m.getMatrixBall(4, 5).GetComponent<BallScript>(), Odd(0), 1);
		Assert.Equal(7, m.getMatrixNumLines());
		// Each shot aims at the ball the previous one left, so the Odd(0) balls stack into one
		// chain below the board.
		for(int i = 0; i < 3; i++) ball = Shot(lv.cannon, ball, Odd(0), 1);
		Assert.True(m.transform.position.y > y);
		int left = clock.time;
		Shot(lv.cannon, ball, Odd(0), 1);
		Assert.Equal(8, m.getMatrixNumLines());
		// The five Odd(0) balls, worth 1 s each, form one same-coloured group when the fifth
		// lands. The range allows for the clock running during that shot's flight and settling.
		Assert.InRange(clock.time, left + 3, left + 4);
		// Running left + 4 seconds covers at least what the clock shows after the pop, so it
		// reaches 0 and the game ends.
		Engine.Run(left + 4);
		Assert.Equal(0, clock.time);
		Assert.Equal("youLose", lv.parts["levelClear"].renderer.material.mainTexture.name);
		Assert.Equal("MainSceneFrontEnd", NextScene());
		Assert.Equal(50, lv.setup.GetComponent<Settings>().StatList[3].Value);
		Assert.Equal(0, (int) lv.setup.timeAttackInfo["10_6"]);
		NoErrors();
	}

	[Fact]
	public void SurvivalOverKeepsABetterStoredTime() {
		lv = ArcadeScene.Single<SurvivalModeStateScript>(typeof(CeilDiscreteSurvivalScript), "ceil");
		Frames(80);
		// This stored time is far above the few seconds this run has lasted, so gameOver must keep
		// it.
		lv.setup.survivalInfo["10_6"] = 999;
		lv.state.gameOver(lv.Get<MatrixScript>("matrix"));
		Assert.Equal(999, (int) lv.setup.survivalInfo["10_6"]);
	}

	// A replay's recorded times count the time played: the shot recorded at 2 s flies 2 s after the goal panel closes.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void SurvivalAndTimeAttackReplaysFireTheRecordedShotAtItsTimeOfPlay(bool survival) {
		TextAsset replay = (TextAsset) Resources.Load("Data/Replays/Arcade10_6");
		if(survival) {
			lv = ArcadeScene.Single<SurvivalModeStateScript>(typeof(CeilDiscreteSurvivalScript), "ceil");
			SurvivalModeStateScript state = (SurvivalModeStateScript) lv.state;
			(state.isDataDriven, state.XmlGameData) = (true, replay);
		} else {
			lv = ArcadeScene.Single<SPTimeAttackModeStateScript>(typeof(CeilTimeAttackScript), "P1Ceil");
			SPTimeAttackModeStateScript state = (SPTimeAttackModeStateScript) lv.state;
			(state.isDataDriven, state.XmlGameData, lv.setup.timeAttackInitTime) = (true, replay, 40);
		}
		Frames(80);
		// Ten balls and a red ball loaded are what the replay sets up; the random boards of the
		// other tests start with five or six rows.
		Assert.Equal(10, lv.Get<MatrixScript>("matrix").getMatrixBallCount());
		Assert.True(lv.cannon.ball != null && lv.cannon.ballColor == EYE_RED);
		Frames(70);
		Assert.Null(lv.cannon.ball);
		NoErrors();
	}

	[Fact]
	public void TugOfWarShotsPullTheBarTheClockAddsLinesToBothAndTheBoardPulledOntoItsLineLoses() {
		lv = ArcadeScene.Duel<TugOfWarModeStateScript>("", typeof(CeilTugOfWarScript));
		TugOfWarModeStateScript tug = (TugOfWarModeStateScript) lv.state;
		tug.newLineTime = 10;
		// P2 plays upside down: its board hangs upward from the bar toward its defeat line and its cannon above.
		lv.parts["P2Ceil"].transform.Rotate(0, 0, 180);
		lv.parts["P2Cannon"].transform.position += new Vector3(0, 30, 0);
		lv.Get<MatrixScript>("P2Matrix").isFliped = true;
		// Reflects the line through the ceiling's height of 8, so y becomes 16 - y; a line d below
		// 8 ends up d above it.
		lv.parts["P2DefeatLine"].transform.position += new Vector3(0, 2 * (8 - lv.parts["P2DefeatLine"].transform.position.y), 0);
		Frames(80);
		MatrixScript m1 = lv.Get<MatrixScript>("P1Matrix"), m2 = lv.Get<MatrixScript>("P2Matrix");
		Assert.True(m1.matrixWidth == 12 && m2.getMatrixNumLines() == 3);
		// One P1 shot pulls the bar up to 0.25, and P2's ceiling moves with it from 8 to 8.25.
		// P2's answering shot brings the bar back to 0.
		Shot(lv.cannon, m1.getMatrixBall(5, 2).GetComponent<BallScript>(), Odd(0));
		Assert.Equal(0.25f, tug.tugBar.position.y);
		Assert.Equal(8.25f, lv.parts["P2Ceil"].transform.position.y);
		Shot(lv.Get<CannonScript>("P2Cannon"), m2.getMatrixBall(5, 2).GetComponent<BallScript>(), Odd(0));
		Assert.Equal(0f, tug.tugBar.position.y);
		Shot(lv.cannon, m1.getMatrixBall(7, 2).GetComponent<BallScript>(), Odd(0));
		Assert.Equal(4, m1.getMatrixNumLines());
		// Waits up to 400 frames for the lines added every newLineTime to bring P2 to 8 rows. P1
		// is expected at 8 rows too, so the clock added lines to both boards.
		for(int i = 0; i < 400 && m2.getMatrixNumLines() < 8; i++) Frames(1);
		Assert.True(m1.getMatrixNumLines() == 8 && lv.Get<Text3D>("P2HUDTime").time == 10);
		// Both boards hold 8 rows, but P1 has shot once more than P2 at the bar, and the asserts
		// expect P2's board to be the one that lost.
		Frames(30);
		Assert.Equal("P1Wins", lv.parts["P1GameEndText"].renderer.material.mainTexture.name);
		Assert.Equal("youLose", lv.parts["P2GameEndText"].renderer.material.mainTexture.name);
		// The result panels open some time after the end text; the tests allow 160 frames for
		// them.
		Frames(160);
		GUILevelCompleteScript done = lv.Get<GUILevelCompleteScript>("P1GuiLevelComplete");
		Assert.True(done.gameObject.active && lv.parts["P2GuiLevelComplete"].active);
		Click(done.exitCrossButton);
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("MainSceneFrontEnd", lv.setup.sceneToLoadName);
		NoErrors();
	}

	// The menu's level select for local or online play, on its first entry.
	static LevelSelectScript LevelSelect(bool local) {
		NewCamera();
		LevelSelectScript select = new GameObject("LevelSelect").AddComponent<LevelSelectScript>();
		select.LeftButton = NewButton("Left", -3, 0);
		select.RightButton = NewButton("Right", 3, 0);
		select.PlayButton = NewButton("Play", 0, -3);
		select.BackButton = NewButton("Back", 0, -5);
		select.levelText = new GameObject("LevelText").AddComponent<TextMesh>();
		select.levelPreview = new GameObject("Preview").AddComponent<GUILevelPreviewScript>();
		select.levelPreview.ballPreviewPrefab = Engine.AsPrefab(new GameObject("PreviewBall"));
		select.mainMenu = new GameObject("MainMenu") { active = false }.AddComponent<MainMenuFrontEndScript>();
		select.mainMenu.isLocal = local;
		Frames(1);
		return select;
	}

	[Theory]
	[InlineData(true, "MPClassicModeScene")]
	[InlineData(false, "MP3GClassicModeScene")]
	public void LevelSelectPreviewsTheMatrixWrapsTheListAndPlaysTheLevelLocallyOrOnline(bool local, string scene) {
		GameSetup setup = NewGameSetup();
		LevelSelectScript select = LevelSelect(local);
		Assert.Equal("1-01", select.levelText.text);
		Assert.Equal(5, select.levelPreview.ballPool.Count(b => b.active));
		// Left from the first entry wraps round to the last, 10-08.
		Tap(select.LeftButton);
		Assert.Equal("10-08", select.levelText.text);
		GameObject[] shown = select.levelPreview.ballPool.Where(b => b.active).ToArray();
		Assert.Equal(3, shown.Length);
		Assert.Equal("ball_3", shown[0].renderer.material.mainTexture.name);
		// The preview lays the balls out left to right, so the first active ball in the pool is
		// the leftmost.
		Assert.True(shown[0].transform.position.x < shown[1].transform.position.x);
		Click(select.PlayButton);
		Assert.Equal("LoadingScene", NextScene());
		// The shown name 10-08 becomes level_1008, without its dash.
		Assert.Equal("level_1008", setup.currentLevelName);
		Assert.Equal(scene, setup.sceneToLoadName);
		NoErrors();
	}

	[Fact]
	public void EveryLevelOfTheSelectShowsItsPreviewAndPlayStartsItInTheClassicDuelOnBothBoards() {
		NewGameSetup();
		LevelSelectScript select = LevelSelect(true);
		var seen = new System.Collections.Generic.List<string>();
		do {
			// The entry's name is the failure message, so a level with an empty preview is named
			// when this fails.
			Assert.True(select.levelPreview.ballPool.Any(b => b.active), select.levelText.text);
			seen.Add(select.levelText.text);
			Tap(select.RightButton);
		} while(select.levelText.text != "1-01" && seen.Count < 60);
		NoErrors();
		Assert.Equal(56, seen.Distinct().Count());
		// The first, a middle and the last entry: Play, then the scene asked for, built on the level Play chose.
		foreach(string entry in new[] { "1-01", "5-05", "10-08" }) {
			// Each entry starts from Engine.Reset and builds its own GameSetup, select and duel.
			Engine.Reset();
			GameSetup setup = NewGameSetup();
			select = LevelSelect(true);
			// 10-08 is one Left from the start, as the test above shows. The other entries are
			// reached with Right, within 56 taps.
			for(int n = 0; n < 56 && select.levelText.text != entry; n++) Tap(entry == "10-08" ? select.LeftButton : select.RightButton);
			Click(select.PlayButton);
			Assert.Equal("LoadingScene", NextScene());
			Assert.Equal("MPClassicModeScene", setup.sceneToLoadName);
			// The duel is built on whatever level Play stored, so a level that won't load fails
			// here.
			lv = ArcadeScene.Duel<MPClassicModeStateScript>(setup.currentLevelName);
			MPClassicModeStateScript duel = (MPClassicModeStateScript) lv.state;
			Frames(80);
			MatrixScript m1 = duel.P1MatrixList.Single(), m2 = duel.P2MatrixList.Single();
			Assert.True(m1.getMatrixBallCount() > 0 && m2.getMatrixBallCount() == m1.getMatrixBallCount(), entry);
			Assert.Contains(lv.cannon.ball.GetComponent<BallScript>().color, m1.getMatrixBallColorList());
			NoErrors();
		}
	}

	[Fact]
	public void ClassicDuelSendsOnesDroppedBallsToTheOtherBoardAndTheFirstToClearWins() {
		lv = ArcadeScene.Duel<MPClassicModeStateScript>("level_11");
		MPClassicModeStateScript duel = (MPClassicModeStateScript) lv.state;
		Frames(80);
		MatrixScript m1 = duel.P1MatrixList[0], m2 = duel.P2MatrixList[0];
		Assert.True(m1.transform.position.x == -7.75f && m2.transform.position.x == 7.75f);
		Assert.True(m1.getMatrixBallCount() == 9 && m2.getMatrixBallCount() == 9);
		Shot(lv.cannon, m1.getMatrixBall(3, 0).GetComponent<BallScript>(), EYE_YELLOW);
		Assert.Equal(2, duel.P1Combo.multiplier);
		// P1's yellow shot sets a combo multiplier of 2, and the one ball it makes fall, a blue
		// one, waits in P2's list to be sent over.
		Assert.Equal(EYE_BLUE, duel.P2DroppedToMatrixBallList.Single().color);
		Shot(lv.Get<CannonScript>("P2Cannon"), m2.getMatrixBall(9, 0).GetComponent<BallScript>(), Odd(0));
		// 9 balls, plus P2's own shot, plus the blue ball sent over, make 11, and the waiting list
		// is empty again.
		Assert.Equal(11, m2.getMatrixBallCount());
		Assert.Empty(duel.P2DroppedToMatrixBallList);
		Shot(lv.cannon, m1.getMatrixBall(6, 0).GetComponent<BallScript>(), EYE_RED);
		Assert.True(m1.isEmpty());
		Assert.Equal("P1Wins", lv.parts["P1GameEndText"].renderer.material.mainTexture.name);
		Assert.Equal("youLose", lv.parts["P2GameEndText"].renderer.material.mainTexture.name);
		Frames(160);
		GUILevelCompleteScript done = lv.Get<GUILevelCompleteScript>("P1GuiLevelComplete");
		Assert.True(done.gameObject.active && lv.parts["P2GuiLevelComplete"].active);
		Assert.Equal(20, done.droppedBalls.time);
		Assert.Equal(0, lv.Get<GUILevelCompleteScript>("P2GuiLevelComplete").poppedBalls.time);
		Click(done.exitTickButton);
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("MainSceneFrontEnd", lv.setup.sceneToLoadName);
		NoErrors();
	}

	[Fact]
	public void ClassicDuelRestsEveryBallAfterAShotAndEndsOnceWhenBothBoardsClearWithItsClockStopped() {
		lv = ArcadeScene.Duel<MPClassicModeStateScript>("level_11");
		MPClassicModeStateScript duel = (MPClassicModeStateScript) lv.state;
		Frames(80);
		MatrixScript m1 = duel.P1MatrixList[0], m2 = duel.P2MatrixList[0];
		CannonScript p2 = lv.Get<CannonScript>("P2Cannon");
		// A ball that stays on the board leaves every ball of it back on the inactive layer.
		Shot(lv.cannon, m1.getMatrixBall(9, 0).GetComponent<BallScript>(), Odd(0));
		// The odd shot stays on the board: 9 + 1 = 10.
		Assert.Equal(10, m1.getMatrixBallCount());
		Assert.DoesNotContain(m1.getMatrixBallList(), b => b.layer == LayerMask.NameToLayer("Ball"));
		Shot(p2, m2.getMatrixBall(3, 0).GetComponent<BallScript>(), EYE_YELLOW);
		Shot(lv.cannon, m1.getMatrixBall(3, 0).GetComponent<BallScript>(), EYE_YELLOW);
		// Each board is one red shot from clear: both shots fly at once, and the first board cleared wins.
		foreach(CannonScript cannon in new[] { lv.cannon, p2 }) {
			BallScript target = (cannon == p2 ? m2 : m1).getMatrixBall(6, 0).GetComponent<BallScript>();
			cannon.createBall(EYE_RED, BallScript.BallType.REGULAR_BALL, 1, false, 0);
			cannon.shootBall((target.transform.position - cannon.ballPoint.position).normalized);
		}
		Renderer end1 = lv.parts["P1GameEndText"].renderer;
		// Steps in 0.01 s frames so the first end is caught close to when it happens. The clock
		// read there must equal the time bonus shown 160 frames later, so the clock stopped at the
		// end.
		for(int i = 0; i < 400 && end1.material.mainTexture == null; i++) Engine.Frame(0.01f);
		string result = end1.material.mainTexture.name;
		int time = lv.Get<Text3D>("P1HUDTime").time;
		Frames(160);
		Assert.True(m1.isEmpty() && m2.isEmpty());
		// The end text is unchanged after the second board clears too, so the game ended only
		// once.
		Assert.Equal(result, end1.material.mainTexture.name);
		Assert.Equal("x" + time, lv.Get<GUILevelCompleteScript>("P1GuiLevelComplete").timeBonus.text.text);
		NoErrors();
	}

	[Fact]
	public void SurvivalDuelLowersEachCeilingByItsOwnShotsAndTheFirstBoardOnItsLineLoses() {
		lv = ArcadeScene.Duel<MPSurvivalModeStateScript>("", typeof(CeilDiscreteSurvivalScript));
		Frames(80);
		MatrixScript m1 = lv.Get<MatrixScript>("P1Matrix"), m2 = lv.Get<MatrixScript>("P2Matrix");
		Assert.True(m1.getMatrixNumLines() == 5 && m2.getMatrixNumLines() == 5);
		// Each side draws its own random board, so their five-row colour strings differ.
		Assert.NotEqual(OnlineArcadeTests.Board(m1), OnlineArcadeTests.Board(m2));
		BallScript top1 = m1.getMatrixBall(0, 0).GetComponent<BallScript>(), top2 = m2.getMatrixBall(0, 0).GetComponent<BallScript>();
		for(int i = 0; i < 8; i++) Shot(lv.cannon, m1.getMatrixBall(i, 4).GetComponent<BallScript>(), Odd(i));
		// Only P1's ceiling moved, since P1 fired all eight shots and P2 none.
		Assert.True(top1.iy == 2 && top2.iy == 0);
		Frames(30);
		int time = lv.Get<Text3D>("P2HUDTime").time;
		Assert.Equal("youLose", lv.parts["P1GameEndText"].renderer.material.mainTexture.name);
		Assert.Equal("P2Wins", lv.parts["P2GameEndText"].renderer.material.mainTexture.name);
		GUILevelCompleteScript done = lv.Get<GUILevelCompleteScript>("P2GuiLevelComplete");
		// Waits up to 160 frames for P2's result panel, then expects P1's to be open as well.
		for(int i = 0; i < 160 && !done.gameObject.active; i++) Frames(1);
		Assert.True(done.gameObject.active && lv.parts["P1GuiLevelComplete"].active);
		Assert.Equal("x" + time, done.timeBonus.text.text);
		Click(lv.Get<GUILevelCompleteScript>("P1GuiLevelComplete").exitCrossButton);
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("MainSceneFrontEnd", lv.setup.sceneToLoadName);
		NoErrors();
	}

	[Fact]
	public void TimeAttackDuelAddsPoppedTimeToItsPlayerAndTheClockRunningOutFirstLoses() {
		lv = ArcadeScene.Duel<MPTimeAttackModeStateScript>("", typeof(CeilTimeAttackScript));
		((MPTimeAttackModeStateScript) lv.state).initialTime = 20;
		Frames(80);
		MatrixScript m1 = lv.Get<MatrixScript>("P1Matrix");
		Text3D clock1 = lv.Get<Text3D>("P1HUDTime"), clock2 = lv.Get<Text3D>("P2HUDTime");
		// The shot hangs under row 5, giving P1 seven rows, while P2's board keeps its six.
		BallScript ball = Shot(lv.cannon, m1.getMatrixBall(4, 5).GetComponent<BallScript>(), Odd(0), 1);
		Assert.True(m1.getMatrixNumLines() == 7 && lv.Get<MatrixScript>("P2Matrix").getMatrixNumLines() == 6);
		for(int i = 0; i < 4; i++) ball = Shot(lv.cannon, ball, Odd(0), 1);
		// Both clocks started at 20 and ran together, so P1's lead is the time its popped balls
		// were worth.
		Assert.InRange(clock1.time - clock2.time, 4, 5);
		// Runs one second past P2's remaining time, so P2's clock runs out while P1's, 4 or 5 s
		// ahead, has not.
		Engine.Run(clock2.time + 1);
		Assert.Equal(0, clock2.time);
		Assert.Equal("P1Wins", lv.parts["P1GameEndText"].renderer.material.mainTexture.name);
		int left = clock1.time;
		Frames(160);
		GUILevelCompleteScript done = lv.Get<GUILevelCompleteScript>("P1GuiLevelComplete");
		Assert.Equal(50, done.poppedBalls.time);
		// The total is the popped score times P1's remaining seconds; for example, 50 × 12 s left
		// gives 600.
		Assert.Equal(50 * left, done.totalScore.time);
		NoErrors();
	}
}

/// <summary>The online modes against a recorded game from the platform stand-in, as the logged-in MainGUI fetches it.</summary>
public class OnlineArcadeTests : PlatformScene {
	LevelScene.Level lv;

	PlatformGUI gui;

	void LogIn() {
		gui = NewPlatformGUI();
		Until(() => gui.getted_User);
	}

	// The mode's scene, run in step with the server until the mode has its recorded game (it gives up after 5 s of
	// game time).
	void Play<T>(string level, System.Type ceil = null, System.Action<T> set = null) where T : GameStateScript {
		lv = ArcadeScene.Duel<T>(level, ceil);
		set?.Invoke((T) lv.state);
		Frames(1);
		// Each step sleeps 20 ms of real time so that WWW's HTTP tasks can complete, then advances
		// 1/30 s; 150 steps make 5 s of game time.
		for(int i = 0; i < 150 && gui.lastMatch == ""; i++) {
			Thread.Sleep(20);
			Engine.Frame(1f / 30f);
		}
	}

	void Rival(string type, string match) {
		// Adds the rival's account and its recorded game of this type to server.bots. An upload by
		// the player later appears as a second entry, which is why the tests wait for Count == 2.
		server.users.Add(new PlatformServer.User { key = "rival", password = "p", nick = "Rival" });
		server.bots.Add(new PlatformServer.Bot { type = type, player = "rival", match = match });
	}

	[Fact]
	public void ClassicReplaysTheRecordedGameAsP2AndTheWinnerUploadsTheirs() {
		Rival("SinglePlayer_level_11", ((TextAsset) Resources.Load("Data/Replays/SinglePlayer_level_11")).text);
		LogIn();
		Play<MP3GClassicModeStateScript>("level_11");
		MP3GClassicModeStateScript duel = (MP3GClassicModeStateScript) lv.state;
		CannonScript p2 = lv.Get<CannonScript>("P2Cannon");
		Until(() => p2.ball != null);
		BallScript shot = p2.ball.GetComponent<BallScript>();
		Assert.False(lv.parts["matchMaking"].active);
		// The replay fills P2's side: yellow is loaded and red is next in P2's preview.
		Assert.True(shot.color == EYE_YELLOW && lv.Get<PreviewScript>("P2Preview").ballColor == EYE_RED);
		Until(() => shot.isMoving);
		// The stub's Vector2 == allows a tiny difference, so the replayed direction only needs to
		// be close to (0.6, 0.8).
		Assert.Equal(new Vector2(0.6f, 0.8f), shot.direction);
		MatrixScript m1 = duel.P1MatrixList[0];
		// P1 clears level_11 with the two shots of the classic duel test: yellow at (3, 0), then
		// red at (6, 0).
		ArcadeTests.Shot(lv.cannon, m1.getMatrixBall(3, 0).GetComponent<BallScript>(), EYE_YELLOW);
		ArcadeTests.Shot(lv.cannon, m1.getMatrixBall(6, 0).GetComponent<BallScript>(), EYE_RED);
		Assert.Equal("P1Wins", lv.parts["P1GameEndText"].renderer.material.mainTexture.name);
		Until(() => server.bots.Count == 2);
		// The winner's upload carries the game type and, as its skill, P1's HUD time at the end.
		Assert.Equal(("SinglePlayer_level_11", lv.Get<Text3D>("P1HUDTime").time), (server.bots[1].type, (int) server.bots[1].skill));
		Frames(160);
		Assert.True(lv.parts["P1GuiLevelComplete"].active);
		NoErrors();
	}

	// P2's recorded game, uploaded as the single-player modes do: a first row with four yellows in the middle, then the actions.
	void Record(string type, params ActionNode[] actions) {
		SerializeGameScript rec = new GameObject("Recorder").AddComponent<SerializeGameScript>();
		BallInfo[,] row = new BallInfo[10, 1];
		// Outside the yellow columns 2 to 5, colours alternate with the column: ix 0, 6 and 8 get
		// colour 1, and ix 1, 7 and 9 get colour 2.
		for(int ix = 0; ix < 10; ix++) row[ix, 0] = new BallInfo(ix >= 2 && ix <= 5 ? EYE_YELLOW : (BallScript.BallColor) (1 + ix % 2), BallScript.BallType.REGULAR_BALL, 1, false, 0);
		rec.addInitialMatrix(row);
		foreach(ActionNode action in actions) rec.addNewAction(action);
		// Uploads the recording under the type, then waits until the server lists it, so that Play
		// can find it.
		rec.saveData(gui, type, 0);
		Until(() => server.bots.Count == 1);
	}

	// The colours of a board's first five rows, cell by cell.
	internal static string Board(MatrixScript m) {
		// Cell i is column i % 10 on row i / 10, so i = 23 is (3, 2). An empty cell gives null,
		// which Join writes as an empty string.
		return string.Join(",", Enumerable.Range(0, 50).Select(i => m.getMatrixBall(i % 10, i / 10)?.GetComponent<BallScript>().color));
	}

	// The next ball flying on P2's side.
	BallScript P2Shot() {
		BallScript shot = null;
		// P2's side sits 20 units to the right, so x > 10 keeps P1's balls out of the search.
		Until(() => (shot = GameObject.FindGameObjectsWithTag("Ball").Select(b => b.GetComponent<BallScript>()).FirstOrDefault(b => b.isMoving && b.transform.position.x > 10)) != null);
		return shot;
	}

	[Fact]
	public void SurvivalPlaysTheRecordedBoardAndShotsAsP2BothScoresCountAndTheWinnerUploadsTheirGame() {
		LogIn();
		// A yellow shot straight up at 0.5 s, then four new lines from 20 s.
		Record("Survival10_6", new[] { new ActionNode(ActionNodeType.CANNON_BALL) { color = EYE_YELLOW },
			new ActionNode(ActionNodeType.CANNON_SHOT) { time = 0.5f, direction = new Vector2(0, 1) } }.Concat(Enumerable.Range(20, 4).Select(t =>
			new ActionNode(ActionNodeType.NEW_LINE) { time = t, matrixInfo = Enumerable.Range(0, 19).Select(i =>
				new BallInfo { ix = i % 10, iy = i / 10, color = (BallScript.BallColor) (3 + i % 3), comboMultiplier = 1 }).ToArray() })).ToArray());
		Play<MP3GSurvivalModeStateScript_s>("", typeof(CeilDiscreteSurvivalScript));
		MatrixScript m1 = lv.Get<MatrixScript>("P1Matrix"), m2 = lv.Get<MatrixScript>("P2Matrix");
		CannonScript p2 = lv.Get<CannonScript>("P2Cannon");
		Until(() => p2.ball != null);
		// P2's board is the recording's single first row of ten balls.
		Assert.Equal(10, m2.getMatrixBallCount());
		// P1's starting board, taken before any shot, to compare with P2's board in the next game.
		string board = Board(m1);
		BallScript shot = p2.ball.GetComponent<BallScript>();
		Until(() => shot.isMoving);
		ArcadeTests.Hit(shot);
		// The recorded yellow shot joins the four yellows in the middle: 10 + 1 - 5 = 6.
		Assert.Equal(6, m2.getMatrixBallCount());
		// The shots aim at row 4 from column 4 down to 0, and each direction is kept to compare
		// with the replay in the next game.
		Vector2[] aims = Enumerable.Range(0, 5).Select(i => ArcadeTests.Shot(lv.cannon, m1.getMatrixBall(4 - i, 4).GetComponent<BallScript>(), ArcadeTests.Odd(0)).direction).ToArray();
		Assert.Equal(48, m1.getMatrixBallCount());
		Frames(30);
		Assert.Equal("50", lv.Get<TextMesh>("P1Score").text);
		Assert.Equal("50", lv.Get<TextMesh>("P2Score").text);
		// Each recorded NEW_LINE holds two rows (i / 10 is 0 or 1 for its 19 balls), so the four
		// of them, from 20 to 23 s, bring the one-row board to 1 + 4 × 2 = 9 rows.
		Until(() => m2.getMatrixNumLines() == 9);
		Frames(30);
		Assert.Equal("P1Wins", lv.parts["P1GameEndText"].renderer.material.mainTexture.name);
		Until(() => server.bots.Count == 2);
		Assert.Equal("Survival10_6", server.bots[1].type);
		Frames(160);
		Assert.Equal(50, lv.Get<GUILevelCompleteScript>("P1GuiLevelComplete").poppedBalls.time);
		NoErrors();
		// The next online survival game gets P1's upload: P1's starting board and shots, not the rival's, as its P2.
		server.bots.RemoveAt(0);
		NewRun();
		LogIn();
		Play<MP3GSurvivalModeStateScript_s>("", typeof(CeilDiscreteSurvivalScript));
		m2 = lv.Get<MatrixScript>("P2Matrix");
		Until(() => lv.Get<CannonScript>("P2Cannon").ball != null);
		// The new P2 starts from P1's starting board of the first game.
		Assert.Equal(board, Board(m2));
		foreach(Vector2 aim in aims) {
			shot = P2Shot();
			// Each replayed shot has P1's colour and aim, in the order P1 fired them.
			Assert.Equal((ArcadeTests.Odd(0), aim), (shot.color, shot.direction));
			ArcadeTests.Hit(shot);
		}
		NoErrors();
	}

	[Fact]
	public void TimeAttackAddsPoppedTimeToP1AndTheRecordedPlayersClockRunsOutFirst() {
		LogIn();
		// A recording with only its first row and no recorded shots, so P2's clock just runs down.
		Record("TimeAttack10_6");
		Play<MP3GTimeAttackModeStateScript>("", typeof(CeilTimeAttackScript), state => state.initialTime = 20);
		Until(() => lv.cannon.ball != null);
		Assert.Equal(10, lv.Get<MatrixScript>("P2Matrix").getMatrixBallCount());
		MatrixScript m1 = lv.Get<MatrixScript>("P1Matrix");
		BallScript ball = m1.getMatrixBall(4, 5).GetComponent<BallScript>();
		for(int i = 0; i < 5; i++) ball = ArcadeTests.Shot(lv.cannon, ball, ArcadeTests.Odd(0), 1);
		Text3D clock1 = lv.Get<Text3D>("P1HUDTime"), clock2 = lv.Get<Text3D>("P2HUDTime");
		Assert.InRange(clock1.time - clock2.time, 4, 5);
		// P1 leads by 4 to 5 s, so running one second past P2's clock ends P2's time first.
		Engine.Run(clock2.time + 1);
		Assert.Equal("P1Wins", lv.parts["P1GameEndText"].renderer.material.mainTexture.name);
		Assert.Equal("50", lv.Get<TextMesh>("P1Score").text);
		Until(() => server.bots.Count == 2);
		Assert.Equal("TimeAttack10_6", server.bots[1].type);
		// P2's 20 s ran out after 20 s of play: the upload's skill and the result panel's time.
		Assert.Equal(20, server.bots[1].skill);
		Frames(160);
		Assert.Equal("x20", lv.Get<GUILevelCompleteScript>("P1GuiLevelComplete").timeBonus.text.text);
		NoErrors();
	}

	[Fact]
	public void WithNoRecordedGameTheOnlineModeGoesToTheConnectionError() {
		LogIn();
		// Neither Record nor Rival is called, so the server holds no recorded game for the mode.
		Play<MP3GTimeAttackModeStateScript>("", typeof(CeilTimeAttackScript));
		Assert.Equal("ConnectionErrorScene", NextScene());
	}

	[Fact]
	public void SurvivalOverSubmitsTheScoreToTheLeaderboardOfItsBallsAndColours() {
		// Maps the mode's board key to a leaderboard id; _6 comes from the six colours ArcadeScene
		// sets.
		server.leaderboards["survival_10_6"] = "LB_SURVIVAL_10_6";
		LogIn();
		lv = ArcadeScene.Single<SurvivalModeStateScript>(typeof(CeilDiscreteSurvivalScript), "ceil");
		Frames(80);
		MatrixScript m = lv.Get<MatrixScript>("matrix");
		for(int i = 0; i < 8; i++) ArcadeTests.Shot(lv.cannon, m.getMatrixBall(i, 4).GetComponent<BallScript>(), ArcadeTests.Odd(i));
		Frames(30);
		// The score reaches the server over HTTP after the loss, so the test waits for it.
		Until(() => server.scores.Count == 1);
		Assert.Equal(("survival_10_6", server.users[0].key), (server.scores[0].leaderboard, server.scores[0].player));
		NoErrors();
	}
}
