/*
 * Builds a staggered grid of clickable editor balls and paints them under the mouse. Each click
 * applies the color and type chosen in the GUIMatrixEditorScript on the same object, or empties
 * the ball when clear is set. Layouts are saved and loaded through MatrixManagerScript. Start must
 * build ballMatrix before any save, load or clear. Every loop skips the last column on odd rows
 * with the same test, because those cells are never created. Toggling showQuestionBall switches
 * question balls between their hidden color and the question texture.
 */
using UnityEngine;
using System.Collections.Generic;


public class MatrixEditorScript : MonoBehaviour 
{
	/// <summary>
	/// Indexed [column, row]; cells in the last column on odd rows stay null.
	/// </summary>
	private GameObject[,] ballMatrix;
	public GameObject matrixEditorBall;
	private GameManagerScript gameManager;
	private GameSetup gameSetup;
	
	public float ballSize = 0.5f;
	public int  matrixWidth = 10;
	public int matrixHeight = 10;

	public bool clear = false;
	/// <summary>
	/// Color given to any ball set to QUESTION_BALL, since setColor ignores the passed color for
	/// that type.
	/// </summary>
	public BallScript.BallColor QuestionBallColor;
	/// <summary>
	/// Previous value of showQuestionBall, so question balls are redrawn only on the frame it
	/// changes.
	/// </summary>
	private bool lastShowQuestionBall = false;
	public bool showQuestionBall = false;

	// Use this for initialization
	void Start () 
	{
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		initMatrix();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// GetButton stays true while the button is held, so dragging paints every ball the cursor
		// passes over.
		if(Input.GetButton("Fire1")){
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if(Physics.Raycast(ray, out hit, 200.0f))
			{
			    if(hit.collider.tag == "MatrixEditorBall")
				{
					if(clear)
						setColor(hit.collider.gameObject, BallScript.BallColor.BALL_NONE, BallScript.BallType.REGULAR_BALL);
					else
						setColor(hit.collider.gameObject, (BallScript.BallColor) GetComponent<GUIMatrixEditorScript>().ballColor, (BallScript.BallType) GetComponent<GUIMatrixEditorScript>().ballType);
				}
			}
		}

		if(lastShowQuestionBall != showQuestionBall)
		{
			drawQuestionBalls(showQuestionBall);
			lastShowQuestionBall = showQuestionBall;
		}
	}


	//Inicia a matriz com todas as bolinhas desativadas
	private void initMatrix()
	{
		ballMatrix = new GameObject[matrixWidth, matrixHeight];
		for(int i =0; i < matrixWidth; i++)
		{
			for(int j = 0; j < matrixHeight; j++)
			{
				// Odd rows are shifted right by half a ball, so their last column is left out.
				// With width 10, even rows hold 10 balls and odd rows 9 (columns 0 to 8).
				if(i != matrixWidth-1 || j % 2 == 0)
				{
					GameObject go = Instantiate(matrixEditorBall) as GameObject;
					go.transform.localScale = new Vector3(ballSize, ballSize, ballSize);
					go.GetComponent<BallInfoScript>().ix = i;
					go.GetComponent<BallInfoScript>().iy = j;
					setColor(go, BallScript.BallColor.BALL_NONE,  BallScript.BallType.REGULAR_BALL);

					// The first half-ball offset uses gameSetup.ballSize, while the column step
					// and the odd-row half shift use this script's ballSize.
					float xPos = transform.position.x + (GameManagerScript.spritePlane * gameSetup.ballSize / 2) + i * GameManagerScript.spritePlane * ballSize + (j % 2) * (GameManagerScript.spritePlane * ballSize / 2);
					// Rows are 0.875 ball apart, so they overlap. With ballSize 0.5, row j sits
					// j*0.4375*spritePlane below row 0.
					float yPos = transform.position.y - (GameManagerScript.spritePlane * ballSize / 2) - j * GameManagerScript.spritePlane * ballSize * 0.875f;
					go.transform.position = new Vector3(xPos, yPos , 0);
					ballMatrix[i,j] = go;
				}
			}
		}
	}

	/// <summary>
	/// Keeps every ball object and resets each one to an empty regular ball.
	/// </summary>
	public void clearMatrix()
	{
		for(int i =0; i < matrixWidth; i++)
		{
			for(int j = 0; j < matrixHeight; j++)
			{
				if(i != matrixWidth-1 || j % 2 == 0)
				{
					GameObject ball = ballMatrix[i,j];
					setColor(ball, BallScript.BallColor.BALL_NONE, BallScript.BallType.REGULAR_BALL);
				}
			}
		}
	}

	/// <summary>
	/// Collects only non-empty balls, column by column; this is exactly the set that saveMatrix
	/// writes.
	/// </summary>
	private List<GameObject> getMatrixBallList()
	{
		List<GameObject> ballList = new List<GameObject>();
		for(int i =0; i < matrixWidth; i++)
		{
			for(int j = 0; j < matrixHeight; j++)
			{
				if(i != matrixWidth-1 || j % 2 == 0)
				{
					GameObject ball = ballMatrix[i,j];
					if(ball.GetComponent<BallInfoScript>().color != BallScript.BallColor.BALL_NONE)
						ballList.Add(ball);
				}
			}
		}
		return ballList;
	}


	public void saveMatrix(string filename)
	{
		GetComponent<MatrixManagerScript>().writeXMLMatrixData(filename, matrixWidth, getMatrixBallList());
	}

	public void loadMatrix(string filename)
	{
		// Clearing first ensures cells absent from the file do not keep an earlier layout.
		clearMatrix();
		List<BallInfo> ballList = GetComponent<MatrixManagerScript> ().readXMLMatrixData (filename);
		foreach(BallInfo bi in ballList) 
		{
			// Set before each setColor so that a loaded question ball takes its own saved color
			// rather than the last one set.
			QuestionBallColor = bi.color;
			// Each saved ix and iy must name a created cell inside the grid.
			setColor(ballMatrix[bi.ix, bi.iy], bi.color, bi.type);
		}
	}

	/// <summary>
	/// The texture is chosen by the enum's integer value. Regular balls use a ball_ texture for
	/// their color, and every other type uses a special_ texture for its type.
	/// </summary>
	private void setColor(GameObject ball, BallScript.BallColor color, BallScript.BallType type)
	{
		if(type == BallScript.BallType.REGULAR_BALL)
		{
			ball.GetComponent<BallInfoScript>().color = color;
			ball.GetComponent<BallInfoScript>().type = type;
			// BALL_NONE also loads a texture by its integer, which is how an empty cell is drawn.
			ball.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Balls/Editor/ball_" +((int)color)) as Texture2D);
		}
		else if(type == BallScript.BallType.QUESTION_BALL)
		{
			ball.GetComponent<BallInfoScript>().color = QuestionBallColor;
			ball.GetComponent<BallInfoScript>().type = type;
			ball.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Balls/Editor/special_" +((int)type)) as Texture2D);
		}
		else
		{
			ball.GetComponent<BallInfoScript>().color = color;
			ball.GetComponent<BallInfoScript>().type = type;
			ball.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Balls/Editor/special_" +((int)type)) as Texture2D);
		}
	}

	private List<GameObject> getQuestionBallList()
	{
		List<GameObject> questionList = new List<GameObject>();
		for(int i =0; i < matrixWidth; i++)
		{
			for(int j = 0; j < matrixHeight; j++)
			{
				if(i != matrixWidth-1 || j % 2 == 0)
				{
					GameObject ball = ballMatrix[i,j];
					if(ball.GetComponent<BallInfoScript>().type == BallScript.BallType.QUESTION_BALL)
						questionList.Add(ball);
				}
			}
		}
		return questionList;
	}

	/// <summary>
	/// Changes only the shown texture: true shows each question ball's stored color, false restores
	/// the question texture. BallInfoScript data is untouched.
	/// </summary>
	private void drawQuestionBalls(bool draw)
	{
		List<GameObject> questionList = getQuestionBallList();
		foreach(GameObject go in questionList)
		{
			if(draw)
			{
				BallScript.BallColor color = go.GetComponent<BallInfoScript>().color;
				go.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Balls/Editor/ball_" +((int)color)) as Texture2D);
			}
			else
			{
				go.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Balls/Editor/special_" +((int)BallScript.BallType.QUESTION_BALL)) as Texture2D);
			}
		}
	}

	/// <summary>
	/// Flood-fills from every top-row cell, so a true result means every non-empty ball is
	/// connected to row 0 through neighbours. Top cells act as seeds even when empty, because
	/// checkBallsToDrop tests only for null.
	/// </summary>
	private bool checkMatrixIsCorrect()
	{
		//determine if should be setted to empty
		List<GameObject> ballList = getMatrixBallList();
		for (int i = 0; i < matrixWidth; i++) 
		{
			checkBallsToDrop(ref ballList, i, 0);
		}
		return ballList.Count == 0;
	}

	/// <summary>
	/// Depth-first recursion that removes each reached ball from toDropList. It only recurses into
	/// neighbours still in the list, so no ball is visited twice.
	/// </summary>
	private void checkBallsToDrop(ref List<GameObject> toDropList, int ix, int iy)
	{
		GameObject ball = ballMatrix [ix, iy];
		if (ball != null) {
			toDropList.Remove (ball);
			List<GameObject> adjacentBallsArray = getAdjacentBallsArray (ix, iy);
			foreach (GameObject go in adjacentBallsArray) {
				if (toDropList.Contains (go))
					checkBallsToDrop (ref toDropList, go.GetComponent<BallInfoScript> ().ix, go.GetComponent<BallInfoScript> ().iy);
			}
		}
	}



	/*
	getAdjacentBallsArray recebe uma posição e devolve um vetor com as bolinhas cercando-a num formato de "hexágono "
	*/
	private List<GameObject> getAdjacentBallsArray(int ix, int iy)
	{
		List<GameObject> ballList = new List<GameObject> ();
		for(int dy = -1; dy < 2; dy ++)
		{
			int dx;
			int current_y = iy + dy;

			dx = ix;
			// On the same row, columns ix+1 and ix-1 are used. On an even neighbour row, columns
			// ix and ix+1; on an odd neighbour row, ix and ix-1. For (2,1) this gives (3,0),
			// (2,0), (3,1), (1,1), (3,2), (2,2).
			if (dy == 0 || (iy + dy) % 2 == 0)
				dx = ix + 1;
			if(dx >= 0 && dx < matrixWidth && current_y >=0 && current_y < matrixHeight)
			{
				GameObject ball = ballMatrix[dx, current_y];
				// The null test covers the never-created last-column cells on odd rows, and empty
				// balls are not counted as neighbours.
				if(ball != null && ball.GetComponent<BallInfoScript>().color != BallScript.BallColor.BALL_NONE) //for a circle area around
					ballList.Add(ball);
			}

			dx = ix;
			if(dy == 0 || (iy + dy) % 2 != 0)
				dx = ix - 1;
			if(dx >= 0 && dx < matrixWidth && current_y >=0 && current_y < matrixHeight)
			{
				GameObject ball = ballMatrix[dx, current_y];
				if(ball != null && ball.GetComponent<BallInfoScript>().color != BallScript.BallColor.BALL_NONE) //for a circle area around
					ballList.Add(ball);
			}

		}
		return ballList;
	}
		
}
