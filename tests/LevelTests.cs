/*
 * Plays level_11 (and level_12 for the tutorial) in the scene that LevelScene builds, driving it
 * as a player would and checking the matrix, score, HUD, panels and the scene chosen next. Most
 * tests build the scene into lv, run frames until the cannon is live, then shoot with Shoot. Shoot
 * fixes the loaded colour with createBall, Fire turns a world point into a mouse click in screen
 * pixels, and frames run until the shot stops. Cell reads the matrix that the level loaded on the
 * first frame, so it is only valid after a frame has run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BallScript.BallColor;

public class LevelTests : GameTest {
	LevelScene.Level lv;
	/// <summary>
	/// The cast holds only because every test that builds a scene builds it with
	/// SinglePlayerModeStateScript.
	/// </summary>
	SinglePlayerModeStateScript state => (SinglePlayerModeStateScript) lv.state;
	/// <summary>
	/// The matrix of the first attach point; it exists only once the first frame has loaded the
	/// level.
	/// </summary>
	MatrixScript matrix => lv.Matrix();

	// The level scene, run past the 2.5 s goal banner.
	void Play() {
		lv = LevelScene.Build<SinglePlayerModeStateScript>("level_11");
		// Eighty frames is enough for the cannon control to be enabled; the first test shows it
		// still disabled at thirty frames and enabled at eighty.
		Frames(80);
	}

	/// <summary>
	/// Returns null for an empty cell, so a test can assert with Assert.Null that a ball popped or
	/// dropped.
	/// </summary>
	BallScript Cell(int ix, int iy) { GameObject b = matrix.getMatrixBall(ix, iy); return b == null ? null : b.GetComponent<BallScript>(); }

	// A tap (the mouse, which raises Fire1) at a world point.
	static void Fire(Vector3 p) {
		// World units per pixel: orthographicSize is half the visible height. For example, with
		// Screen.height 800 and size 10, unit is 0.025, so world (3, 5) becomes pixel (120 +
		// width/2, 200 + 400), since the camera is centred on (0, 0).
		float unit = 2f * Camera.main.orthographicSize / Screen.height;
		Input.Click(p.x / unit + Screen.width / 2f, p.y / unit + Screen.height / 2f);
		// One frame so the cannon reads the click and fires.
		Engine.Frame(0.01f);
	}

	// Loads the cannon with a colour and fires at the target ball; the shot flies until it touches the matrix.
	BallScript Shoot(BallScript.BallColor color, BallScript target, BallScript.BallType type = BallScript.BallType.REGULAR_BALL) {
		return Shoot(color, target.transform.position, type);
	}

	BallScript Shoot(BallScript.BallColor color, Vector3 at, BallScript.BallType type = BallScript.BallType.REGULAR_BALL) {
		// Replaces the randomly chosen loaded ball with a known colour and type, so the outcome
		// does not depend on chance.
		lv.cannon.createBall(color, type, 1, false, 0);
		BallScript shot = lv.cannon.ball.GetComponent<BallScript>();
		Fire(at);
		// The limit of 300 frames keeps a shot that never settles from hanging the test; the shot
		// is returned either way.
		for(int i = 0; i < 300 && shot.isMoving; i++) Engine.Frame(0.01f);
		return shot;
	}

	// Two shots clear level_11: yellow pops the yellows and drops the blue, red pops the reds.
	GUILevelCompleteScript ClearLevel() {
		Shoot(EYE_YELLOW, Cell(3, 0));
		// Lets the pops and drops of the first shot finish before the second shot.
		Frames(30);
		Shoot(EYE_RED, Cell(6, 0));
		Frames(100);
		return lv.Get<GUILevelCompleteScript>("guiLevelComplete");
	}

	// The matrix text is read into the balls and the width it holds as the level loads it.
	[Fact]
	public void LevelLoadsTheMatrixFileAndLoadsTheCannonAfterTheGoalBanner() {
		lv = LevelScene.Build<SinglePlayerModeStateScript>("level_11");
		// At thirty frames the goal banner is still up, so the cannon must not be usable yet.
		Frames(30);
		Assert.False(lv.cannon.GetComponent<CannonControlScript>().enabled);
		Assert.Equal("Clear all the balls", lv.Get<TextMesh>("guiLevelGoals").text);
		Assert.Equal(10, matrix.matrixWidth);
		Assert.Equal(9, matrix.getMatrixBallCount());
		Assert.Equal(EYE_YELLOW, Cell(3, 0).color);
		Assert.Equal(EYE_RED, Cell(9, 0).color);
		Assert.Equal(EYE_BLUE, Cell(0, 1).color);
		// Only the top row is marked final, as it hangs from the ceiling.
		Assert.True(Cell(0, 0).isFinal && !Cell(0, 1).isFinal);
		Frames(50);
		Assert.True(lv.cannon.GetComponent<CannonControlScript>().enabled);
		Assert.False(lv.parts["guiLevelGoals"].active);
		Assert.Contains(lv.cannon.ballColor, new[] { EYE_YELLOW, EYE_RED, EYE_BLUE });
		Assert.Contains(lv.preview.ballColor, new[] { EYE_YELLOW, EYE_RED, EYE_BLUE });
		NoErrors();
	}

	[Fact]
	public void ClickOnTheCannonFiresTheLoadedBallTowardTheClick() {
		Play();
		BallScript ball = lv.cannon.ball.GetComponent<BallScript>();
		Vector3 at = new Vector3(3, 5, 0);
		// The aim is measured from the ball point, not from the cannon object, which sits at y 2.
		Vector2 aim = (at - lv.cannon.ballPoint.position).normalized;
		Fire(at);
		Assert.True(ball.isMoving && !lv.cannon.canShoot);
		// A tolerance is used because the direction comes from normalising floats.
		Assert.True((ball.direction - aim).magnitude < 1e-4f);
		Assert.True(((Vector2) lv.cannon.GetComponent<CannonControlScript>().cannon.up - aim).magnitude < 1e-4f);
		Frames(10);
		Assert.True(ball.transform.position.x > 0.5f && ball.transform.position.y > -6f);
		NoErrors();
	}

	[Fact]
	public void AShotTurnsBackFromTheWallItTouches() {
		Play();
		BallScript ball = lv.cannon.ball.GetComponent<BallScript>();
		// Aims low and to the right, so the ball meets the right wall at x 5.5 soon after leaving
		// the cannon.
		Fire(new Vector3(5, -3, 0));
		Vector2 aim = ball.direction;
		Frames(25);
		// The bounce mirrors only the x component and keeps y as it was.
		Assert.Equal(new Vector2(-aim.x, aim.y), ball.direction);
		// The wall is 0.2 wide, so its inner face is at 5.4 and the ball must still be left of it.
		Assert.True(ball.isMoving && ball.transform.position.x < 5.4f);
		NoErrors();
	}

	[Fact]
	public void TheTimerFiresTheLoadedBallAlongTheBarrelAfterItsCount() {
		Play();
		BallScript ball = lv.cannon.ball.GetComponent<BallScript>();
		// Nothing is clicked, so the barrel still points straight up and the timer fires along (0,
		// 1).
		Frames(140);
		Assert.False(ball.isMoving);
		Frames(15);
		Assert.True(ball.isMoving);
		Assert.Equal(new Vector2(0, 1), ball.direction);
		NoErrors();
	}

	[Fact]
	public void AShotAttachesWhereItTouchesAndAMatchPopsScoresWithTheComboAndDropsTheHangingBalls() {
		Play();
		BallScript shot = Shoot(EYE_YELLOW, Cell(3, 0));
		Assert.Equal(shot.gameObject, matrix.getMatrixBall(shot.ix, shot.iy));
		Assert.Contains(Cell(3, 0).gameObject, matrix.getAdjacentBallsArray(shot.ix, shot.iy));
		Frames(30);
		// The nine loaded balls plus the shot make ten; the four yellows and the shot pop and the
		// blue drops, leaving the four reds.
		Assert.Equal(4, matrix.getMatrixBallCount());
		Assert.Null(Cell(0, 1));
		Assert.Equal(2, lv.Get<ComboScript>("combo").multiplier);
		Frames(30);
		// 5 popped x 10 at combo 1, then the combo goes to 2 and the hanging blue drops for 10 x 2.
		Assert.Equal("70", lv.Get<TextMesh>("score").text);
		NoErrors();
	}

	// The freeze ball freezes the balls it touches and leaves its cell free.
	[Fact]
	public void AFreezeBallFreezesItsNeighboursAndLeavesTheBoard() {
		Play();
		// The freeze ball's own cell is read before the frames run, because afterwards the shot no
		// longer sits in the matrix.
		BallScript shot = Shoot(EYE_YELLOW, Cell(3, 0), BallScript.BallType.FREEZE_BALL);
		int ix = shot.ix, iy = shot.iy;
		Frames(30);
		Assert.Null(matrix.getMatrixBall(ix, iy));
		// The count is back at the nine loaded balls: the freeze ball left and nothing popped.
		Assert.Equal(9, matrix.getMatrixBallCount());
		Assert.True(Cell(3, 0).transform.FindChild("Frozen").renderer.enabled);
		NoErrors();
	}

	// With the reds popped, a shot reaching the ceiling just right of the last column takes that column.
	[Fact]
	public void AShotReachingTheCeilingRightOfTheLastColumnTakesTheLastColumn() {
		Play();
		Shoot(EYE_RED, Cell(6, 0));
		Frames(30);
		Assert.Null(Cell(9, 0));
		// With the reds gone, column 9 is empty, and this point lies just right of it under the
		// ceiling.
		BallScript shot = Shoot(EYE_BLUE, new Vector3(1.75f, 7, 0));
		Assert.Same(shot, Cell(9, 0));
		NoErrors();
	}

	[Fact]
	public void HoldTakesTheLoadedBallAndGivesItBackAfterAShotAndThePreviewOffersOnlyColoursLeft() {
		Play();
		lv.cannon.createBall(EYE_BLUE, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		BallScript.BallColor next = lv.preview.ballColor;
		// With the hold empty, pressing it stores the loaded ball, and the cannon takes the colour
		// the preview was offering.
		Fire(lv.hold.transform.position);
		Assert.Equal(EYE_BLUE, lv.hold.color);
		Assert.Equal(next, lv.cannon.ballColor);
		lv.cannon.createBall(EYE_RED, BallScript.BallType.REGULAR_BALL, 1, false, 0);
		// A second press before any shot does not swap again, so the red just loaded stays in the
		// cannon.
		Fire(lv.hold.transform.position);
		Assert.Equal(EYE_RED, lv.cannon.ballColor);
		Shoot(EYE_RED, Cell(6, 0));
		Frames(30);
		// Popping the reds removes red from the state's list of colours still in play.
		Assert.Equal(new[] { EYE_YELLOW, EYE_BLUE }, state.ballColorList.OrderBy(c => c));
		for(int i = 0; i < 20; i++) {
			lv.preview.setRandomPreviewColorAndType();
			Assert.Contains(lv.preview.ballColor, state.ballColorList);
		}
		// After a shot the hold can be used again, and it gives back the blue it took.
		Fire(lv.hold.transform.position);
		Assert.Equal(EYE_BLUE, lv.cannon.ballColor);
		NoErrors();
	}

	[Fact]
	public void ShotsLowerTheCeilingAndABallSettledOnTheDefeatLineLosesTheLevel() {
		Play();
		Transform ceil = state.attachPointList[0].transform.FindChild("CeilObject");
		float y = ceil.position.y;
		Shoot(EYE_BLUE, Cell(3, 0));
		Frames(30);
		// One shot without a match leaves the ceiling where it was; the second one lowers it.
		Assert.Equal(y, ceil.position.y);
		Shoot(EYE_BLUE, Cell(6, 0));
		Frames(30);
		// Two blues with no match: nine plus two balls, and no points scored.
		Assert.Equal(11, matrix.getMatrixBallCount());
		Assert.Equal("0", lv.Get<TextMesh>("score").text);
		// The second shot moved the ceiling down by exactly one ball size.
		Assert.Equal(y - lv.setup.ballSize, ceil.position.y, 4);
		// Lowering the matrix twelve more times brings a settled ball onto the defeat line.
		for(int i = 0; i < 12; i++) state.MatrixFall(matrix.gameObject);
		Frames(110);
		GUILevelCompleteScript complete = lv.Get<GUILevelCompleteScript>("guiLevelComplete");
		Assert.True(complete.gameObject.active && !complete.hasWonLevel);
		Assert.True(complete.exitCrossButton.gameObject.active && !complete.exitTickButton.gameObject.active);
		Assert.False(lv.cannon.GetComponent<CannonControlScript>().enabled);
		Click(complete.retryButton);
		Assert.Equal("LoadingScene", NextScene());
		// Retry goes through LoadingScene with the mode's scene as the one to load next.
		Assert.Equal("SinglePlayerModeScene", lv.setup.sceneToLoadName);
		NoErrors();
	}

	[Fact]
	public void ClearingTheMatrixWinsWithStarsSavesTheBestScoreAndExitsToTheWorld() {
		Play();
		GUILevelCompleteScript complete = ClearLevel();
		Assert.True(complete.gameObject.active && complete.hasWonLevel && complete.exitTickButton.gameObject.active);
		// Index [0, 0] is world 1, level 1, the values Build gives by default.
		int score = lv.setup.levelInfo[0, 0].score;
		Assert.Equal(complete.totalScore.time, score);
		Assert.True(score >= 600);
		Assert.Equal(3, lv.setup.levelInfo[0, 0].stars);
		Assert.True(lv.setup.hasToUnlockLevels);
		lv.setup.levelInfo[0, 0].score = 0;
		// The score in memory is zeroed, so the value Load brings back can only have come from the
		// save.
		Assert.True(lv.setup.GetComponent<SaveAndLoad>().Load());
		Assert.Equal(score, lv.setup.levelInfo[0, 0].score);
		Click(complete.exitTickButton);
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("World1", lv.setup.sceneToLoadName);
		NoErrors();
	}

	[Fact]
	public void AClearBelowTheBestScoreKeepsTheRecordAndShowsTheStarsOfTheThresholds() {
		Play();
		LevelInfo best = lv.setup.levelInfo[0, 0];
		best.score = 100000;
		best.stars = 3;
		// Raising both star thresholds to the record keeps this clear below them.
		lv.setup.levelScore[0, 0].score2stars = lv.setup.levelScore[0, 0].score3stars = 100000;
		GUILevelCompleteScript complete = ClearLevel();
		Assert.True(complete.hasWonLevel && complete.totalScore.time < 100000);
		Assert.True(best.score == 100000 && best.stars == 3 && !lv.setup.hasToUnlockLevels);
		// Only the first star gets a texture; the stars above the thresholds the score reached are
		// left without one.
		Assert.Equal("estrella_blanca", complete.stars[0].renderer.material.mainTexture.name);
		Assert.Null(complete.stars[1].renderer.material.mainTexture);
		// Load returns false here, where no record was beaten, unlike the clear in the test above.
		Assert.False(lv.setup.GetComponent<SaveAndLoad>().Load());
		NoErrors();
	}

	[Fact]
	public void PauseStopsTheClockUntilResumedAndExitLeavesThroughLoading() {
		Play();
		GUIPauseScript pause = lv.Get<GUIPauseScript>("guiPause");
		Click(lv.Get<Button3D>("P1PauseButton"));
		Frames(2);
		// Pausing sets timeScale to 0, and the HUD clock below stops with it.
		Assert.True(pause.gameObject.active && Time.timeScale == 0);
		Assert.False(lv.cannon.GetComponent<CannonControlScript>().enabled);
		Text3D clock = lv.Get<Text3D>("hudTime");
		int t = clock.time;
		Frames(60);
		Assert.Equal(t, clock.time);
		Click(pause.resumeButton);
		Frames(60);
		Assert.True(!pause.gameObject.active && Time.timeScale == 1 && clock.time > t);
		Click(lv.Get<Button3D>("P1PauseButton"));
		Frames(2);
		Click(pause.exitButton);
		Assert.Equal("LoadingScene", NextScene());
		Assert.Equal("World1", lv.setup.sceneToLoadName);
		NoErrors();
	}

	[Fact]
	public void AReplayLoadsTheRecordedBallsAndFiresTheRecordedShot() {
		lv = LevelScene.Build<SinglePlayerModeStateScript>("level_11");
		// Both fields have to be set before the first frame, because the mode's Start loads the
		// level and the replay data there.
		state.isDataDriven = true;
		state.XmlGameData = Resources.Load("Data/Replays/SinglePlayer_level_11") as TextAsset;
		Frames(80);
		Assert.Equal(EYE_YELLOW, lv.cannon.ballColor);
		Assert.Equal(EYE_RED, lv.preview.ballColor);
		BallScript ball = lv.cannon.ball.GetComponent<BallScript>();
		Frames(15);
		Assert.True(ball.isMoving);
		// The recorded aim is the unit vector (0.6, 0.8).
		Assert.Equal(new Vector2(0.6f, 0.8f), ball.direction);
		NoErrors();
	}

	// At 30 frames a second a flying score label steps 2.5 units a frame; it still stops at its target and goes.
	[Fact]
	public void AFlyingScoreLabelStopsAtItsTargetAndGoes() {
		DynamicScore label = new GameObject("Score").AddComponent<DynamicScore>();
		label.setTargetPosition(new Vector2(11, 0));
		Frames(30);
		// A destroyed object compares equal to null through Unity's overloaded ==.
		Assert.True(label == null);
	}

	// A clip enqueued while another plays waits for it to end.
	[Fact]
	public void AnEnqueuedClipPlaysAfterTheCurrentOne() {
		Sprite sprite = new GameObject("Ball").AddComponent<Sprite>();
		sprite.texture = new Texture2D[] { new Texture2D(64, 64) };
		sprite.FPS = 20;
		sprite.XmlAnimData = Resources.Load("Animations/Balls/ball_anim") as TextAsset;
		// One frame lets the sprite read its animation data before Play is called.
		Frames(1);
		// Explode is still playing three frames later, so Blink has to wait in the queue.
		sprite.Play("Explode", string.Empty);
		sprite.Enqueue("Blink");
		Assert.Equal("Explode", sprite.Animation.animName);
		Frames(3);
		Assert.Equal("Blink", sprite.Animation.animName);
	}

	// A level with two Page elements opens the tutorial first.
	[Fact]
	public void TutorialPagesHoldTheLevelUntilTheirButtonClosesThemThenTheGoalBannerRuns() {
		// World 1, level 2, which the second index of levelInfo and levelScore would hold.
		lv = LevelScene.Build<SinglePlayerModeStateScript>("level_12", 1, 2);
		Frames(100);
		GUITutorialScript tutorial = lv.Get<GUITutorialScript>("guiTutorial");
		CannonControlScript control = lv.cannon.GetComponent<CannonControlScript>();
		Assert.True(tutorial.gameObject.active && !lv.parts["guiLevelGoals"].active && !control.enabled);
		Assert.Equal("tuto_level_01", tutorial.page.material.mainTexture.name);
		Click(tutorial.nextButton);
		Frames(10);
		Assert.Equal("tuto_level_02", tutorial.page.material.mainTexture.name);
		Click(tutorial.nextButton);
		Frames(2);
		// Closing the last page starts the goal banner, but the cannon stays disabled until the
		// banner is gone.
		Assert.True(!tutorial.gameObject.active && lv.parts["guiLevelGoals"].active && !control.enabled);
		Frames(80);
		Assert.True(control.enabled && lv.cannon.ball != null);
		NoErrors();
	}
}
