/*
 * Drives one pooled game ball. initBall configures it, shoot or shootToMatrix launches it,
 * FixedUpdate moves it each physics step, and the trigger callbacks settle it. When a moving ball
 * touches a fixed ball or the attach line, it converts its position into a neighbouring hex-grid
 * cell (calculateFixedPosition, getAdjacentPosition, worldToMatrix) and passes itself to the
 * matrix through setFixedBall, or drops if no cell fits. The flags isMoving, isShotToMatrix,
 * isFalling and isFixed choose which motion and collision branches run, and isInstanceDead
 * silences a parked ball. destroyBall parks the ball off-screen and deactivates it for reuse.
 */
using UnityEngine;

public class BallScript : MonoBehaviour {

/// <summary>
/// Travel direction while isMoving. It is applied as given, without normalising, and wall and
/// up-wall hits negate one of its components.
/// </summary>
public Vector2 direction;

public float speed = 25f;

/// <summary>
/// Displacement per physics step during a shootToMatrix flight. Unlike direction, it is added to
/// the position without a timestep factor, and gravity lowers its y each step.
/// </summary>
private Vector2 sdir;

public bool isMoving;

private bool isFalling;

/// <summary>
/// Vertical displacement per step while falling. initBall sets it to zero, and it grows more
/// negative each step.
/// </summary>
private float fallingSpeed;

/// <summary>
/// Shared by falling and shootToMatrix flight, and both use only half of it per unit of time.
/// </summary>
private float gravity = 0.5f;

private bool isShotToMatrix;

/// <summary>
/// Grid column, with -1 meaning no cell. When another ball lands against this one, ix and iy are
/// read as the fixed ball's cell.
/// </summary>
public int ix = -1;

public int iy = -1;

public bool isFinal;

/// <summary>
/// The integer value of each colour is used in the regular texture path. The six EYE_ values load
/// ball_anim and every other colour loads ameba_anim.
/// </summary>
public enum BallColor {EYE_YELLOW=0, EYE_BLUE, EYE_PURPLE, EYE_RED, EYE_BLACK, EYE_GREEN,
	AMEBA_YELLOW, AMEBA_BLUE, AMEBA_PURPLE, AMEBA_RED, AMEBA_BLACK, AMEBA_GREEN,
	BALL_NONE=50};

public BallColor color;

public BallScript.BallType type;

/// <summary>
/// This class only clears the flag. Its code reads it as meaning the ball occupies a matrix cell,
/// which gates collisions and the defeat check.
/// </summary>
public bool isFixed;

public GameObject matrix;

private GameManagerScript gameManager;

private GameStateScript gameState;

private GameSetup gameSetup;

public bool isComboKeeper;

/// <summary>
/// Values above 1 show a combo overlay whose texture name is built from the number.
/// </summary>
public int comboMultiplier = 1;

public int timeValue;

private int drillCount;

private bool isFrozen;

/// <summary>
/// The integer value of each type is used in the special texture and animation paths, e.g.
/// FREEZE_BALL loads special_7.
/// </summary>
public enum BallType {REGULAR_BALL=0, CHAMALEON_BALL=1, QUESTION_BALL=2, PET_BALL=3,
	DRILL_BALL=4, BOMB_BALL=5, UNBREAKABLE_BALL=6, FREEZE_BALL=7, FRENZY_BALL=8, RANDOM_BALL=9, ATTACH_BALL=10};

public GameObject explosionPrefab;

/// <summary>
/// Decays toward zero in FixedUpdate while the ball is fixed. A nonzero value also blocks the
/// DefeatLine game-over check.
/// </summary>
public Vector3 offset;

private Vector3 currentForce;

public GameObject eyePrefab;

/// <summary>
/// Starts true, and destroyBall sets it back to true, so every callback in this class returns early
/// until the ball is handed out again.
/// </summary>
public bool isInstanceDead=true;

private PoolManager poolManager;

	/// <summary>
	/// Finds the shared managers once by tag or name. If one is absent from the scene, GetComponent
	/// is called on null and Start throws.
	/// </summary>
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
	}
	
	/// <summary>
	/// Runs up to three independent motions per step: offset decay, shootToMatrix flight, and
	/// straight travel or falling.
	/// </summary>
	void FixedUpdate () {

		// Pooled balls that are parked stay inert until PoolManager.getBall hands them out again.
		if(isInstanceDead==true)
			return;

		// Each step removes 5·dt of the offset, so with dt = 0.02 it keeps 90% per step. It snaps
		// to exactly zero below 0.1, so the equality test in OnTriggerStay can eventually pass.
		if(offset!=Vector3.zero && isFixed==true)
		{
			offset -= offset*Time.deltaTime*5f;
			
			if(offset.magnitude<0.1f)
			{
				offset = Vector3.zero;
			}
		}
		
		if(isShotToMatrix)
		{
			// With gravity 0.5 and dt 0.02, each step subtracts 0.005 from sdir.y, bending the
			// shot into an arc.
			sdir += new Vector2(0f, -(gravity*0.5f)*Time.deltaTime);
			transform.position += new Vector3(sdir.x, sdir.y, 0f);

			gameState.checkBallLayers(transform.position);
		}

		if(isMoving)
		{
			// Distance is scaled by the ball's x scale, so smaller balls travel proportionally
			// slower. With speed 25, scale 0.1 and dt 0.02, the ball moves 0.05 units per step.
			transform.position += new Vector3(direction.x*speed*transform.localScale.x*Time.fixedDeltaTime, direction.y*speed*transform.localScale.x*Time.fixedDeltaTime, 0f);
			
			gameState.checkBallLayers(transform.position);
		}
		else if(isFalling)
		{
			// Falling applies only when not moving, and drop clears isMoving for this reason.
			fallingSpeed += -gravity*0.5f*Time.deltaTime;
			transform.position += new Vector3(0f, fallingSpeed, 0f);
		}
	}

	/// <summary>
	/// Resets every motion flag, offset and force, so a recycled pool ball starts clean. It hides
	/// all overlays, picks the sprite, and only then re-shows the overlays the arguments ask for.
	/// </summary>
	public void initBall(BallColor ballColor, BallType ballType, int cMultiplier, bool comboKeeper, int tValue)
	{
		isMoving = false;
		isFalling = false;
		isShotToMatrix = false;
		fallingSpeed = 0f;
		isFixed = false;
		offset = Vector3.zero;
		currentForce = Vector3.zero;

		// Re-enabled because the end of FixAnimation hides the renderer in OnFinished.
		renderer.enabled=true;
		
		// Hides all three overlay children first, so none left over from a previous use remains
		// visible. FindChild yields null if a child is missing, and the next line would then
		// throw.
		Transform combo = transform.FindChild("ComboMultiplier");
		combo.transform.renderer.enabled = false;

		combo = transform.FindChild("ComboKeeper");
		combo.transform.renderer.enabled = false;

		combo = transform.FindChild("TimeValue");
		combo.transform.renderer.enabled = false;

		type = ballType;

		// Regular balls are textured by colour and special balls by type, but both store the
		// colour. revealQuestionBall later relies on that stored colour.
		if (type == BallType.REGULAR_BALL)
		{
			color = ballColor;
			GetComponent<Sprite>().CreateMaterial(null, Resources.Load("Textures/Balls/ball_" + (int) color) as Texture2D, true);

			// The six eye colours, values 0 to 5, use one animation set, and the ameba colours use
			// the other.
			if(color==BallColor.EYE_BLACK || color==BallColor.EYE_BLUE || color==BallColor.EYE_GREEN || color==BallColor.EYE_PURPLE ||
				color==BallColor.EYE_RED || color==BallColor.EYE_YELLOW)
			{
				GetComponent<Sprite>().XmlAnimData = Resources.Load("Animations/Balls/ball_anim") as TextAsset;
			}
			else
			{
				GetComponent<Sprite>().XmlAnimData = Resources.Load("Animations/Balls/ameba_anim") as TextAsset;
			}

			GetComponent<Sprite>().SetUp();
		}
		else
		{
			color = ballColor;
			GetComponent<Sprite>().CreateMaterial(null, Resources.Load("Textures/Balls/Special/special_" + (int) type) as Texture2D, true);
			
			GetComponent<Sprite>().XmlAnimData = Resources.Load("Animations/Balls/specialball" + (int) type + "_anim") as TextAsset;

			GetComponent<Sprite>().SetUp();
		}

		GetComponent<Sprite>().Play("Idle", false,false,0);

		comboMultiplier = cMultiplier;

		// Only multipliers above 1 get an overlay; a multiplier of 3 loads
		// Textures/Combo/x3_combo.
		if(comboMultiplier>1)
		{
			combo = transform.FindChild("ComboMultiplier");
			combo.transform.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Combo/x" + comboMultiplier + "_combo") as Texture2D);
			combo.transform.renderer.enabled = true;
		}

		isComboKeeper = comboKeeper;
		timeValue = tValue;
		
		// A time value of 5 loads Textures/Combo/5_sec; zero or negative values leave the overlay
		// hidden.
		if(timeValue>0)
		{
			combo = transform.FindChild("TimeValue");
			combo.transform.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Combo/" + timeValue + "_sec") as Texture2D);
			combo.transform.renderer.enabled = true;
		}

	}

	/// <summary>
	/// Starts the sprite trail and moves the ball to the MovingBall layer before FixedUpdate begins
	/// moving it along ballDirection.
	/// </summary>
	public void shoot(Vector2 ballDirection)
	{
		GetComponent<SpriteTrailScript>().start();
		gameObject.layer = LayerMask.NameToLayer("MovingBall");

		isMoving = true;
		direction = ballDirection;
	}

	/// <summary>
	/// The speed parameter hides the field of the same name. The product is a per-step displacement
	/// that FixedUpdate adds without a timestep factor, and no trail is started here.
	/// </summary>
	public void shootToMatrix(Vector2 ballDirection, float speed)
	{
		gameObject.layer = LayerMask.NameToLayer("MovingBall");

		isShotToMatrix = true;
		sdir = ballDirection*speed;
		
	}

	public void setDirection(Vector2 ballDirection)
	{
		direction = ballDirection;
	}

	/// <summary>
	/// Wall contact is reported upward only for a ball that is neither moving nor fixed.
	/// DontRequireReceiver means a missing handler raises no error.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if(isInstanceDead==true)
			return;

		string otherTag = other.gameObject.tag;

		if(otherTag == "Wall")
		{
			if(isMoving == false && isFixed == false)
			{
				matrix.SendMessageUpwards("MatrixCollision", other.transform.position, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if(otherTag == "DefeatLine")
		{
			// Game over fires only for a fully settled ball that is fixed, still and not falling,
			// with its offset decayed to zero. Bomb, chameleon, freeze and frenzy balls never
			// trigger it.
			if(isFixed == true && isMoving == false && isFalling == false && offset == Vector3.zero &&
				type!=BallType.BOMB_BALL && type!=BallType.CHAMALEON_BALL && type!= BallType.FREEZE_BALL && type!= BallType.FRENZY_BALL)
			{
				gameState.gameOver(matrix.GetComponent<MatrixScript>());
			}
		}

	}

	void OnTriggerEnter(Collider other)
	{
		if(isInstanceDead==true)
			return;

		string otherTag = other.gameObject.tag;

		if(otherTag == "Ball")
		{
			// Only the unfixed ball of a colliding pair acts, so each contact is handled once,
			// from the side of the free ball.
			if(isFixed==false)
			{
				Debug.Log("Collide + " + Time.time + ": " + other.GetComponent<BallScript>().color);
				
				BallScript otherBall = other.gameObject.GetComponent<BallScript>();
				
				if(isMoving == true && otherBall.isFixed == true)
				{
					
					// A drill ball explodes regular and question balls and keeps moving. Any other
					// type stops it: it drops, and the matrix is asked to recheck drops,
					// relocation and attach balls.
					if(type==BallType.DRILL_BALL)
					{
						if(otherBall.type==BallType.REGULAR_BALL || otherBall.type==BallType.QUESTION_BALL)
						{
							other.GetComponent<BallScript>().matrix.GetComponent<MatrixScript>().explodeBall(other.gameObject);
						}
						else
						{
							drop();
							StartCoroutine(otherBall.matrix.GetComponent<MatrixScript>().checkMatrixBallsToDrop());			
							
							gameState.ballRelocated(otherBall.matrix);
							otherBall.matrix.GetComponent<MatrixScript>().checkAttachBallsToDestroy();
							
						}
					}
					else
					{
						
						if(otherBall.type==BallScript.BallType.UNBREAKABLE_BALL)
						{
							AudioManager.SetAudioPlay(AudioManager.SoundType.SFX,Resources.Load("Audio/SFX/130_bolaIrrompible") as AudioClip,false);
						}
						
						// Passes this ball as the one to place, next to the fixed ball it touched,
						// with isFinal set to false.
						calculateFixedPosition(otherBall.matrix, other.gameObject, gameObject, false);
						
						isMoving = false;
						
						gameObject.layer = LayerMask.NameToLayer("InactiveBall");
						
					}
					
				}
				else if(isShotToMatrix == true && otherBall.isFixed == true)
				{
					// A shot ball asks the matrix for an empty cell near the ball it hit. If none
					// comes back as (-1, -1), it keeps flying and may try again on the next
					// contact.
					MatrixScript m = otherBall.matrix.GetComponent<MatrixScript>();
					int ix = other.gameObject.GetComponent<BallScript>().ix;
					int iy = other.gameObject.GetComponent<BallScript>().iy;
					int nix = (int) m.getMatrixEmptySpace(ix,iy).x;
					int niy = (int) m.getMatrixEmptySpace(ix,iy).y;
					
					if(nix!=-1 && niy!=-1)
					{
						m.setFixedBall(gameObject, nix, niy, false, false);
						isShotToMatrix = false;
						gameObject.layer = LayerMask.NameToLayer("InactiveBall");
					}
					
				}
			}
		}
		
		// This is a plain if rather than else-if, so a Ball contact also runs through this chain.
		// The tag tests below are exclusive, so only one branch runs.
		if(otherTag == "AttachFinalPoint")
		{
			if(isMoving == true && isFixed == false)
			{
				if(type==BallType.DRILL_BALL)
				{
					drop();
					StartCoroutine(other.gameObject.GetComponent<AttachFinalPointScript>().matrix.GetComponent<MatrixScript>().checkMatrixBallsToDrop());			
					
					gameState.ballRelocated(other.gameObject.GetComponent<AttachFinalPointScript>().matrix);
					other.gameObject.GetComponent<AttachFinalPointScript>().matrix.GetComponent<MatrixScript>().checkAttachBallsToDestroy();
				}
				else
				{
					// Hitting the attach line places the ball in the top row, at the column
					// beneath it.
					calculateFixedPositionFinal(other.gameObject.GetComponent<AttachFinalPointScript>().matrix, gameObject);
					isMoving = false;
					
					gameObject.layer = LayerMask.NameToLayer("InactiveBall");
				}
				
				isMoving = false;
			}
		}
		else if(otherTag == "Wall")
		{
			if(isShotToMatrix==true)
			{
				// A wall reflects only the horizontal component, so (0.6, 0.8) becomes (-0.6,
				// 0.8). The bounce sound plays even when neither flight flag is set.
				sdir.x = -sdir.x;
			}
			else if(isMoving == true)
			{
				direction = new Vector2(-direction.x, direction.y);
			}
			
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX,Resources.Load("Audio/SFX/90_bolaRebota") as AudioClip,false);
		}
		else if(otherTag == "UpWall")
		{
			if(isMoving == true && isFixed == false)
			{
				// A top-wall hit reflects only the vertical component, and only for a free moving
				// ball.
				direction = new Vector2(direction.x, -direction.y);

				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX,Resources.Load("Audio/SFX/90_bolaRebota") as AudioClip,false);
			}
		}
		else if(otherTag == "EndLine" && isFixed == false)
		{
			// A moving ball is reported through ballRelocated before parking. A ball that was
			// falling or shot is parked without that report.
			if(isMoving == true)
			{
				GetComponent<SpriteTrailScript>().destroy();
				gameState.ballRelocated(matrix);
			}
			
			destroyBall();
		}
		else if(otherTag == "Planet")
		{
			if(isMoving == true)
			{
				destroyBall();
			}
		}
	}

	/// <summary>
	/// Records the owning matrix only; ix and iy are not written here.
	/// </summary>
	public void fixInMatrix(GameObject ballMatrix, int mix, int miy)
	{
		matrix = ballMatrix;
	}

	/// <summary>
	/// fallingSpeed is not reset, so the fall continues from its current value, which is zero after
	/// initBall.
	/// </summary>
	public void drop()
	{
		isMoving = false;
		isFalling = true;
		isFixed = false;
	}

	/// <summary>
	/// Finds the cell beside fixedBall in the direction the ball came from. The angle is measured
	/// relative to the matrix's up axis, so a rotated matrix still maps correctly. If no neighbour
	/// fits, the ball drops.
	/// </summary>
	private void calculateFixedPosition(GameObject matrix, GameObject fixedBall, GameObject notFixedBall, bool isFinal)
	{
		
		Debug.Log("Fixed Ball Color: " + fixedBall.GetComponent<BallScript>().color);
		
		int ix = fixedBall.GetComponent<BallScript>().ix;
		int iy = fixedBall.GetComponent<BallScript>().iy;
		
		Vector3 v1 = transform.position - fixedBall.transform.position;
		v1.Normalize();
		
		// A positive dot means the ball's centre has already passed the fixed ball along its path.
		// For example, a ball moving up at (0, 1) that ends up above its target has a positive
		// dot.
		float dot = Vector3.Dot(v1, new Vector3(direction.x, direction.y, 0f));
		Debug.Log("Dot: " + dot);
		
		Debug.Log("v1: " + v1);
		Debug.Log("v2: " + direction);
		
		Vector3 direc;
		
		if(dot > 0)
		{
			// This is one ball diameter in world units, the same cell size that worldToMatrix
			// divides by. Stepping back by it estimates where the ball was on approach.
			float ballSize = GameManagerScript.spritePlane*(gameSetup.ballSize*matrix.GetComponent<MatrixScript>().ballPerInCanvas);

			Vector3 bp = transform.position-new Vector3(direction.normalized.x, direction.normalized.y, 0f)*ballSize;
			
			direc = bp - fixedBall.transform.position;
		}
		else
		{
			direc = transform.position - fixedBall.transform.position;
		}
		
		direc.Normalize();
		
		// A flipped matrix mirrors x, so the angle sectors still line up with its own columns.
		if(matrix.GetComponent<MatrixScript>().isFliped==true)
		{
			direc.x = -direc.x;
		}
		
		// Both angles are measured from +y toward +x, so the matrix's own rotation drops out of
		// the difference.
		float a1 = Mathf.Atan2(matrix.transform.up.x, matrix.transform.up.y) * Mathf.Rad2Deg;
		float direcAngle = Mathf.Atan2(direc.x, direc.y) * Mathf.Rad2Deg;
		float angle = Mathf.DeltaAngle(a1, direcAngle);
		
		// DeltaAngle gives a value in [-180, 180]. This folds it into [0, 360) to match the
		// sectors in getAdjacentPosition. For example, -30 becomes 330, the upper-left sector.
		if(angle<0)
			angle = 360+angle;

		// getAdjacentPosition is evaluated twice with the same arguments, once for each
		// coordinate.
		int nix = (int) getAdjacentPosition(matrix.GetComponent<MatrixScript>(), ix, iy, angle).x;
		int niy = (int) getAdjacentPosition(matrix.GetComponent<MatrixScript>(), ix, iy, angle).y;
		
		if(nix!=-1 && niy!=-1)
		{
			GetComponent<SpriteTrailScript>().destroy();
			
			// Special balls pass false as the last argument and play FixAnimation. When that
			// animation finishes, OnFinished hides the ball and starts checkFixedBall. Regular
			// balls pass true.
			if(type==BallType.BOMB_BALL ||type==BallType.CHAMALEON_BALL || type==BallType.FREEZE_BALL || type==BallType.FRENZY_BALL)
			{
				Debug.Log("FIXED BALL");
				matrix.GetComponent<MatrixScript>().setFixedBall(notFixedBall, nix, niy, isFinal, false);
				GetComponent<Sprite>().Play("FixAnimation",false,false,0);
				
				if(type == BallType.CHAMALEON_BALL)
				{
					AudioManager.SetAudioPlay(AudioManager.SoundType.SFX,Resources.Load("Audio/SFX/70_bolaCamaleon") as AudioClip,false);
				}
				else
					if(type == BallType.FREEZE_BALL)
					{
						AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/120_bolaFreeze") as AudioClip,false);
					}
				else
					if(type == BallType.FRENZY_BALL)
					{
						AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/410_bolaJokerRie") as AudioClip,false);
					}
				
			}
			else
			{
				matrix.GetComponent<MatrixScript>().setFixedBall(notFixedBall, nix, niy, isFinal, true);
			}
		}
		else
		{
			// No valid neighbour was found, so the ball falls and the shot is reported as
			// relocated.
			notFixedBall.GetComponent<BallScript>().drop();
			gameState.ballRelocated(matrix);
		}
	}
	
	/// <summary>
	/// Places a ball that hit the attach line into row 0 at the column found by worldToMatrix. If
	/// that cell is taken, it falls back to the neighbour search around the occupying ball.
	/// </summary>
	private void calculateFixedPositionFinal(GameObject matrix, GameObject notFixedBall)
	{
		GetComponent<SpriteTrailScript>().destroy();
		
		int ix = (int) worldToMatrix(matrix, notFixedBall.transform.position.x, notFixedBall.transform.position.y).x;
		int iy = 0;
		
		Debug.Log("nix: " + ix + " - niy: " + iy);
		
		if(matrix.GetComponent<MatrixScript>().isIndexEmpty(ix, iy)==false)
		{
			calculateFixedPosition(matrix, matrix.GetComponent<MatrixScript>().getMatrixBall(ix, iy), notFixedBall, false);
		}
		else
		{
			
			// Clamps a column just outside the grid back onto an edge: -1 becomes 0, and
			// matrixWidth becomes matrixWidth - 1.
			if(ix == -1 && matrix.GetComponent<MatrixScript>().isIndexEmpty(ix, iy)==true)
			{
				ix = 0;
			}
			else
				if(ix == matrix.GetComponent<MatrixScript>().matrixWidth && matrix.GetComponent<MatrixScript>().isIndexEmpty(ix, iy)==true)
				{
					ix = matrix.GetComponent<MatrixScript>().matrixWidth-1;
				}
			
			if(type==BallType.BOMB_BALL ||type==BallType.CHAMALEON_BALL || type==BallType.FREEZE_BALL || type==BallType.FRENZY_BALL)
			{
				matrix.GetComponent<MatrixScript>().setFixedBall(notFixedBall, ix, iy, true, false);
				GetComponent<Sprite>().Play("FixAnimation",false,false,0);
				
				if(type == BallType.CHAMALEON_BALL)
				{
					AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/70_bolaCamaleon") as AudioClip,false);
				}
				else
					if(type == BallType.FREEZE_BALL)
					{
						AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/120_bolaFreeze") as AudioClip,false);
					}
				else
					if(type == BallType.FRENZY_BALL)
					{
						AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/410_bolaJokerRie") as AudioClip,false);
					}
			}
			else
			{
				matrix.GetComponent<MatrixScript>().setFixedBall(notFixedBall, ix, iy, true, true);
			}
		}
	}
	
	private Vector2 worldToMatrix(GameObject matrix, float posx, float posy)
	{
		// Half the grid width in world units, using integer division, so a width of 9 counts 4
		// cells. Adding it moves the matrix's left edge to x = 0.
		float offsetW = ((matrix.GetComponent<MatrixScript>().matrixWidth/2) * GameManagerScript.spritePlane*(gameSetup.ballSize*matrix.GetComponent<MatrixScript>().ballPerInCanvas));
		
		float pixelPosX = (posx - matrix.transform.position.x + (offsetW));
		// y is negated, so row numbers increase downward from the matrix origin.
		float pixelPosY = -(posy - matrix.transform.position.y);
		
		// With width 8, cell size 1 and the matrix at x = 0, posx = -3.5 gives 0.5 and column 0,
		// while posx = -4.2 gives -0.2 and column -1.
		int boardPosX = Mathf.FloorToInt(pixelPosX/(gameSetup.ballSize*GameManagerScript.spritePlane*matrix.GetComponent<MatrixScript>().ballPerInCanvas));
		int boardPosY = Mathf.FloorToInt(pixelPosY/(gameSetup.ballSize*GameManagerScript.spritePlane*matrix.GetComponent<MatrixScript>().ballPerInCanvas));
		
		return new Vector2(boardPosX, boardPosY);
	}
	
	/// <summary>
	/// Splits the angle, measured clockwise from up, into six sectors: up-right, right, down-right,
	/// down-left, left and up-left. Each sector tries a primary neighbour and then fallbacks, and
	/// returns the first one isIndexCorrect accepts, or (-1, -1) if none passes. Odd rows sit half
	/// a cell to the right of even rows.
	/// </summary>
	private Vector2 getAdjacentPosition(MatrixScript matrix, int ix, int iy, float angle)
	{
		Debug.Log("ix: " + ix + " - iy: " + iy);
		
		if(angle >= 0f && angle < 67.5f)
		{
			Debug.Log("Superior derecha");
			int nix = ix;
			// From (3, 2) at 30 degrees the result is (3, 1); from the odd row (3, 3) it is (4,
			// 2).
			if(iy%2!=0)
			{
				nix = ix+1;
			}
			int niy = iy-1;
			if(matrix.isIndexCorrect(nix, niy) == true)													
			{
				return new Vector2(nix, niy);
			}
			
			
			// First fallback is the right neighbour in the same row; the next is the up-left cell.
			int nix2 = ix+1;
			int niy2 = iy;
			if(matrix.isIndexCorrect(nix2, niy2) == true)													
			{
				return new Vector2(nix2, niy2);
			}
			
			
			int nix1 = ix-1;
			int niy1 = iy-1;
			
			if(iy%2!=0)
			{
				nix1 = ix;
			}
			
			Debug.Log("nix: " + nix + " - niy: " + niy);
			Debug.Log("n1ix: " + nix1 + " - n1iy: " + niy1);
			Debug.Log("n2ix: " + nix2 + " - n2iy: " + niy2);
			
			if(matrix.isIndexCorrect(nix1, niy1)==true)
			{
				return new Vector2(nix1, niy1);
			}
			
			return new Vector2(-1f, -1f);
		}
		else
			if(angle >= 67.5f && angle < 112.5f)
			{
				
				Debug.Log("Derecha");
				// Tries right first, then down-right, then up-right.
				int nix = ix+1;
				int niy = iy;
				
				if(matrix.isIndexCorrect(nix, niy) == true)													
				{
					return new Vector2(nix, niy);
				}
				
				
				
				int nix2 = ix;
				int niy2 = iy+1;
				
				if(iy%2 != 0)
				{
					nix2 = ix+1;
				}
				
				if(matrix.isIndexCorrect(nix2, niy2) == true)													
				{
					return new Vector2(nix2, niy2);
				}
				
				
				int nix1 = ix;
				int niy1 = iy-1;
				
				if(iy%2 != 0)
				{
					nix1 = ix+1;
				}
				
				Debug.Log("nix: " + nix + " - niy: " + niy);
				Debug.Log("n1ix: " + nix1 + " - n1iy: " + niy1);
				Debug.Log("n2ix: " + nix2 + " - n2iy: " + niy2);
				
				if(matrix.isIndexCorrect(nix1, niy1)==true)
				{
					return new Vector2(nix1, niy1);
				}
				
				return new Vector2(-1f, -1f);
			}
			else
				if(angle >= 112.5f && angle < 180f)
				{
					
					Debug.Log("Inferior derecha");
					int nix = ix;
					if(iy%2!=0)
					{
						nix = ix+1;
					}
					int niy = iy+1;
					
					if(matrix.isIndexCorrect(nix, niy) == true)													
					{
						return new Vector2(nix, niy);
					}
					
					
					
					// Falls back to the down-left cell, the one left of the primary, and then to
					// the right neighbour.
					int nix1 = nix-1;
					int niy1 = niy;
					
					if(matrix.isIndexCorrect(nix1, niy1) == true)													
					{
						return new Vector2(nix1, niy1);
					}
					
					int nix2 = ix+1;
					int niy2 = iy;
					
					Debug.Log("nix: " + nix + " - niy: " + niy);
					Debug.Log("n1ix: " + nix1 + " - n1iy: " + niy1);
					Debug.Log("n2ix: " + nix2 + " - n2iy: " + niy2);
					
					if(matrix.isIndexCorrect(nix2, niy2)==true)
					{
						return new Vector2(nix2, niy2);
					}
					return new Vector2(-1f, -1f);
					
				}
				else
					if(angle >= 180f && angle < 247.5f)
					{
						
						Debug.Log("Inferior izquierda");
						int nix = ix-1;
						if(iy%2!=0)
						{
							nix = ix;
						}
						int niy = iy+1;
						if(matrix.isIndexCorrect(nix, niy) == true)													
						{
							return new Vector2(nix, niy);
						}
						
						
						
						int nix1 = nix+1;
						int niy1 = niy;
						
						if(matrix.isIndexCorrect(nix1, niy1) == true)													
						{
							return new Vector2(nix1, niy1);
						}
						
						// The third choice works out to the left neighbour for either row parity:
						// for (3, 2) it is (2, 2), and for (3, 3) it is also (2, 2).
						int nix2 = nix;
						int niy2 = niy-1;
						
						if(niy2%2!=0)
						{
							nix2 = nix-1;
						}
						
						Debug.Log("nix: " + nix + " - niy: " + niy);
						Debug.Log("n1ix: " + nix1 + " - n1iy: " + niy1);
						Debug.Log("n2ix: " + nix2 + " - n2iy: " + niy2);
						
						if(matrix.isIndexCorrect(nix2, niy2)==true)
						{
							return new Vector2(nix2, niy2);
						}
						
						return new Vector2(-1f, -1f);
					}
					else
						if(angle >= 247.5f && angle < 292.5f)
						{
							
							Debug.Log("Izquierda");
							int nix = ix-1;
							int niy = iy;
							if(matrix.isIndexCorrect(nix, niy) == true)													
							{
								return new Vector2(nix, niy);
							}
							
							
							
							// The fallbacks after left are down-left and then up-left. The parity
							// test on the target row applies the half-cell shift.
							int nix2 = nix+1;
							int niy2 = niy+1;
							
							if(niy2%2!=0)
							{
								nix2 = nix;
							}
							if(matrix.isIndexCorrect(nix2, niy2) == true)													
							{
								return new Vector2(nix2, niy2);
							}
							
							int nix1 = nix+1;
							int niy1 = niy-1;
							
							if(niy1%2!=0)
							{
								nix1 = nix;
							}
							
							Debug.Log("nix: " + nix + " - niy: " + niy);
							Debug.Log("n1ix: " + nix1 + " - n1iy: " + niy1);
							Debug.Log("n2ix: " + nix2 + " - n2iy: " + niy2);
							
							
							if(matrix.isIndexCorrect(nix1, niy1)==true)
							{
								return new Vector2(nix1, niy1);
							}
							
							int nix3 = nix+1;
							int niy3 = niy+1;
							
							if(niy3%2!=0)
							{
								nix2 = nix+2;
							}
							// One more cell, (ix, iy + 1), is tried only for balls against column
							// 0.
							if(ix == 0)
							{
								if(matrix.isIndexCorrect(nix3, niy3)==true)
								{
									return new Vector2(nix3, niy3);
								}
							}
							
							return new Vector2(-1f, -1f);
						}
						else
						{
							Debug.Log("Superior izquierda");
							int nix = ix-1;
							if(iy%2!=0)
							{
								nix = ix;
							}
							int niy = iy-1;
							if(matrix.isIndexCorrect(nix, niy) == true)													
							{
								return new Vector2(nix, niy);
							}
							
							
							
							// After the primary cell, tries the left neighbour and then the
							// up-right cell.
							int nix2 = nix;
							int niy2 = niy+1;
							
							if(niy2%2!=0)
							{
								nix2 = nix-1;
							}
							
							if(matrix.isIndexCorrect(nix2, niy2) == true)													
							{
								return new Vector2(nix2, niy2);
							}
							
							
							int nix1 = nix+1;
							int niy1 = niy;
							
							Debug.Log("nix: " + nix + " - niy: " + niy);
							Debug.Log("n1ix: " + nix1 + " - n1iy: " + niy1);
							Debug.Log("n2ix: " + nix2 + " - n2iy: " + niy2);
							
							if(matrix.isIndexCorrect(nix1, niy)==true)
							{
								return new Vector2(nix1, niy);
							}
							return new Vector2(-1f, -1f);
						}
	}
	
	/// <summary>
	/// Called with an animation name when a sprite animation finishes. Any name other than these
	/// two is ignored.
	/// </summary>
	public void OnFinished(string animName)
	{
		if(animName == "Explode")
		{
			destroyBall();
		}
		
		if(animName == "FixAnimation")
		{
			Debug.Log("FINISHED ANIMATION!!");
			// The ball is hidden before checkFixedBall runs, and initBall re-enables the renderer
			// on reuse.
			renderer.enabled=false;
			
			StartCoroutine(matrix.GetComponent<MatrixScript>().checkFixedBall(gameObject));
		}
	}

	/// <summary>
	/// Sets the flag and shows the Frozen child overlay.
	/// </summary>
	public void setFrozen()
	{
		isFrozen = true;
		
		Transform frozen = transform.FindChild("Frozen");
		frozen.transform.renderer.enabled = true;
	}

	/// <summary>
	/// Always loads the regular colour texture and animation, whatever ballType is given, and
	/// leaves the combo and time overlays untouched.
	/// </summary>
	public void convertTo(BallScript.BallColor ballColor, BallScript.BallType ballType)
	{
		color = ballColor;
		type = ballType;
		
		GetComponent<Sprite>().CreateMaterial(null, Resources.Load("Textures/Balls/ball_" + (int) color) as Texture2D, true);
		
		if(color==BallColor.EYE_BLACK || color==BallColor.EYE_BLUE || color==BallColor.EYE_GREEN || color==BallColor.EYE_PURPLE ||
			color==BallColor.EYE_RED || color==BallColor.EYE_YELLOW)
		{
			GetComponent<Sprite>().XmlAnimData = Resources.Load("Animations/Balls/ball_anim") as TextAsset;
		}
		else
		{
			GetComponent<Sprite>().XmlAnimData = Resources.Load("Animations/Balls/ameba_anim") as TextAsset;
		}
		GetComponent<Sprite>().SetUp();

		GetComponent<Sprite>().Play("Idle", false,false,0);

	}

	/// <summary>
	/// Turns the ball into a regular ball, using the colour stored at initBall time, which question
	/// balls keep even though their texture was chosen by type.
	/// </summary>
	public void revealQuestionBall()
	{
		type = BallType.REGULAR_BALL;
		
		GetComponent<Sprite>().CreateMaterial(null, Resources.Load("Textures/Balls/ball_" + (int) color) as Texture2D, true);
		
		if(color==BallColor.EYE_BLACK || color==BallColor.EYE_BLUE || color==BallColor.EYE_GREEN || color==BallColor.EYE_PURPLE ||
		   color==BallColor.EYE_RED || color==BallColor.EYE_YELLOW)
		{
			GetComponent<Sprite>().XmlAnimData = Resources.Load("Animations/Balls/ball_anim") as TextAsset;
		}
		else
		{
			GetComponent<Sprite>().XmlAnimData = Resources.Load("Animations/Balls/ameba_anim") as TextAsset;
		}
		
		GetComponent<Sprite>().SetUp();
		
		GetComponent<Sprite>().Play("Idle", false,false,0);
		
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/150_bolaSorpresaTransforma") as AudioClip,false);

	}

	public void explodeBombBall()
	{
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/140_bolaBombaExplota") as AudioClip,false);

		// A fresh explosion object is instantiated on every call. It is placed at z = -1 rather
		// than at the ball's own z, and its animation returns to Idle when it finishes.
		GameObject explosion = Instantiate(explosionPrefab) as GameObject;
		explosion.transform.position = new Vector3(transform.position.x, transform.position.y, -1f);
		explosion.GetComponent<Sprite>().Play("Explode", "Idle",0);
	}

	public void addForce(Vector3 force)
	{
		// The force is stored at a fifth of its size: (1, 0, 0) becomes 0.2, which then decays in
		// FixedUpdate.
		offset = force/5f;

		
	}

	/// <summary>
	/// Returns the ball to the pool. It turns off the trail, moves the ball to the inactive layer,
	/// parks it at (-1000, -1000, -1000) and deactivates it with all its children.
	/// </summary>
	public void destroyBall()
	{
		GetComponent<SpriteTrailScript>().destroy();
		
		gameObject.layer = LayerMask.NameToLayer("InactiveBall");
		
		// Set before the object is deactivated, so any trigger or finish callback still delivered
		// to this ball returns immediately.
		isInstanceDead = true;
		GetComponent<Sprite>().Stop();
		
		transform.position = new Vector3(-1000f, -1000f, -1000f);
		transform.eulerAngles = new Vector3(0, 180, 0);
		gameObject.SetActiveRecursively(false);
	}

}
