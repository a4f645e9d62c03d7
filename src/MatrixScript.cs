/*
 * Keeps a hexagonal grid of ball objects in a two-dimensional array indexed by column and row,
 * where row 0 is the top and odd rows sit half a cell to the right with their last column left
 * unused. Balls are loaded from level data or generated, placed every frame from their grid index
 * by drawMatrix, and shifted down two rows at a time when new lines arrive. When a landed ball is
 * stored with checking on, setFixedBall starts checkFixedBall, which pushes neighbours for a
 * bounce, picks the balls to pop by flood fill or by the special ball's rule, scores and explodes
 * them, then drops every ball no longer linked to a final (anchor) ball. Results reach the game
 * state and parent objects through SendMessage calls that do not require a receiver. ballMatrix
 * and componentBallMatrix are always written together, since lookups read the first and drawing
 * reads the second.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// matrixWidth set in the inspector is replaced by the width read from the level data, while
/// matrixHeight fixes the row count of the arrays built from that data.
/// </summary>
public class MatrixScript : MonoBehaviour {

	/// <summary>
	/// One GameObject per cell, null when empty, indexed [column, row]; componentBallMatrix holds
	/// the BallScript of the same cell so drawMatrix can read it without GetComponent.
	/// </summary>
	private GameObject[,] ballMatrix;
	private BallScript[,] componentBallMatrix;
	private GameManagerScript gameManager;
	public GameStateScript gameState;
	private GameSetup gameSetup;
	public bool isRandom;
	public TextAsset XmlMatrixData;
	public GameObject[] cannonList;
	public List<BallScript.BallColor> randomBallColorList;
	public GameObject scorePrefab;
	public bool isInitialized = false;
	private bool isDying;
	public bool hasComboBalls;
	public bool hasTimeBalls;
	/// <summary>
	/// A connected group pops only when its count exceeds numBallsToMatch - 1, so 5 or more by
	/// default; the chameleon search also uses it as its target size.
	/// </summary>
	public int numBallsToMatch = 5;
	public int matrixWidth = 11;
	public int matrixHeight = 50;
	public float ballSize = 0.5f;
	/// <summary>
	/// Fraction of the scaled sprite size taken by one cell; it sets both column width and row
	/// spacing in getBallWorldPosition and getLastBallPositionY.
	/// </summary>
	public float ballPerInCanvas = 0.675f;
	/// <summary>
	/// A generated ball gets a time value only when Random.Range(0, 1) exceeds this, so about 35%
	/// of generated balls do; comboBallPer works the same way for combo multipliers.
	/// </summary>
	private float timeBallPer = 0.65f;
	private float comboBallPer = 0.65f;
	/// <summary>
	/// Base seconds between blink waves; Update adds a random 0 to randomBlinkTimeBias seconds on
	/// top, giving 3 to 3.5 seconds.
	/// </summary>
	private float blinkTime = 3.0f;
	private float nextBlinkTime;
	private float randomBlinkTimeBias = 0.5f;
	public GameObject dynamicComboPrefab;
	public GameObject dynamicTimePrefab;
	public GameObject dynamicText;
	public ComboScript combo;
	public ComboBarScript comboBar;
	public Transform comboSourcePosition;
	/// <summary>
	/// When true, drawMatrix eases balls toward their cells instead of snapping them there.
	/// </summary>
	public bool isSmooth = true;
	public AlienScript alien;
	/*niveles de combo*/
	private int niceNumBalls = 5;
	private int awesomeNumBalls = 7;
	private int smokingNumBalls = 10;
	/// <summary>
	/// Mirrors the column offsets in getBallWorldPosition and turns each stored ball 180 degrees
	/// about x in setFixedBall.
	/// </summary>
	public bool isFliped;
	/// <summary>
	/// When set, popping spawns no energy balls and dropped balls earn no drop score.
	/// </summary>
	public bool isSTMatrix;
	/*poolmanager*/
	private PoolManager poolManager;

	/// <summary>
	/// Finds the shared manager objects by tag and sets the common ball size as minBallSize *
	/// minMatrixWidth / matrixWidth, so doubling the grid width halves the ball size. A missing
	/// tagged object makes the GetComponent call throw here.
	/// </summary>
	void Awake() {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
	}	

	void Start () {
		initMatrix();
	}

	void Update () {
		drawMatrix();
		// While dying, the scan runs from the bottom row up and starts Die on the first ball not
		// already playing it, then returns, so one more ball starts dying each frame.
		if(isDying) {
			//kill
			for(int iy = matrixHeight - 1; iy >= 0; iy--) {
				for(int ix = 0; ix < matrixWidth; ix++) {
					GameObject ball = ballMatrix[ix, iy];
					if(ball != null && ball.GetComponent<Sprite>().Animation.animName != "Die") {
						ball.GetComponent<Sprite>().Play("Die", false, false, 0);
						return;
					}
				}
			}
		} else {
			// Once the blink time passes, the next one is scheduled 3 to 3.5 seconds ahead;
			// blinking itself waits until the grid is marked initialized.
			if(Time.time > nextBlinkTime) {
				nextBlinkTime = Time.time + blinkTime + UnityEngine.Random.Range(0.0f, randomBlinkTimeBias);
				if(isInitialized)
					StartCoroutine(blinkBalls());
			}
		}
	}

	/// <summary>
	/// Picks one colour at random from the regular balls still in the grid and plays Blink on every
	/// ball of that colour, 0.05 seconds apart, in column-by-column order. A ball that is null or
	/// playing Explode or FixAnimation when its turn comes keeps its current animation.
	/// </summary>
	IEnumerator blinkBalls() {
		List<BallScript.BallColor> colorList = getMatrixBallColorList();
		if(colorList.Count > 0) {
			List<GameObject> list = getMatrixColorBallList(GameManagerScript.GetRandomList<BallScript.BallColor>(colorList));
			foreach(GameObject ball in list) {
				yield return new WaitForSeconds (0.05f);
				if(ball != null && ball.GetComponent<Sprite>().currentAnimation != "Explode" && ball.GetComponent<Sprite>().currentAnimation != "FixAnimation")
					ball.GetComponent<Sprite>().Play("Blink", "Idle", 5);
			}
		}
	}

	/// <summary>
	/// Repeats the lookups of Awake and, for data-driven levels, builds the grid, hands the game
	/// state its colour list and sets isInitialized, which enables drawing and blinking. With
	/// isRandom set no balls are created here; MatrixInitialized is sent upward in both cases.
	/// </summary>
	public void initMatrix() {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;
		List<BallScript.BallColor> matrixBallColorList = new List<BallScript.BallColor>();
		if(isRandom) {
		} else {
			matrixBallColorList = loadMatrixFromData();
			gameState.setBallColorList(matrixBallColorList);
			isInitialized = true;
		}
		this.SendMessageUpwards("MatrixInitialized", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The parser may change matrixWidth through its ref parameter, so GameSetup's width and ball
	/// size are recomputed from it before the arrays are sized matrixWidth by matrixHeight. Returns
	/// the distinct b.color values of the entries in data order.
	/// </summary>
	private List<BallScript.BallColor> loadMatrixFromData() {
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		List<BallScript.BallColor> r = new List<BallScript.BallColor>();
		List<BallInfo> matrixData = GameManagerScript.readXMLMatrixDataByData(XmlMatrixData.text, ref matrixWidth);
		gameSetup.matrixWidth = matrixWidth;
		gameSetup.ballSize = GameManagerScript.minBallSize * GameManagerScript.minMatrixWidth / gameSetup.matrixWidth;
		ballMatrix = new GameObject[matrixWidth, matrixHeight];
		componentBallMatrix = new BallScript[matrixWidth, matrixHeight];
		foreach(BallInfo b in matrixData) {
			BallScript ball = poolManager.getBall();
			// Pooled balls start at (0, 25, 0); drawMatrix then eases them into their cells.
			ball.transform.position = new Vector3(0, 25.0f, 0);
			// Entries of type RANDOM_BALL become regular balls with a colour drawn from
			// randomBallColorList.
			if(b.type == BallScript.BallType.RANDOM_BALL) {
				BallScript.BallColor randomColor = GameManagerScript.GetRandomList<BallScript.BallColor>(randomBallColorList);
				ball.GetComponent<BallScript>().initBall(randomColor, BallScript.BallType.REGULAR_BALL, 1, false, 0);
			} else {
				ball.GetComponent<BallScript>().initBall(b.color, b.type, 1, false, 0);
			}
			// Final balls anchor the drop check: every row-0 ball and every ATTACH_BALL wherever
			// it sits. A ball stays in the grid only while linked through neighbours to one of
			// them.
			bool isFinal = (b.iy == 0) || (b.type == BallScript.BallType.ATTACH_BALL);
			ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
			// check is false here, so loading runs no bounce or match logic.
			setFixedBall(ball.gameObject, b.ix, b.iy, isFinal, false);
			if(!r.Contains(b.color)) r.Add(b.color);
		}
		return r;
	}

	/// <summary>
	/// Runs every frame once initialized. A nonzero offset places the ball exactly at cell plus
	/// offset; with no offset the ball covers 10 * deltaTime of the remaining distance per frame,
	/// about a sixth of it per frame at 60 fps.
	/// </summary>
	private void drawMatrix() {
		if(!isInitialized) return;
		for(int ix = 0; ix < matrixWidth; ix++) {
			for(int iy = 0; iy < matrixHeight; iy++) {
				BallScript ball = componentBallMatrix[ix, iy];
				if(ball != null) {
					Vector3 npos = getBallWorldPosition(ix, iy);
					if(isSmooth) {
						if(ball.offset.sqrMagnitude > 0.0f) {
							ball.transform.position = ball.offset + npos;
						} else {
							ball.transform.position = Vector3.Lerp(ball.transform.position, ball.offset + npos, Time.deltaTime * 10.0f);
						}
					} else {
						ball.transform.position = npos;
					}
				}
			}
		}
	}

	/// <summary>
	/// With cell = spritePlane * ballSize * ballPerInCanvas, columns are one cell apart along the
	/// right axis, odd rows shift half a cell further, and rows are 0.875 cell apart down the up
	/// axis, starting matrixWidth/2 cells left of the object. With no rotation, matrixWidth 11 and
	/// cell 1, column 0 of row 0 sits at x offset -5.5 + 0.5 = -5 and 0.5 below the object, and
	/// column 0 of row 1 at -4.5 and 1.375 below.
	/// </summary>
	public Vector3 getBallWorldPosition(int i, int j) {
		Vector2 u = new Vector2(transform.up.x, transform.up.y).normalized;
		Vector2 r = new Vector2(transform.right.x, transform.right.y).normalized;
		float x = transform.position.x - ((matrixWidth / 2.0f) * (GameManagerScript.spritePlane * (gameSetup.ballSize * ballPerInCanvas)));
    	float y = transform.position.y;
    	Vector2 sc = r * ((GameManagerScript.spritePlane * (gameSetup.ballSize * ballPerInCanvas) / 2.0f) + (((float)i * (GameManagerScript.spritePlane * (gameSetup.ballSize * ballPerInCanvas))) +
                     ((((float)j) % 2f) * (GameManagerScript.spritePlane * (gameSetup.ballSize * ballPerInCanvas) / 2.0f))));
    	Vector2 sr = -u * ((GameManagerScript.spritePlane * (gameSetup.ballSize * ballPerInCanvas) / 2.0f) + (((float)j) * (GameManagerScript.spritePlane * (gameSetup.ballSize * ballPerInCanvas) * 0.875f)));
    	//CONDICIONAL PARA VOLTEO
    	if(isFliped) {
    		sc = -sc;
    	}
		// Every ball gets z = -0.5 whatever the object's z.
		return new Vector3(x, y, 0) + new Vector3(sc.x, sc.y, 0) + new Vector3(sr.x, sr.y, -0.5f);
    }

	/// <summary>
	/// Stores a ball in a cell and records its owner, grid index and anchor flag on its BallScript.
	/// A column outside 0..matrixWidth-1 or a negative row is refused: the ball is dropped and the
	/// game state told, without touching the arrays.
	/// </summary>
	public void setFixedBall(GameObject ball, int ix, int iy, bool isFinal, bool check) {
		if((ix < 0) || (iy < 0) || (ix >= matrixWidth)) {
			ball.GetComponent<BallScript>().drop();
			gameState.ballRelocated(this.gameObject);
			return;
		}
		ballMatrix[ix, iy] = ball;
		componentBallMatrix[ix, iy] = ball.GetComponent<BallScript>();
		ball.GetComponent<BallScript>().matrix = this.gameObject;
		ball.GetComponent<BallScript>().isFinal = isFinal;
		ball.GetComponent<BallScript>().ix = ix;
		ball.GetComponent<BallScript>().iy = iy;
		// With check on, the ball stays unfixed until checkFixedBall either pops it or marks it
		// fixed after a failed match.
		ball.GetComponent<BallScript>().isFixed = !check;
		if(ball.GetComponent<BallScript>().matrix.GetComponent<MatrixScript>().isFliped) {
			ball.transform.eulerAngles = new Vector3(180, 0, 0);
		}
			if(check) {
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/110_bolaEnMatriz"), false);
				StartCoroutine(checkFixedBall(ball));
			}
	}

	/// <summary>
	/// Marks the ball visited, gives each unvisited neighbour a push equal to the incoming
	/// direction projected onto the line from this ball to that neighbour, times force, and
	/// recurses with 3/4 of the force while it stays above 0.25. From 2.0 the pushes per ring are
	/// 2, 1.5, 1.125, 0.84, 0.63, 0.47, 0.36 and 0.27, so the effect reaches at most eight rings.
	/// aBalls is shared, so a ball entered through one branch is not entered again through another.
	/// </summary>
	private void setForce(BallScript ball, Vector3 direction, float force, ref List<BallScript> aBalls) {
		//transmitir fuerza por donde ha venido la bola para mimar el rebote...
		ball.GetComponent<Sprite>().Play("Close", "Idle", 0);
		aBalls.Add(ball);
		List<GameObject> nlist = getAdjacentBallsArray(ball.ix, ball.iy);
		foreach(GameObject nball in nlist) {
			if(!aBalls.Contains(nball.GetComponent<BallScript>())) {
				Vector3 d1 = new Vector3(nball.transform.position.x, nball.transform.position.y, 0) - new Vector3(ball.transform.position.x, ball.transform.position.y, 0);
				d1.Normalize();
				Vector3 d2 = new Vector3(direction.x, direction.y, 0);
				d2.Normalize();
				// A neighbour lying across the travel direction gets a near-zero projection; one
				// straight ahead gets the full force.
				var projection = Vector3.Project(d2, d1);
				nball.GetComponent<BallScript>().addForce((projection) * force);
				float nfor = (3.0f * force / 4.0f);
				if(nfor > 0.25f) setForce(nball.GetComponent<BallScript>(), projection.normalized, nfor, ref aBalls); //recursively.
			}
		}
	}

	/// <summary>
	/// Resolves a ball that just landed: bounce, a 0.25 s pause, choosing the balls to pop from the
	/// ball's type, revealing adjacent question balls, then either scoring, exploding and dropping
	/// unanchored balls, or the error reaction. Every path ends by recalculating the level colour
	/// list and calling ballRelocated.
	/// </summary>
	public IEnumerator checkFixedBall(GameObject ball) {
		List<BallScript> affectedBalls = new List<BallScript>();
		setForce(ball.GetComponent<BallScript>(), ball.GetComponent<BallScript>().direction, 2.0f, ref affectedBalls);
		yield return new WaitForSeconds(0.25f);
		List<GameObject> toPopList = new List<GameObject>();
		bool forceToPopBalls = false;
		// A regular ball pops a same-colour group that includes itself. The special types build
		// their own set, set forceToPopBalls so the set pops whatever its size, and hide and drop
		// the landed ball at once.
		switch(ball.GetComponent<BallScript>().type) {
			case BallScript.BallType.REGULAR_BALL:
				toPopList.Add(ball);
				checkBallsToPop(ref toPopList, ball.GetComponent<BallScript>().color, ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
				break;
			case BallScript.BallType.CHAMALEON_BALL:
				checkBallsToPopChameleon(ref toPopList, ball, ball.GetComponent<BallScript>().color, ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
				forceToPopBalls = true;
				ball.renderer.enabled = false;
				ball.GetComponent<BallScript>().drop();
				break;
			case BallScript.BallType.BOMB_BALL:
				checkBallsToPopBomb(ref toPopList, ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
				forceToPopBalls = true;
				ball.renderer.enabled = false;
				ball.GetComponent<BallScript>().drop();
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/140_bolaBombaExplota"), false);
				ball.GetComponent<BallScript>().explodeBombBall();
				break;
			case BallScript.BallType.FREEZE_BALL:
				checkBallsToPopFreeze(ref toPopList, ball, ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
				forceToPopBalls = true;
				ball.renderer.enabled = false;
				ball.GetComponent<BallScript>().drop();
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/120_bolaFreeze"), false);
				break;
			case BallScript.BallType.FRENZY_BALL:
				checkBallsToPopFrenzy(ref toPopList, ball, ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
				forceToPopBalls = true;
				ball.renderer.enabled = false;
				ball.GetComponent<BallScript>().drop();
				break;
		}
		// Question balls next to the landing cell are revealed whether or not anything pops.
		List<GameObject> adjacentBallList = getAdjacentBallsArray(ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
		foreach(GameObject adBall in adjacentBallList) {
			if(adBall.GetComponent<BallScript>().type == BallScript.BallType.QUESTION_BALL) {
				adBall.GetComponent<BallScript>().revealQuestionBall();
			}
		}
		List<BallScript.BallColor> droppedBallColorList = new List<BallScript.BallColor>();
		int multiplier = 1;
		int time = 0;
		int acumScore = 0;
		List<Vector3> posList = new List<Vector3>();
		Vector3 opos = ball.transform.position;
		// With numBallsToMatch 5, a list of 5 or more pops; special balls pop their set even when
		// smaller or empty, and a freeze ball's set is always empty.
		if(toPopList.Count > (numBallsToMatch - 1) || forceToPopBalls) {
			foreach(GameObject toPopBall in toPopList) {
				toPopBall.GetComponent<BallScript>().isFixed = false;
				if(toPopBall.GetComponent<BallScript>().type == BallScript.BallType.PET_BALL) {
					gameState.SendMessage("GotPet", SendMessageOptions.DontRequireReceiver);
				}
			}
			int count = toPopList.Count;
			// Thresholds 5, 7 and 10 pick Nice, Awesome or Smoking. With the default
			// numBallsToMatch of 5, the Win1 reaction in the else branch is reached only by
			// special balls popping fewer than 5.
			if(count >= niceNumBalls) {
				GameObject nscore = Instantiate(dynamicText) as GameObject;
				nscore.transform.position = new Vector3(opos.x, opos.y, -5.0f);
				if(count >= smokingNumBalls) {
					nscore.GetComponent<DynamicTextScript>().init("Smoking", true);
				} else if(count >= awesomeNumBalls) {
					nscore.GetComponent<DynamicTextScript>().init("Awesome", true);
				} else {
					nscore.GetComponent<DynamicTextScript>().init("Nice", true);
				}
				if(alien != null) {
					AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/530_animacionWin2"), false);
					alien.playAnimation("Win2", "Idle", 0);
				}
			} else {
				if(alien != null) {
					AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/520_animacionWin1"), false);
					alien.playAnimation("Win1", "Idle", 0);
				}
			}
			BallScript.BallColor poppedColor = ball.GetComponent<BallScript>().color;
			int poppedScore = 0;
			// Each popped ball scores ballScore times the current combo multiplier and shows it,
			// explodes (clearing its cell), and adds its comboMultiplier as a factor and its
			// timeValue as a sum: three balls with multipliers 1, 2 and 3 give 6. The 0.025 s wait
			// staggers the explosions.
			foreach(GameObject toPopBall in toPopList) {
				posList.Add(toPopBall.transform.position);
				int score = 0;
				if(combo == null) {
					score = GameManagerScript.ballScore;
				} else {
					 score = GameManagerScript.ballScore * combo.multiplier;
				}
				DynamicScore s = poolManager.getScore();
				s.transform.position = new Vector3(toPopBall.transform.position.x, toPopBall.transform.position.y, -1.0f);
				s.GetComponent<DynamicScore>().init(score, false, "azul", 0.4f);
				s.GetComponent<DynamicScore>().makeFloat(1.0f);
				explodeBall (toPopBall);
				acumScore += score;
				poppedScore += score;
				multiplier *= toPopBall.GetComponent<BallScript>().comboMultiplier;
				time += toPopBall.GetComponent<BallScript>().timeValue;
				yield return new WaitForSeconds(0.025f);
				if(!isSTMatrix) StartCoroutine(SpreadEnergyBalls(toPopBall.transform.position));
			}
			gameState.SendMessage("AddPoppedScore", new MatrixScore(this.gameObject, poppedScore), SendMessageOptions.DontRequireReceiver);
			this.SendMessageUpwards("PoppedBallColor", poppedColor, SendMessageOptions.DontRequireReceiver);
			if(combo != null) {
				gameState.SendMessage("AddComboMultiplier", new MatrixScore(this.gameObject, multiplier), SendMessageOptions.DontRequireReceiver);
				StartCoroutine(ShowComboMultiplier(combo.multiplier, opos));
				combo.GetComponent<BeatEffectScript>().startBeating();
			}
			// Bonus time is capped at 9; the capped value is also what AddTime receives below.
			if(time > 0) {
				if(time > 9) time = 9;
				StartCoroutine(ShowAcumTime(time, new Vector3(opos.x-2.5f, opos.y, opos.z)));
			}
			// Average position of the popped balls for the total label. posList is empty only when
			// toPopList is, and then acumScore stays 0 so the divided result is not used.
			Vector3 mpos = Vector3.zero;
			foreach(Vector3 p in posList) {
				mpos += p;
			}
			mpos /= posList.Count;
			if(acumScore > 0) {
				StartCoroutine(ShowAcumScore(acumScore, mpos));
			}
			BallScript.BallType type = ball.GetComponent<BallScript>().type;
			// Special landed balls are exploded after the group so their cell is cleared before
			// the drop check.
			if(type == BallScript.BallType.CHAMALEON_BALL || type == BallScript.BallType.BOMB_BALL || type == BallScript.BallType.FREEZE_BALL || type == BallScript.BallType.FRENZY_BALL) {
				explodeBall (ball);
			}
			// Attach anchors left with no neighbours are removed before anchoring is tested.
			checkAttachBallsToDestroy();
			// Drop check: start from every ball and remove each one reachable from a final ball;
			// whatever remains is not anchored and falls.
			List<GameObject> toDropList = getMatrixBallList();
			List<GameObject> finalBallList = getMatrixFinalBallList();
			foreach(GameObject finalBall in finalBallList) {
				checkBallsToDrop(ref toDropList, finalBall.GetComponent<BallScript>().ix, finalBall.GetComponent<BallScript>().iy);
			}
			yield return new WaitForSeconds(0.25f);
			int dropScore = 0;
			int dropMultiplier = 1;
			// The nth dropped ball earns ballScore * combo multiplier * n, so with ballScore 10
			// and multiplier 1 three drops give 10 + 20 + 30 = 60. Order follows
			// getMatrixBallList, column by column.
			foreach(GameObject toDropBall in toDropList) {
				if (!isSTMatrix) {
					dropScore += GameManagerScript.ballScore * combo.multiplier * dropMultiplier;
					dropMultiplier++;
				}
				dropBall(toDropBall);
				droppedBallColorList.Add(toDropBall.GetComponent<BallScript>().color);
			}
			if(dropScore > 0) {
				gameState.SendMessage("AddDroppedScore", new MatrixScore(this.gameObject, dropScore), SendMessageOptions.DontRequireReceiver);
				StartCoroutine(ShowDropBallScore(dropScore));
			}
			if(isEmpty()) {
				this.SendMessageUpwards("MatrixCleared", SendMessageOptions.DontRequireReceiver);
			}
		} else {
			if(alien != null) {
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/511_animacionError"), false);
				alien.playAnimation("Error", "Idle", 0);
			}
			// A failed match leaves the ball in its cell and marks it fixed.
			ball.GetComponent<BallScript>().isFixed = true;
		}
		// Time is sent only when the pop list reaches numBallsToMatch; a special ball popping
		// fewer sends none.
		if(toPopList.Count > (numBallsToMatch - 1)) {
			gameState.SendMessage("AddTime", new MatrixScore(this.gameObject, time), SendMessageOptions.DontRequireReceiver);
		}
		// One colour entry per dropped ball, duplicates included.
		if(droppedBallColorList.Count > 0) {
			gameState.SendMessage("AddDroppedBallColorList", new MatrixColorList(gameObject.GetComponent<MatrixScript>(), droppedBallColorList), SendMessageOptions.DontRequireReceiver);
		}
		gameState.calculateLevelBallColorList();
		gameState.ballRelocated(this.gameObject);
	}

	/// <summary>
	/// Shows the group total 0.75 s later at the group's average position, after the per-ball
	/// labels.
	/// </summary>
	private IEnumerator ShowAcumScore(int score, Vector3 pos) {
		yield return new WaitForSeconds(0.75f);
		DynamicScore ascore = poolManager.getScore();
		ascore.transform.position = new Vector3(pos.x, pos.y, -1.0f);
		ascore.GetComponent<DynamicScore>().init(score, false, "rojo", 0.8f);
		ascore.GetComponent<DynamicScore>().makeFloat(0.5f);
	}

	/// <summary>
	/// Shows the drop total 1.25 s later at a fixed world position rather than near the balls.
	/// </summary>
	private IEnumerator ShowDropBallScore(int dropscore) {
		yield return new WaitForSeconds(1.25f);
		DynamicScore dscore = poolManager.getScore();
		dscore.transform.position = new Vector3(0, -4.5f, -0.5f);
		dscore.GetComponent<DynamicScore>().init(dropscore, false, "rojo", 0.8f);
		dscore.GetComponent<DynamicScore>().makeFloat(1.0f);
	}

	/// <summary>
	/// Shows the multiplier value passed in, read from combo when the pop finished, at the landing
	/// position.
	/// </summary>
	private IEnumerator ShowComboMultiplier(int c, Vector3 pos) {
		yield return new WaitForSeconds(0f);
		GameObject combo = Instantiate(dynamicComboPrefab) as GameObject;
		combo.transform.position = new Vector3(pos.x, pos.y, -2.0f);
		combo.GetComponent<DynamicComboScript>().init(c, "verde", 1.5f);
	}

	/// <summary>
	/// Shows the capped time bonus 0.25 s later at the position the caller passes, 2.5 left of the
	/// landing point.
	/// </summary>
	private IEnumerator ShowAcumTime(int t, Vector3 pos) {
		yield return new WaitForSeconds(0.25f);
		GameObject combo = Instantiate(dynamicTimePrefab) as GameObject;
		combo.transform.position = new Vector3(pos.x, pos.y, -2.5f);
		combo.GetComponent<DynamicTimeScript>().init(t, "amarillo", 1.5f);
	}

	/// <summary>
	/// The loop runs once, sending a single pooled energy ball toward the combo bar; when the pool
	/// returns null nothing is spawned.
	/// </summary>
	private IEnumerator SpreadEnergyBalls(Vector3 pos) {
		for(int i = 0; i < 1; i++) {
			EnergyBallScript ball = poolManager.getEnergyBall();
			if(ball != null) {
				ball.transform.position = new Vector3(pos.x, pos.y, -2.0f);
				ball.init(comboBar, comboSourcePosition);
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// An ATTACH_BALL among the final balls that has no occupied neighbour left is reported upward
	/// with its grid index and exploded.
	/// </summary>
	public void checkAttachBallsToDestroy() {
		List<GameObject> finalList = getMatrixFinalBallList();
		foreach(GameObject finalBall in finalList) {
			if(finalBall.GetComponent<BallScript>().type == BallScript.BallType.ATTACH_BALL) {
				List<GameObject> adList = getAdjacentBallsArray(finalBall.GetComponent<BallScript>().ix, finalBall.GetComponent<BallScript>().iy);
				if(adList.Count == 0) {
					this.SendMessageUpwards("AttachBallPopped", new Vector2(finalBall.GetComponent<BallScript>().ix, finalBall.GetComponent<BallScript>().iy), SendMessageOptions.DontRequireReceiver);
					explodeBall(finalBall);
					AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/60_bolaAttachGiraDesaparece"), true);
				}
			}
		}
	}

	/// <summary>
	/// Depth-first flood fill from (ix, iy). A neighbour joins if it is a regular or question ball
	/// of the given colour, or a pet or chameleon ball of any colour, since &amp;&amp; binds
	/// tighter than ||, and the fill continues from it with the same colour. The list doubles as
	/// the visited set; the starting cell is added only if the fill reaches it back through a
	/// neighbour.
	/// </summary>
	private void checkBallsToPop(ref List<GameObject> toPopList, BallScript.BallColor color, int ix, int iy) {
		List<GameObject> adList = getAdjacentBallsArray(ix, iy);
		foreach(GameObject ball in adList) {
			if(((ball.GetComponent<BallScript>().type == BallScript.BallType.REGULAR_BALL) || (ball.GetComponent<BallScript>().type == BallScript.BallType.QUESTION_BALL)) && (ball.GetComponent<BallScript>().color == color) || ((ball.GetComponent<BallScript>().type == BallScript.BallType.PET_BALL) || (ball.GetComponent<BallScript>().type == BallScript.BallType.CHAMALEON_BALL))) {
				if(! toPopList.Contains(ball)) {
					toPopList.Add(ball);
					checkBallsToPop(ref toPopList, color, ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
				}
			}
		}
	}

	/// <summary>
	/// Every occupied neighbour, up to six, of any type is popped; the six cells are distinct so no
	/// duplicate check is needed.
	/// </summary>
	private void checkBallsToPopBomb(ref List<GameObject> toPopList, int ix, int iy) {
		List<GameObject> adList = getAdjacentBallsArray(ix, iy);
		foreach(GameObject ball in adList) {
			toPopList.Add(ball);
		}
	}

	/// <summary>
	/// Takes the colour of the first adjacent regular ball and adds every regular or question ball
	/// of that colour anywhere in the grid, then stops. With no adjacent regular ball the list
	/// stays empty.
	/// </summary>
	private void checkBallsToPopFrenzy(ref List<GameObject> toPopList, GameObject oBall, int ix, int iy) {
		List<GameObject> mList = getMatrixBallList();
		List<GameObject> adList = getAdjacentBallsArray(ix, iy);
		foreach(GameObject ball in adList) {
			if(ball.GetComponent<BallScript>().type == BallScript.BallType.REGULAR_BALL) {
				BallScript.BallColor color = ball.GetComponent<BallScript>().color;
				foreach(GameObject b in mList) {
					if(((b.GetComponent<BallScript>().type == BallScript.BallType.REGULAR_BALL) || (b.GetComponent<BallScript>().type == BallScript.BallType.QUESTION_BALL)) && (b.GetComponent<BallScript>().color == color)) {
						if(! toPopList.Contains(b)) {
							toPopList.Add(b);
						}
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Freezes each adjacent regular ball and adds nothing to toPopList.
	/// </summary>
	private void checkBallsToPopFreeze(ref List<GameObject> toPopList, GameObject oBall, int ix, int iy) {
		List<GameObject> adList = getAdjacentBallsArray(ix, iy);
		foreach(GameObject ball in adList) {
			if(ball.GetComponent<BallScript>().type == BallScript.BallType.REGULAR_BALL) {
				ball.GetComponent<BallScript>().setFrozen();
			}
		}
	}

	/// <summary>
	/// Tries each neighbour's colour in turn: while the list is shorter than numBallsToMatch it
	/// clears it and flood-fills from that neighbour with its colour. The first fill reaching
	/// numBallsToMatch is kept, checked at the next iteration or after the loop, and otherwise the
	/// list ends empty. With numBallsToMatch 5, fills of 3 then 6 keep the 6-ball group.
	/// </summary>
	private bool checkBallsToPopChameleon(ref List<GameObject> toPopList, GameObject oBall, BallScript.BallColor color, int ix, int iy) {
		List<GameObject> adList = getAdjacentBallsArray(ix, iy);
		foreach(GameObject ball in adList) {
			Debug.Log("COUNT: " + toPopList.Count);
			Debug.Log("COLOR: " + ball.GetComponent<BallScript>().color);
			if(toPopList.Count < numBallsToMatch) {
				toPopList.Clear();
				checkBallsToPop(ref toPopList, ball.GetComponent<BallScript>().color, ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy);
			} else {
				return true;
			}
		}
		if(toPopList.Count < numBallsToMatch) toPopList.Clear();
		return false;
	}

	/// <summary>
	/// Same anchor test as in checkFixedBall but with no scoring: finds balls not linked to a final
	/// ball and drops them 0.025 s apart after a 0.25 s pause.
	/// </summary>
	public IEnumerator checkMatrixBallsToDrop() {
		List<GameObject> toDropList = getMatrixBallList();
		List<GameObject> finalBallList = getMatrixFinalBallList();
		foreach(GameObject finalBall in finalBallList) {
			checkBallsToDrop(ref toDropList, finalBall.GetComponent<BallScript>().ix, finalBall.GetComponent<BallScript>().iy);
		}
		yield return new WaitForSeconds(0.25f);
		foreach(GameObject toDropBall in toDropList) {
			dropBall(toDropBall);
			yield return new WaitForSeconds(0.025f);
		}
	}

	/// <summary>
	/// Removes the ball at (ix, iy) from the candidates and recurses into neighbours still in the
	/// list; removal marks a ball as reached, so each is visited once.
	/// </summary>
	private void checkBallsToDrop(ref List<GameObject> toDropList, int ix, int iy) {
		GameObject ball = ballMatrix[ix, iy];
		if(ball != null) {
			toDropList.Remove(ball);
			List<GameObject> adjacentBallList = getAdjacentBallsArray(ix, iy);
			foreach(GameObject adBall in adjacentBallList) {
				if(toDropList.Contains(adBall))
					checkBallsToDrop(ref toDropList, adBall.GetComponent<BallScript>().ix, adBall.GetComponent<BallScript>().iy);
			}
		}
	}

	/// <summary>
	/// Clears both arrays at the ball's recorded index before animating, so its ix and iy must be
	/// current.
	/// </summary>
	public void explodeBall(GameObject ball) {
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, (AudioClip)Resources.Load("Audio/SFX/170_popOjo"), false);
		ballMatrix[ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy] = null;
		componentBallMatrix[ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy] = null;
		ball.GetComponent<Sprite>().Play("Explode", false, false, 0);
	}

	/// <summary>
	/// Clears the cell like explodeBall but hands the ball to BallScript.drop instead of the
	/// explode animation.
	/// </summary>
	public void dropBall(GameObject ball) {
		ballMatrix[ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy] = null;
		componentBallMatrix[ball.GetComponent<BallScript>().ix, ball.GetComponent<BallScript>().iy] = null;
		ball.GetComponent<BallScript>().drop();
	}

	/// <summary>
	/// Returns up to six occupied neighbours for the layout where odd rows shift right. Same row:
	/// ix+1 and ix-1. Row above or below: if that row is even, ix+1 and ix; if odd, ix and ix-1.
	/// For (3, 2) the row-1 neighbours are (3, 1) and (2, 1); for (3, 1) the row-0 neighbours are
	/// (4, 0) and (3, 0).
	/// </summary>
	public List<GameObject> getAdjacentBallsArray(int ix, int iy) {
		List<GameObject> r = new List<GameObject>();
		for(int j = -1; j < 2; j++) {
			int x, y;
			y = iy + j;
			x = ix;
			// A row of -1 gives remainder -1 in C#, but the bounds check rejects it anyway.
			if((j == 0) || ((iy + j) % 2 == 0)) {
				x = ix + 1;
			}
			if(x >= 0 && x < matrixWidth && y >= 0 && y < matrixHeight) {
				GameObject b = ballMatrix[x, y];
				if(b != null) {
					r.Add(b);
				}
			}
			x = ix;
			if((j == 0) || ((iy + j) % 2 != 0)) {
				x = ix - 1;
			}
			if(x >= 0 && x < matrixWidth && y >= 0 && y < matrixHeight) {
				GameObject b = ballMatrix[x, y];
				if(b != null) {
					r.Add(b);
				}
			}
		}
		return r;
	}

	/// <summary>
	/// Gets the matrix empty space adjacent to ix and iy
	/// </summary>
	/// <returns>The matrix empty space.</returns>
	/// <param name="ix">Ix.</param>
	/// <param name="iy">Iy.</param>
	public Vector2 getMatrixEmptySpace(int ix, int iy) {
		for(int j = -1; j < 2; j++) {
			int x, y;
			y = iy + j;
			x = ix;
			if((j == 0) || ((iy + j) % 2 == 0)) {
				x = ix + 1;
			}
			if(x >= 0 && x < matrixWidth && y >= 0 && y < matrixHeight) {
				GameObject b = ballMatrix[x, y];
				if(b == null) {
					return new Vector2(x, y);
				}
			}
			x = ix;
			if((j == 0) || ((iy + j) % 2 != 0)) {
				x = ix - 1;
			}
			if(x >= 0 && x < matrixWidth && y >= 0 && y < matrixHeight) {
				GameObject b = ballMatrix[x, y];
				if(b == null) {
					return new Vector2(x, y);
				}
			}
		}
		return new Vector2(-1, -1);
	}

	/// <summary>
	/// Gets the matrix ball list.
	/// </summary>
	/// <returns>The matrix ball list.</returns>
	public List<GameObject> getMatrixBallList() {
		List<GameObject> r = new List<GameObject>();
		for(int ix = 0; ix < matrixWidth; ix++) {
			for(int iy = 0; iy < matrixHeight; iy++) {
				GameObject b = ballMatrix[ix, iy];
				if(b != null) {
					r.Add(b);
				}
			}
		}
		return r;
	}

	/// <summary>
	/// No bounds check; both indices must lie inside the grid.
	/// </summary>
	public GameObject getMatrixBall(int ix, int iy) {
		return ballMatrix[ix, iy];
	}

	/// <summary>
	/// Same cell pattern as getAdjacentBallsArray but returns at the first occupied neighbour.
	/// </summary>
	private bool hasAdjacentBallsArray(int ix, int iy) {
		for(int j = -1; j < 2; j++) {
			int x, y;
			y = iy + j;
			x = ix;
			if(j == 0 || ((iy + j) % 2 == 0)) {
				x = ix + 1;
			}
			if(x >= 0 && x < matrixWidth && y >= 0 && y < matrixHeight && ballMatrix[x, y] != null) {
				return true;
			}
			x = ix;
			if(j == 0 || ((iy + j) % 2 != 0)) {
				x = ix - 1;
			}
			if(x >= 0 && x < matrixWidth && y >= 0 && y < matrixHeight  && ballMatrix[x, y] != null) {
				return true;
			}
		}
		return false;
	}

	public void addNewRandomLine() {
		List<BallScript> newBallList = new List<BallScript>();
		//move the rows two rows bottom
		for(int ix = 0; ix < matrixWidth; ix++) {
			// Walking from row matrixHeight - 3 toward row 0 moves each row before the row two
			// above overwrites it. Shifting by two keeps each row's parity, so the half-cell
			// offsets still match. Moved balls lose their final flag, leaving the new row 0 as the
			// only anchors.
			for(int iy = matrixHeight - 3; iy >= 0; iy--) {
				ballMatrix[ix, iy + 2] = ballMatrix[ix, iy];
				componentBallMatrix[ix, iy+2] = componentBallMatrix[ix, iy];
				ballMatrix[ix, iy] = null;
				componentBallMatrix[ix, iy] = null;
				GameObject b = ballMatrix[ix, iy + 2];
				if(b != null) {
					b.GetComponent<BallScript>().iy = iy + 2;
					b.GetComponent<BallScript>().isFinal = false;
				}
			}
			//create new line
			BallScript ball;
			// About 35% of new balls get a multiplier of 1, 2 or 3, since the int form of
			// Random.Range excludes its upper bound, and about 35% get a time value of 2 or 3.
			int multiplier = 1;
			if(hasComboBalls) {
				if(Random.Range(0.0f, 1.0f) > comboBallPer) {
					multiplier = Random.Range(1, 4);
				}
			}
			int timeValue = 0;
			if(hasTimeBalls) {
				if(Random.Range(0.0f, 1.0f) > timeBallPer) {
					timeValue = Random.Range(2, 4);
				}
			}
			ball = poolManager.getBall();
			ball.GetComponent<BallScript>().initBall(GameManagerScript.GetRandomList<BallScript.BallColor>(randomBallColorList), BallScript.BallType.REGULAR_BALL, multiplier, false, timeValue);
			ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
			// New balls are placed straight at their cells; shifted balls ease down in drawMatrix.
			ball.transform.position = getBallWorldPosition(ix, 0);
			setFixedBall(ball.gameObject, ix, 0, true, false);
			newBallList.Add(ball.GetComponent<BallScript>());
			// The last column of row 1 stays empty, matching the odd-row layout.
			if(ix != (matrixWidth - 1)) {
				multiplier = 1;
				if(hasComboBalls) {
					if(Random.Range(0.0f, 1.0f) > comboBallPer) {
						multiplier = Random.Range(1, 4);
					}
				}
				timeValue = 0;
				if(hasTimeBalls) {
					if(Random.Range(0.0f, 1.0f) > timeBallPer) {
						timeValue = Random.Range(2, 4);
					}
				}
				ball = poolManager.getBall();
				ball.GetComponent<BallScript>().initBall(GameManagerScript.GetRandomList<BallScript.BallColor>(randomBallColorList), BallScript.BallType.REGULAR_BALL, multiplier, false, timeValue);
				ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
				ball.transform.position = getBallWorldPosition(ix, 1);
				setFixedBall(ball.gameObject, ix, 1, false, false);
				newBallList.Add(ball.GetComponent<BallScript>());
			}
		}
		// The new balls are packed into BallInfo records and sent to the game state as NewLine.
		BallInfo[] matrixInfo = new BallInfo[newBallList.Count];
		int n = 0;
		foreach(BallScript ball in newBallList) {
			BallInfo binfo = new BallInfo();
			binfo.ix = ball.ix;
			binfo.iy = ball.iy;
			binfo.color = ball.color;
			binfo.comboMultiplier = ball.comboMultiplier;
			binfo.timeValue = ball.timeValue;
			matrixInfo[n] = binfo;
			n++;
		}
		gameState.SendMessage("NewLine", matrixInfo, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Rebuilds the same shift-and-insert from received records. Each record is placed by its ix
	/// and iy, so iy must be 0 or 1 and ix below matrixWidth, and there must be one for row 0 of
	/// every column and for row 1 of every column but the last; type is forced to regular.
	/// </summary>
	public void addNewLine(BallInfo[] matrixInfo) {
		BallInfo[,] array = new BallInfo[matrixWidth, 2];
		for(int i = 0; i < matrixInfo.Length; i++) {
			int ix = matrixInfo[i].ix;
			int iy = matrixInfo[i].iy;
			array[ix, iy] = new BallInfo(matrixInfo[i].color, BallScript.BallType.REGULAR_BALL, matrixInfo[i].comboMultiplier, false, matrixInfo[i].timeValue);
		}
		for(int ix = 0; ix < matrixWidth; ix++) {
			for(int iy = matrixHeight - 3; iy >= 0; iy--) {
				ballMatrix[ix, iy + 2] = ballMatrix[ix, iy];
				componentBallMatrix[ix, iy+2] = componentBallMatrix[ix, iy];
				ballMatrix[ix, iy] = null;
				componentBallMatrix[ix, iy] = null;
				GameObject b = ballMatrix[ix, iy + 2];
				if(b != null) {
					b.GetComponent<BallScript>().iy = iy + 2;
					b.GetComponent<BallScript>().isFinal = false;
				}
			}
			BallScript ball = poolManager.getBall();
			ball.GetComponent<BallScript>().initBall(array[ix, 0].color, BallScript.BallType.REGULAR_BALL, array[ix, 0].comboMultiplier, false, array[ix, 0].timeValue);
			ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
			ball.transform.position = getBallWorldPosition(ix, 0);
			setFixedBall(ball.gameObject, ix, 0, true, false);
			if(ix != (matrixWidth - 1)) {
				ball = poolManager.getBall();
				ball.GetComponent<BallScript>().initBall(array[ix, 1].color, BallScript.BallType.REGULAR_BALL, array[ix, 1].comboMultiplier, false, array[ix, 1].timeValue);
				ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
				ball.transform.position = getBallWorldPosition(ix, 1);
				setFixedBall(ball.gameObject, ix, 1, false, false);
			}
		}
	}
	
	/// <summary>
	/// Fills rows 0 to numLines - 1 with random regular balls, skipping the last column of odd
	/// rows; row 0 balls are final. The arrays must already be allocated.
	/// </summary>
	private void generateRandomMatrix(int numLines) {
		for(int ix = 0; ix < matrixWidth; ix++) {
			for(int iy = 0; iy < numLines; iy++) {
				if((ix == (matrixWidth - 1)) && iy % 2 != 0) {
					continue;
				}
				int multiplier = 1;
				if(hasComboBalls) {
					if(Random.Range(0.0f, 1.0f) > comboBallPer) {
						multiplier = Random.Range(1, 4);
					}
				}
				int timeValue = 0;
				if(hasTimeBalls) {
					if(Random.Range(0.0f, 1.0f) > timeBallPer) {
						timeValue = Random.Range(2, 4);
					}
				}
				BallScript ball = poolManager.getBall();
				ball.GetComponent<BallScript>().initBall(GameManagerScript.GetRandomList<BallScript.BallColor>(randomBallColorList), BallScript.BallType.REGULAR_BALL, multiplier, false, timeValue);
				ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
				setFixedBall(ball.gameObject, ix, iy, iy == 0, false);
			}
		}
	}

	/// <summary>
	/// Same random rules as generateRandomMatrix but returns data; skipped cells hold a BALL_NONE
	/// record so the array stays rectangular, and generateMatrixFromArray skips the same cells.
	/// </summary>
	public BallInfo[,] getRandomMatrixArray(int numLines) {
		BallInfo[,] matrixInfo = new BallInfo[matrixWidth, numLines];
		for(int ix = 0; ix < matrixWidth; ix++) {
			for(int iy = 0; iy < numLines; iy++) {
				if((ix == (matrixWidth - 1)) && iy % 2 != 0) {
					matrixInfo[ix, iy] = new BallInfo(BallScript.BallColor.BALL_NONE, BallScript.BallType.REGULAR_BALL, 1, false, 0);
					continue;
				}
				int multiplier = 1;
				if(hasComboBalls) {
					if(Random.Range(0.0f, 1.0f) > comboBallPer) {
						multiplier = Random.Range(1, 4);
					}
				}
				int timeValue = 0;
				if(hasTimeBalls) {
					if(Random.Range(0.0f, 1.0f) > timeBallPer) {
						timeValue = Random.Range(2, 4);
					}
				}
				matrixInfo[ix, iy] = new BallInfo(GameManagerScript.GetRandomList<BallScript.BallColor>(randomBallColorList), BallScript.BallType.REGULAR_BALL, multiplier, false, timeValue);
			}
		}
		return matrixInfo;
	}

	/// <summary>
	/// Allocates fresh arrays 50 rows deep and builds one regular ball per record except the last
	/// column of odd rows; the array's width must not exceed matrixWidth. isInitialized is left as
	/// it was.
	/// </summary>
	public void generateMatrixFromArray(BallInfo[,] matrixInfo) {
		if(gameSetup == null) gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		ballMatrix = new GameObject[matrixWidth, 50];
		componentBallMatrix = new BallScript[matrixWidth, 50];
		for(int ix = 0; ix < matrixInfo.GetLength(0); ix++) {
			for(int iy = 0; iy < matrixInfo.GetLength(1); iy++) {
				if((ix == (matrixWidth - 1)) && iy % 2 != 0) {
					continue;
				}
				BallScript ball = poolManager.getBall();
				ball.initBall(matrixInfo[ix, iy].color, BallScript.BallType.REGULAR_BALL, matrixInfo[ix, iy].comboMultiplier, false, matrixInfo[ix, iy].timeValue);
				ball.transform.localScale = new Vector3(gameSetup.ballSize, gameSetup.ballSize, gameSetup.ballSize);
				setFixedBall(ball.gameObject, ix, iy, iy == 0, false);
			}
		}
	}

	/// <summary>
	/// Distinct colours of regular balls only, in scan order; empty when no regular ball remains,
	/// which blinkBalls checks before picking.
	/// </summary>
	public List<BallScript.BallColor> getMatrixBallColorList() {
		List<BallScript.BallColor> result = new List<BallScript.BallColor>();
		List<GameObject> ballList = getMatrixBallList();
		foreach(GameObject b in ballList) {
			BallScript.BallColor color = b.GetComponent<BallScript>().color;
			BallScript.BallType type = b.GetComponent<BallScript>().type;
			if(!result.Contains(color) && type == BallScript.BallType.REGULAR_BALL) {
				result.Add(color);
			}
		}
		return result;
	}

	/// <summary>
	/// Scans the whole grid on each call, as getMatrixBallCount does.
	/// </summary>
	public bool isEmpty() {
		return getMatrixBallList().Count == 0;
	}

	public int getMatrixBallCount() {
		return getMatrixBallList().Count;
	}

	/// <summary>
	/// Nothing shown clears isDying again; Update then starts Die on one more ball each frame.
	/// </summary>
	public void killMatrix() {
		isDying = true;
	}

	/// <summary>
	/// Returns the anchors: balls whose isFinal flag is set.
	/// </summary>
	private List<GameObject> getMatrixFinalBallList() {
		List<GameObject> r = new List<GameObject>();
		List<GameObject> mList = getMatrixBallList();
		foreach(GameObject ball in mList) {
			if(ball.GetComponent<BallScript>().isFinal) {
				r.Add(ball);
			}
		}
		return r;
	}

	/// <summary>
	/// Cells outside the grid count as empty.
	/// </summary>
	public bool isIndexEmpty(int ix, int iy) {
		if(ix >= 0 && ix < matrixWidth && iy >= 0 && iy < matrixHeight) {
			return ballMatrix[ix, iy] == null;
		}
		return true;
	}

	/// <summary>
	/// True only for a free cell a ball may occupy: inside the grid, empty and not the last column
	/// of an odd row. With matrixWidth 11, (10, 3) is false and (10, 4) is true if empty.
	/// </summary>
	public bool isIndexCorrect(int ix, int iy) {
		if((ix < 0) || (ix >= matrixWidth) || (iy < 0) || (iy >= matrixHeight)) {
			return false;
		}
		if(((ix == (matrixWidth - 1)) && (iy % 2 != 0))) {
			return false;
		}
		if(ballMatrix[ix, iy] != null) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Gets the matrix random ball.
	/// </summary>
	/// <returns>The matrix random ball.</returns>
	private GameObject getMatrixRandomBall() {
		return GameManagerScript.GetRandomList<GameObject>(getMatrixBallList());
	}

	/// <summary>
	/// Matches on colour alone, so special balls of that colour are included.
	/// </summary>
	private List<GameObject> getMatrixColorBallList(BallScript.BallColor color) {
		List<GameObject> r = new List<GameObject>();
		List<GameObject> mList = getMatrixBallList();
		foreach(GameObject ball in mList) {
			if((ball.GetComponent<BallScript>().color == color)) {
				r.Add(ball);
			}
		}
		return r;
	}

	/// <summary>
	/// Finds the lowest occupied row and returns (row + 1) row spacings, each 0.875 of a cell;
	/// lowest row 3 with cell 1 gives 3.5. Returns 0 for an empty grid.
	/// </summary>
	public float getLastBallPositionY() {
		for(int iy = matrixHeight - 1; iy >= 0; iy--) {
			for(int ix = 0; ix < matrixWidth; ix++) {
				GameObject ball = ballMatrix[ix, iy];
				if(ball != null) {
					return (((float)(iy + 1)) * (gameSetup.ballSize * GameManagerScript.spritePlane * 0.875f * ballPerInCanvas));
				}
			}
		}
		return 0.0f;
	}

	/// <summary>
	/// Lowest occupied row index plus one, so a grid whose lowest ball is in row 3 reports 4; 0
	/// when empty.
	/// </summary>
	public int getMatrixNumLines() {
		for(int iy = matrixHeight - 1; iy >= 0; iy--) {
			for(int ix = 0; ix < matrixWidth; ix++) {
				GameObject ball = ballMatrix[ix, iy];
				if(ball != null) {
					return iy + 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Iterates a snapshot list, so clearing cells inside dropBall does not disturb the loop.
	/// </summary>
	public void dropAllBalls () {
		List<GameObject> bList = getMatrixBallList();
		foreach(GameObject b in bList) {
			dropBall(b);
		}
	}

	/// <summary>
	/// Starting at the lowest occupied row and moving down, returns the first empty cell, columns
	/// scanned left to right, that touches at least one ball. It expects a non-empty grid.
	/// </summary>
	public Vector2 getFirstEmptyIndex() {
		int iy = getMatrixNumLines() - 1;
		while(true) {
			for(int ix = 0; ix < matrixWidth; ix++) {
				int numAdBalls = getAdjacentBallsArray(ix, iy).Count;
				if(ballMatrix[ix, iy] == null && numAdBalls > 0) {
					return new Vector2(ix, iy);
				}
			}
			iy++;
		}
	}
}
