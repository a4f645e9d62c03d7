/*
 * On each shot, tops up the matrix with a random line while it has fewer than seven lines. It then
 * compares the last ball's offset with two limits that init computes, and either raises the
 * ceiling by one row step or snaps it to a height set by the line count. init needs gameSetup, so
 * it must run after Start.
 */
using UnityEngine;

public class CeilTimeAttackScript : MonoBehaviour {
	private GameManagerScript gameManager;
	public GameStateScript gameState;
	private GameSetup gameSetup;
	public MatrixScript matrix;
	private float oposy;
	private float limit;
	private float limit2;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
		oposy = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void init(){
		// The row step is ballSize*spritePlane*0.875*0.675; limit sits six steps below the matrix
		// origin and limit2 five steps below.
		limit = matrix.transform.position.y-6*gameSetup.ballSize*GameManagerScript.spritePlane*0.875f*0.675f;
		limit2 = matrix.transform.position.y-5*gameSetup.ballSize*GameManagerScript.spritePlane*0.875f*0.675f;
		Debug.Log("matrix: " + matrix.transform.position.y);
		Debug.Log("limit: " + limit);
	}
	
	public void incNumShot(){
		if(matrix.getMatrixNumLines() < 7){
			matrix.addNewRandomLine();
		}
		
		if(matrix.transform.position.y - matrix.getLastBallPositionY() <= limit){
			transform.position += new Vector3(0,gameSetup.ballSize*GameManagerScript.spritePlane*0.875f*0.675f,0);
		}else if(matrix.transform.position.y - matrix.getLastBallPositionY() > limit2){
			// With 8 lines the ceiling goes two row steps above its Start height, and with 6 lines
			// it returns exactly to it.
			float newY = oposy + (matrix.getMatrixNumLines()-6)*(gameSetup.ballSize*GameManagerScript.spritePlane*0.875f*0.675f);
			transform.position = new Vector3(transform.position.x, newY, transform.position.z);
			gameState.SendMessage("MoveCeil", newY, SendMessageOptions.DontRequireReceiver);
		}
	}
}
